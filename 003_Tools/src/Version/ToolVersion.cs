/*
 * Parses or builds tool version identifiers of the form header_N, with up to two more numbers and
 * an optional trailing word, and records which shape was found as a category. The string
 * constructor tries each regex in the pattern table and fills only the parts that its category
 * captures. The part-wise constructor derives the category from which arguments are non-null. The
 * equality operators compare category, header and first number, then only the fields that category
 * carries.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Tools.Version
{
    public class ToolVersion
    {
        public string Header { get; private set; }
        public string Ver1 { get; private set; }
        public string Ver2 { get; private set; }
        public string Ver3 { get; private set; }
        public string Extension { get; private set; }

        public CAT Category { get; private set; }

        public enum CAT
        {
            VERSION_3_EXT,
            VERSION_3,
            VERSION_2_EXT,
            VERSION_2,
            VERSION_1,
            NOT_VALID
        };

        /// <summary>
        /// In each class [_|\.], the separator can be '_', '|' or '.'. The header is \w+, so it may
        /// itself contain underscores; because it is greedy, it takes the longest prefix that still
        /// lets the rest match. Only the patterns without an extension end in $, and none is
        /// anchored at the start.
        /// </summary>
        private Dictionary<CAT, string> DPattern = new Dictionary<CAT, string>() {   
            { CAT.VERSION_3_EXT, @"(\w+)_(\d+)[_|\.](\d+)[_|\.](\d+)[_|\.](\w+)" },
            { CAT.VERSION_3, @"(\w+)_(\d+)[_|\.](\d+)[_|\.](\d+)$" },
            { CAT.VERSION_2_EXT, @"(\w+)_(\d+)[_|\.](\d+)[_|\.](\w+)" },
            { CAT.VERSION_2, @"(\w+)_(\d+)[_|\.](\d+)$" },
            { CAT.VERSION_1, @"(\w+)_(\d+)$" }
        };

        public ToolVersion(string raw_version)
        {
            Category = CAT.NOT_VALID;

            // Returns at the first key whose pattern matches, so the visiting order settles
            // overlaps. For example, "tool_1_2_3" matches VERSION_3 as (tool, 1, 2, 3) and also
            // VERSION_2_EXT as (tool, 1, 2, extension "3"). If nothing matches, every part stays
            // null and Category stays NOT_VALID.
            foreach (CAT x in DPattern.Keys)
            {
                Regex reg = new Regex(DPattern[x], RegexOptions.IgnoreCase);
                // Regex.Match throws ArgumentNullException when raw_version is null.
                Match match = reg.Match(raw_version);
                if (match.Success)
                {
                    Header = match.Groups[1].Value;
                    Ver1 = match.Groups[2].Value;
                    // Group numbers follow the pattern shapes. VERSION_1 needs no case, because
                    // groups 1 and 2 are already taken above.
                    switch (x)
                    {
                        case CAT.VERSION_2:
                            Ver2 = match.Groups[3].Value;
                            break;
                        case CAT.VERSION_2_EXT:
                            Ver2 = match.Groups[3].Value;
                            Extension = match.Groups[4].Value;
                            break;
                        case CAT.VERSION_3:
                            Ver2 = match.Groups[3].Value;
                            Ver3 = match.Groups[4].Value;
                            break;
                        case CAT.VERSION_3_EXT:
                            Ver2 = match.Groups[3].Value;
                            Ver3 = match.Groups[4].Value;
                            Extension = match.Groups[5].Value;
                            break;
                    }

                    Category = x;
                    return;
                }
            }
        }

        /// <summary>
        /// ver3 and extension are ignored unless ver2 is given, so ("t", "1", "x") yields VERSION_1
        /// with a null Extension. With both ver2 and ver3, the category becomes VERSION_3 or
        /// VERSION_3_EXT depending on whether extension is null.
        /// </summary>
        public ToolVersion(string header, string ver1, string extension = null, string ver2 = null, string ver3 = null)
        {
            Header = header;
            Ver1 = ver1;
            Category = Tools.Version.ToolVersion.CAT.VERSION_1;

            if (ver2 != null)
            {
                Ver2 = ver2;
                Category = Tools.Version.ToolVersion.CAT.VERSION_2;
                if (extension != null)
                {
                    Extension = extension;
                    Category = Tools.Version.ToolVersion.CAT.VERSION_2_EXT;    
                }

                if (ver3 != null)
                {
                    Ver3 = ver3;
                    if (extension != null)
                    {
                        Category = Tools.Version.ToolVersion.CAT.VERSION_3_EXT;
                    }
                    else
                    {
                        Category = Tools.Version.ToolVersion.CAT.VERSION_3;
                    }
                }
            }
        }

        /// <summary>
        /// Value equality requires the same category, header and Ver1, then compares only the
        /// fields the category carries, so VERSION_1 ignores Ver2, Ver3 and Extension. Strings
        /// compare by content. Two NOT_VALID results of the parsing constructor have all parts null
        /// and therefore compare equal.
        /// </summary>
        public static bool operator == (ToolVersion TV1, ToolVersion TV2)
        {
            if (ReferenceEquals(TV1, TV2))
            {
                return true;
            }

            if (ReferenceEquals(TV1, null) || ReferenceEquals(TV2, null))
            {
                return false;
            }

            if (TV1.Category != TV2.Category)
            {
                return false;
            }

            if (TV1.Header != TV2.Header)
            {
                return false;
            }

            if (TV1.Ver1 != TV2.Ver1)
            {
                return false;
            }

            // Ver3 is compared for both extension categories. For VERSION_2_EXT, both constructors
            // leave Ver3 null, so the null-to-null check passes.
            if ((TV1.Category == CAT.VERSION_3_EXT) || (TV1.Category == CAT.VERSION_2_EXT))
            {
                if (TV1.Extension != TV2.Extension || TV1.Ver2 != TV2.Ver2 || TV1.Ver3 != TV2.Ver3)
                {
                    return false;
                }
            }

            if (TV1.Category == CAT.VERSION_2)
            {
                if (TV1.Ver2 != TV2.Ver2)
                {
                    return false;
                }
            }

            if (TV1.Category == CAT.VERSION_3)
            {
                if (TV1.Ver2 != TV2.Ver2 || TV1.Ver3 != TV2.Ver3)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mirrors == step by step with inverted results, so both operators must change together to
        /// remain exact negations.
        /// </summary>
        public static bool operator !=(ToolVersion TV1, ToolVersion TV2)
        {
            if (ReferenceEquals(TV1, TV2))
            {
                return false;
            }

            if (ReferenceEquals(TV1, null) || ReferenceEquals(TV2, null))
            {
                return true;
            }

            if (TV1.Category != TV2.Category)
            {
                return true;
            }

            if (TV1.Header != TV2.Header)
            {
                return true;
            }

            if (TV1.Ver1 != TV2.Ver1)
            {
                return true;
            }

            if ((TV1.Category == CAT.VERSION_3_EXT) || (TV1.Category == CAT.VERSION_2_EXT))
            {
                if (TV1.Extension != TV2.Extension || TV1.Ver2 != TV2.Ver2 || TV1.Ver3 != TV2.Ver3)
                {
                    return true;
                }
            }

            if (TV1.Category == CAT.VERSION_2)
            {
                if (TV1.Ver2 != TV2.Ver2)
                {
                    return true;
                }
            }

            if (TV1.Category == CAT.VERSION_3)
            {
                if (TV1.Ver2 != TV2.Ver2 || TV1.Ver3 != TV2.Ver3)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
