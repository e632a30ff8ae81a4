/*
 * Holds the release state of a version as a maturity Value plus an optional Number. Parse reads it
 * from the text after a version number, and ToString writes it back as a short label. Equality,
 * hashing and the comparison operators all use Value first, then Number, so Beta 2 sorts above
 * Beta 1 and below any release candidate.
 */
using System;

namespace Tools
{
    /// <summary>
    /// Release state of a version: test, alpha, beta, release candidate 1 to 3, or none (0x10),
    /// which is a stable release. Values grow with maturity, so comparing two statuses orders the
    /// versions that share the same numbers.
    /// </summary>
    [Serializable]
    public class VersionStatus
    {
        public const int TEST = 0x00;
        public const int ALPHA = 0x04;
        public const int BETA = 0x08;
        public const int RELEASE_CANDIDATE1 = 0x0D;
        public const int RELEASE_CANDIDATE2 = 0x0E;
        public const int RELEASE_CANDIDATE3 = 0x0F;
        public const int STABLE = 0x10;

        /// <summary>
        /// The Is properties and ToString test ranges, so a value between two constants counts as
        /// the lower one: 0x0A reads as Beta.
        /// </summary>
        public int Value { get; set; }
        /// <summary>
        /// Number given after the state, for example 2 in "Beta 2". 0 when there is none.
        /// </summary>
        public int Number { get; set; }

        public VersionStatus()
            : this(STABLE, 0)
        {
        }

        public VersionStatus(int value, int number)
        {
            Value = value;
            Number = number;
        }

        public bool IsTest { get { return Value < ALPHA; } }
        public bool IsStable { get { return Value >= STABLE; } }
        public bool IsRC { get { return Value >= RELEASE_CANDIDATE1 && Value <= RELEASE_CANDIDATE3; } }

        /// <summary>
        /// Reads the state from the text after the version number, for example "Pre_Alpha_GCC",
        /// "Beta_2_ARM" or "RC1". Text naming no state gives a stable status.
        /// </summary>
        public static VersionStatus Parse(string raw)
        {
            // Upper-casing makes matching case-insensitive, and the split turns "Beta_2_ARM" into
            // BETA, 2, ARM. The first token that names a state decides the result.
            string[] tokens = raw.ToUpperInvariant().Split(new char[] { '_', '-', ' ', '.' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < tokens.Length; i++)
            {
                string token = tokens[i];
                int value = -1;
                if (token == "ALPHA")
                    value = ALPHA;
                else if (token == "BETA")
                    value = BETA;
                else if (token == "TEST" || token == "DEV")
                    value = TEST;
                else if (token.StartsWith("RC"))
                {
                    int rc;
                    // A bare "RC" means RC1, while "RC4" or a non-numeric suffix is skipped and
                    // the scan goes on. RC2 maps to 0x0D + 2 - 1 = 0x0E, with no number.
                    if (token.Length == 2)
                        rc = 1;
                    else if (!int.TryParse(token.Substring(2), out rc))
                        continue;
                    if (rc < 1 || rc > 3)
                        continue;
                    return new VersionStatus(RELEASE_CANDIDATE1 + rc - 1, 0);
                }
                if (value >= 0)
                {
                    int number = 0;
                    // Only the next token can be the number; if it is missing or not an integer,
                    // number stays 0, so "Pre_Alpha_GCC" gives Alpha 0.
                    if (i + 1 < tokens.Length)
                        int.TryParse(tokens[i + 1], out number);
                    return new VersionStatus(value, number);
                }
            }
            return new VersionStatus(STABLE, 0);
        }

        public override string ToString()
        {
            string label;
            if (IsStable)
                return "";
            else if (IsRC)
                label = "RC" + (Value - RELEASE_CANDIDATE1 + 1).ToString();
            else if (Value >= BETA)
                label = "Beta";
            else if (Value >= ALPHA)
                label = "Alpha";
            else
                label = "Test";
            // A Number of 0 adds nothing: Beta with Number 2 gives "Beta 2", and RC2 with Number 0
            // gives "RC2".
            if (Number != 0)
                label += " " + Number.ToString();
            return label;
        }

        public override bool Equals(object obj)
        {
            VersionStatus o = obj as VersionStatus;
            return !((object)o == null) && Value == o.Value && Number == o.Number;
        }

        public override int GetHashCode()
        {
            // Value fills the high bits: Beta 2 hashes to (8 << 16) + 2 = 524290.
            return (Value << 16) + Number;
        }

        public static bool operator ==(VersionStatus left, VersionStatus right)
        {
            // The object casts keep this test from calling the operator again; two nulls are
            // equal, and one null is not.
            if ((object)left == null || (object)right == null)
                return (object)left == (object)right;
            return left.Equals(right);
        }

        public static bool operator !=(VersionStatus left, VersionStatus right)
        {
            return !(left == right);
        }

        public static bool operator <(VersionStatus left, VersionStatus right)
        {
            if (left.Value != right.Value)
                return left.Value < right.Value;
            return left.Number < right.Number;
        }

        public static bool operator >(VersionStatus left, VersionStatus right)
        {
            return right < left;
        }
    }
}
