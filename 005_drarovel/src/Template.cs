/*
 * Routes string formatting through one shared SmartFormat formatter. It is set up so that format
 * and parse errors keep the offending placeholders in the output, and escape sequences such as \n
 * in literal text are not converted. Format uses the current culture, FormatInvariant uses the
 * invariant culture, and RenderTemplate forwards to Format. Each method catches any exception and
 * returns an empty string.
 */
using SmartFormat;
using SmartFormat.Core.Settings;
using System;
using System.Globalization;

namespace drarovel
{
    public static class Template
    {
        /// <summary>
        /// Public and settable, so replacing it changes formatting for every caller of these
        /// methods.
        /// </summary>
        public static SmartFormatter Formatter { get; set; }

        static Template()
        {
            Formatter = SmartFormat.Smart.CreateDefaultSmartFormat(new SmartSettings { Formatter = new FormatterSettings { ErrorAction = FormatErrorAction.MaintainTokens }, Parser = new ParserSettings { ErrorAction = ParseErrorAction.MaintainTokens, ConvertCharacterStringLiterals = false } });
        }

        private static String Format(CultureInfo info, String format, params System.Object[] args)
        {
            try
            {
                return Formatter.Format(info, format, args);
            }
            catch (Exception)
            {
                return "";
            }

        }

        public static String Format(this String format, params System.Object[] args)
        {
            try
            {
                return Format(CultureInfo.CurrentCulture, format, args);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static String FormatInvariant(this String format, params System.Object[] args)
        {
            try
            {
                return Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static String RenderTemplate(this String template, params object[] args)
        {
            try
            {
                return Format(template, args);
            }
            catch (Exception)
            {
                return "";
            }
        }


    }
}
