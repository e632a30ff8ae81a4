using SmartFormat;
using SmartFormat.Core.Settings;
using SmartFormat.Core.Formatting;
using System;
using System.Globalization;

namespace drarovel
{
    public static class Template
    {
        private static FormatCache Cache;

        public static SmartFormatter Formatter { get; set; }

        static Template()
        {
            Formatter = SmartFormat.Smart.CreateDefaultSmartFormat();
            // MaintainTokens leaves placeholders that fail in the output instead of throwing.
            Formatter.ErrorAction = SmartFormat.Core.Settings.ErrorAction.MaintainTokens;
        }

        private static String Format(CultureInfo info, String format, params System.Object[] args)
        {
            try
            {
                // Any exception from formatting gives an empty string, so the outer catches are
                // only a second guard.
                return Formatter.Format(info, format, args);
            }
            catch (Exception)
            {
                return "";
            }

        }

        public static String Format(String format, params System.Object[] args)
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

        public static String FormatInvariant(String format, params System.Object[] args)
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

        public static String RenderTemplate(String template, params object[] args)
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
