/*
 * Parses, prints and orders version strings made of a product name, a dotted or hexadecimal
 * number, an optional status and build number, and a platform tag. A string goes through
 * TokenizeRaw, which strips an optional header and the trailing '*' part, splits on '_', '-' and '
 * ', passes the second token to TokenizeVersionNumber and the rest to VersionStatus.Parse, the
 * BUILD regex and the platform search. ToString rebuilds text from the fields through
 * BuildVersionNumberString and BuildDescriptionString, whose results each start with '_' so they
 * can follow the product directly. The ordering operators compare component count, then
 * components, status and build number, and two static flags shared by every instance decide
 * whether a product or platform mismatch throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Tools
{
    [Serializable]
    public class VersionNumber
    {
        /// <summary>
        /// TokenizeRaw only ever sets UNKNOWN, ARM or GNU, so ANY appears only when assigned
        /// directly.
        /// </summary>
        public enum VersionPlatform { UNKNOWN, ARM, GNU, ANY };
        /// <summary>
        /// Indexed by the enum's integer value in BuildDescriptionString, so its order must match
        /// the enum declaration.
        /// </summary>
        public static string[] VersionPlatformString = new string[]{ "UNKNOWN", "ARM", "GNU", "ANY" };
        /// <summary>
        /// Status values by build kind, for Status.Value: nightly and development builds are test
        /// statuses, Release is the stable status (no status written).
        /// </summary>
        public static class VersionState
        {
            /// <summary>
            /// Nightly and Dev are offsets from VersionStatus.TEST, so they move with that
            /// constant.
            /// </summary>
            public const int Nightly = VersionStatus.TEST + 1;
            public const int Dev = VersionStatus.TEST + 2;
            public const int Beta = VersionStatus.BETA;
            public const int RC = VersionStatus.RELEASE_CANDIDATE1;
            public const int Release = VersionStatus.STABLE;
        }
        /// <summary>
        /// Static, so changing either flag affects every comparison in the process; by default only
        /// a product mismatch throws in the ordering operators.
        /// </summary>
        public static bool ThrowError_OnPlatformMismatch_WhenSuperiorOrLowerIsTested = false;
        public static bool ThrowError_OnProductMismatch_WhenSuperiorOrLowerIsTested = true;

        public string Product { get; set; }
        /// <summary>
        /// Components are most significant first; the ordering operators compare them index by
        /// index.
        /// </summary>
        public List<int> VersionNumbers { get; set; }
        public string VersionNumbersAsString { 
            get{
                string numbers = this.BuildVersionNumberString();
                // Drops the leading '_' that BuildVersionNumberString puts in front of the number.
                return numbers.Length <= 0 ? numbers : numbers.Remove(0, 1);
            }
            // Parses only the number part and leaves IncludeBeforeVersionNumber untouched, so
            // setting "V2.0.99" stores 2, 0, 99 without recording the 'V'.
            set { this.TokenizeVersionNumber(value); }
        }
        public string Description 
        {
            get{
                string desc = this.BuildDescriptionString();
                // Drops the leading '_' of the first description part, e.g. "_BUILD_42_ARM"
                // becomes "BUILD_42_ARM".
                return desc.Length <= 0 ? desc : desc.Remove(0, 1);
            }
        }
        public VersionStatus Status { get; set; }
        public VersionPlatform Platform { get; set; }

        public bool VersionNumberIsHexadecimal { get; set; }
        /// <summary>
        /// When set, it replaces both the decimal and hexadecimal formats and is applied to each
        /// component with index 0 as its only argument.
        /// </summary>
        public string VersionNumberCustomFormatString { get; set; }
        public string IncludeBeforeVersionNumber { get; set; }
        /// <summary>
        /// Written out by BuildDescriptionString only when greater than zero.
        /// </summary>
        public int BuildNumber { get; set; }

        // "STPROTO" + ['_', '-', ' '] + ('V')? + "2.0.99" + ['_', '-', ' '] + "Pre-Alpha" + ['_', '-', ' '] + "GCC"
        public VersionNumber()
        {
            this.Product = "";
            this.VersionNumbers = new List<int>();
            this.Status = new VersionStatus(VersionStatus.STABLE, 0);
            this.Platform = VersionPlatform.UNKNOWN;
            this.VersionNumberIsHexadecimal = false;
            this.BuildNumber = 0x0;
        }

        // "STPROTO_V2.0.99_Pre-Alpha_GCC"
        // "PSTMVER,STPROTO_V2.0.99_Pre-Alpha_GCC*"
        // "2.0.99_Pre-Alpha_GCC"
        public VersionNumber(string raw)
        {
            // The list must exist first because TokenizeVersionNumber clears and inserts into it;
            // IncludeBeforeVersionNumber and the custom format stay null unless parsing sets them.
            this.VersionNumbers = new List<int>();
            this.TokenizeRaw(raw);
        }

        private void TokenizeRaw(string raw)
        {
            // A null raw throws NullReferenceException here.
            if (raw.StartsWith("PSTMVER,"))
            {
                // Removes the header
                raw = raw.Remove(0, "PSTMVER,".Length);
            }

            // Cuts from the last '*' to the end, so any text after the footer mark is dropped too.
            if (raw.Contains("*"))
            {
                // Removes the footer
                raw = raw.Remove(raw.LastIndexOf('*'));
            }

            // "STPROTO" + ['_', '-', ' '] + ('V')? + "2.0.99" + ['_', '-', ' '] + "Pre-Alpha" + ['_', '-', ' '] + "GCC"

            // "STPROTO", optional('V'), "2.0.99", "Pre-Alpha", "GCC"
            string[] tokens = raw.Split(new char[] { '_', '-', ' ' });

            // "2.0.99", "Pre-Alpha", "GCC" has no product, so an empty product is put first
            if (tokens.Length > 0 && Regex.IsMatch(tokens[0], @"^[Vv]?\d+(\.\d+)+$"))
            {
                // For "2.0.99_GCC" the tokens become "", "2.0.99", "GCC", so the version always
                // sits at index 1.
                tokens = new string[] { "" }.Concat(tokens).ToArray();
            }

            if(tokens.Length == 0)
            {
                // init
                this.Product = "";
                this.VersionNumbers = new List<int>();
                this.Status = new VersionStatus(VersionStatus.STABLE, 0);
                this.Platform = VersionPlatform.UNKNOWN;
                this.VersionNumberIsHexadecimal = false;
                this.BuildNumber = 0x0;
                return;
            }

            this.Product = tokens[0];

            // Reached for a lone product such as "STPROTO", which leaves the version list empty.
            if(tokens.Length < 2)
            {
                // init
                this.VersionNumbers = new List<int>();
                this.Status = new VersionStatus(VersionStatus.STABLE, 0);
                this.Platform = VersionPlatform.UNKNOWN;
                this.VersionNumberIsHexadecimal = false;
                this.BuildNumber = 0x0;
                return;
            }
            
            // "2.0.99" or "V2.0.99"
            if (tokens[1].StartsWith("V", StringComparison.InvariantCultureIgnoreCase))
            {
                // Keeps the original case, so "v2.0" prints back with a lower-case 'v'.
                this.IncludeBeforeVersionNumber = tokens[1].Substring(0, 1);

                // Removes 'V'
                tokens[1] = tokens[1].Remove(0,1);
            }
            // An empty version token, as in "STPROTO_", matches neither pattern and throws
            // FormatException.
            this.TokenizeVersionNumber(tokens[1]);

            // clears the status "2.0.99" is excluded early because it could be mistaken with the status "99"
            tokens[0] = "";
            // clears  "2.0.99" or "V2.0.99"
            tokens[1] = "";
            // if there is no status defined, then make it the empty resulting string
            raw = StringUtils.Join(tokens, "_", true);
            if(raw == "")
            {
                this.Status = new VersionStatus(VersionStatus.STABLE, 0);

                this.BuildNumber = 0x0;
                this.Platform = VersionPlatform.UNKNOWN;

                return;
            }
            // The hyphen is a separator as well, so "Pre-Alpha" reaches this point as two tokens
            // rejoined with '_'.
            this.Status = VersionStatus.Parse(raw);

            if (StringUtils.Contains(raw, "BUILD", StringComparison.InvariantCultureIgnoreCase)) 
            {
                // The greedy prefix makes the last BUILD followed by digits win, e.g.
                // "Beta_BUILD_42_ARM" gives 42; if BUILD has no digits after it, Replace returns
                // raw unchanged and int.Parse throws FormatException.
                this.BuildNumber = int.Parse(Regex.Replace(raw, @"^.*(BUILD[_ -\.]?(\d+)).*$", "$2", RegexOptions.IgnoreCase));
            }

            // if there is ARM anywhere in the string, then it is ARM
            bool isARM = StringUtils.Contains(raw, "ARM", StringComparison.InvariantCultureIgnoreCase);
            bool isGNU = StringUtils.ContainsAny(raw, new string[]{"GNU", "GCC"}, StringComparison.InvariantCultureIgnoreCase);
            // Finding both ARM and GNU/GCC, or neither, leaves the platform UNKNOWN.
            if (isARM && !isGNU) {
                this.Platform = VersionPlatform.ARM;
            }
            else if (!isARM && isGNU) {
                this.Platform = VersionPlatform.GNU;
            }
            else {
                this.Platform = VersionPlatform.UNKNOWN;
            }
        }

        // 2.0.99
        // Version number can be of the form 2.0.99, ABCD, 0 or 1234ABCD
        private void TokenizeVersionNumber(string versionNumberString)
        {
            // can't use RegexOptions.ExplicitCapture because it breaks the component capture

            Match match = Regex.Match(versionNumberString, @"(.*[^\d\.])?(\d+(\.\d+)+).*");
            // The pattern needs at least one dot, and the optional prefix must end in a character
            // that is neither digit nor dot, so "rc1.2.3" yields "1.2.3" and a bare "10" falls
            // through to the hexadecimal branch.
            if (match.Success)
            {
                // will just extract version number from the matched number
                versionNumberString = Regex.Replace(versionNumberString, @"(.*[^\d\.])?(\d+(\.\d+)+).*", "$2");

                string[] subnumberStrings = versionNumberString.Split('.');
                this.VersionNumbers.Clear();
                // Clearing first lets the setter reparse an existing instance without keeping old
                // components.
                this.VersionNumbers.Capacity = subnumberStrings.Length;

                for (int i = 0; i < subnumberStrings.Length; i++)
                {
                    // A component too large for int throws OverflowException.
                    this.VersionNumbers.Insert(i, int.Parse(subnumberStrings[i]));
                }

                this.VersionNumberIsHexadecimal = false;
                return;
            }

            // maybe it's a hexadecimal version number
            match = Regex.Match(versionNumberString, @"^(.*[^\da-fA-F])?([\da-fA-F]+).*$");
            // Any run of hex digits matches, so a bare "10" is read as 0x10, stored as 16, and
            // printed back as "00000010".
            if (match.Success)
            {
                versionNumberString = Regex.Replace(versionNumberString, @"^(.*[^\da-fA-F])?([\da-fA-F]+).*$", "$2");

                this.VersionNumbers.Clear();
                this.VersionNumbers.Capacity = 1;
                this.VersionNumbers.Insert(0, int.Parse(versionNumberString, NumberStyles.HexNumber));

                this.VersionNumberIsHexadecimal = true;
                return;
            }

            // Reached only when the string holds no hex digit at all, e.g. "" or "xyz".
            throw new FormatException("String version number is not composed of numbers separated by dots nor an hexadecimal version number.");
        }

        // Version number can be of the form 2.0.99, ABCD, 0 or 1234ABCD
        private string BuildVersionNumberString()
        {
            // An empty list prints nothing, so ToString then shows the product followed directly
            // by the description.
            if(this.VersionNumbers == null || this.VersionNumbers.Count == 0)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder(this.VersionNumbers.Count * 3);

            // The leading '_' separates the number from the product in ToString; the public getter
            // strips it again.
            sb.Append("_");
            if (this.IncludeBeforeVersionNumber != null && 
                this.IncludeBeforeVersionNumber != "")
            {
                sb.Append(this.IncludeBeforeVersionNumber);
            }

            string customFormat = null;
            // Precedence is the custom format, then eight-digit lower-case hex, then plain
            // decimal.
            if (this.VersionNumberCustomFormatString != null &&
                this.VersionNumberCustomFormatString != "")
            {
                customFormat = this.VersionNumberCustomFormatString;
            }
            else if (this.VersionNumberIsHexadecimal)
            {
                customFormat = "{0:x8}";
            }
            else
            {
                customFormat = "{0}";
            }

            // Dots go only between components: 2, 0, 99 with prefix "V" gives "_V2.0.99".
            int last = this.VersionNumbers.Count - 1;
            for (int i = 0; i < last; i++)
            {
                sb.AppendFormat(customFormat, this.VersionNumbers[i]);
                sb.Append('.');
            }
            sb.AppendFormat(customFormat, this.VersionNumbers[last]);

            return sb.ToString();
        }

        private string BuildDescriptionString()
        {
            StringBuilder sb = new StringBuilder();

            // A stable status writes nothing, so the description only carries non-stable states.
            if (this.Status.Value != VersionStatus.STABLE)
            {
                sb.Append("_");
                sb.Append(this.Status.ToString());
            }

            if (this.BuildNumber > 0)
            {
                sb.Append("_BUILD_");
                sb.Append(this.BuildNumber);
            }


            // ANY and UNKNOWN append nothing, ANY because no case matches it.
            switch (this.Platform)
            {
                case VersionPlatform.ARM:
                case VersionPlatform.GNU:
                    sb.Append("_");
                    sb.Append(VersionPlatformString[(int)Platform]);
                    break;
                case VersionPlatform.UNKNOWN:
                    break;
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            // Parsing "STPROTO_V2.0.99_GCC" and printing gives "STPROTO_V2.0.99_GNU", since the
            // platform is stored as GNU rather than the original text.
            return string.Format("{0}{1}{2}", this.Product, this.BuildVersionNumberString(), this.BuildDescriptionString());
        }

        public override bool Equals(object obj)
        {
            if(!(obj is VersionNumber))
            {
                return false;
            }
            VersionNumber o = (VersionNumber)obj;
            // Same memory ref, is obviously the same
            if(o == this) {
                return true;
            }

            return this.Status == o.Status &&
                this.Product == o.Product &&
                this.Platform == o.Platform &&
                this.BuildNumber == o.BuildNumber &&
                this.VersionNumbers == o.VersionNumbers &&
                this.VersionNumberIsHexadecimal == o.VersionNumberIsHexadecimal &&
                this.IncludeBeforeVersionNumber == o.IncludeBeforeVersionNumber &&
                this.VersionNumberCustomFormatString == o.VersionNumberCustomFormatString;
        }

        public override int GetHashCode()
        {
            // Weights components by powers of ten: build 5 with 2, 0, 99 gives 5 + 20 + 0 + 99000
            // = 99025, plus Status.Value times 10000.
            int hash = this.BuildNumber;
            for (int i = 0; i < this.VersionNumbers.Count; i++)
            {
                hash += (this.VersionNumbers[i] * (int)Math.Pow(10, 1 + i));
            }
            hash += (this.Status.Value * (int)Math.Pow(10, 1 + this.VersionNumbers.Count));
            return hash;
        }

        public static bool operator ==(VersionNumber left, VersionNumber right)
        {
            // Casting to object makes these null checks use reference comparison instead of
            // calling this operator again.
            object lo = left;
            object ro = right;
            if(lo == null && ro == null){
                return true;
            }
            if(lo == null && ro != null){
                return false;
            }
            if (lo != null && ro == null)
            {
                return false;
            }
            // Compares components, status, product, platform and build number only; hex flag,
            // prefix and custom format are not looked at.
            if (left.VersionNumbers.Count != right.VersionNumbers.Count)
            {
                return false;
            }
            for (int i = 0; i < left.VersionNumbers.Count; i++)
            {
                if(left.VersionNumbers[i] != right.VersionNumbers[i])
                {
                    return false;
                }
            }
            return left.Status == right.Status &&
                left.Product == right.Product &&
                left.Platform == right.Platform &&
                left.BuildNumber == right.BuildNumber;
        }

        public static bool operator !=(VersionNumber left, VersionNumber right)
        {

            // Inverts == exactly, so null handling matches it.
            return !(left == right);
        }

        public static bool operator <(VersionNumber left, VersionNumber right)
        {
            // Platform is checked only when the product test does not throw; a null operand throws
            // NullReferenceException on the first property access.
            if (left.Product != right.Product &&
                ThrowError_OnProductMismatch_WhenSuperiorOrLowerIsTested)
            {
                throw new ArgumentException("Version numbers doesn't target the same product.");
            }
            else if(left.Platform != right.Platform &&
                ThrowError_OnPlatformMismatch_WhenSuperiorOrLowerIsTested)
            {
                throw new ArgumentException("Version numbers doesn't target the same platform.");
            }

            // The count decides before any value, so "9.9" is lower than "1.0.0" because 2 is less
            // than 3 components.
            if (left.VersionNumbers.Count != right.VersionNumbers.Count)
            {
                return left.VersionNumbers.Count < right.VersionNumbers.Count;
            }
            for (int i = 0; i < left.VersionNumbers.Count; i++)
            {
                if (left.VersionNumbers[i] != right.VersionNumbers[i])
                {
                    return left.VersionNumbers[i] < right.VersionNumbers[i];
                }
            }
            // Status and then build number break ties only when all components are equal.
            if(left.Status != right.Status){
                return left.Status < right.Status;
            }
            if(left.BuildNumber != right.BuildNumber)
            {
                return left.BuildNumber < right.BuildNumber;
            }

            // Equal in every compared field, so neither is lower.
            return false;
        }

        public static bool operator >(VersionNumber left, VersionNumber right)
        {
            // Mirrors the checks of operator <, with every comparison reversed.
            if (left.Product != right.Product &&
                ThrowError_OnProductMismatch_WhenSuperiorOrLowerIsTested)
            {
                throw new ArgumentException("Version numbers doesn't target the same product.");
            }
            else if (left.Platform != right.Platform &&
                ThrowError_OnPlatformMismatch_WhenSuperiorOrLowerIsTested)
            {
                throw new ArgumentException("Version numbers doesn't target the same platform.");
            }

            if (left.VersionNumbers.Count != right.VersionNumbers.Count)
            {
                return left.VersionNumbers.Count > right.VersionNumbers.Count;
            }
            for (int i = 0; i < left.VersionNumbers.Count; i++)
            {
                if (left.VersionNumbers[i] != right.VersionNumbers[i])
                {
                    return left.VersionNumbers[i] > right.VersionNumbers[i];
                }
            }
            if (left.Status != right.Status)
            {
                return left.Status > right.Status;
            }
            if (left.BuildNumber != right.BuildNumber)
            {
                return left.BuildNumber > right.BuildNumber;
            }

            return false;
        }

        public static bool operator <=(VersionNumber left, VersionNumber right)
        {

            // Defined through >, so it throws on the same mismatches and is true for any pair that
            // > rejects.
            return !(left > right);
        }

        public static bool operator >=(VersionNumber left, VersionNumber right)
        {

            // Defined through <, so it throws on the same mismatches and is true for any pair that
            // < rejects.
            return !(left < right);
        }
    }
}
