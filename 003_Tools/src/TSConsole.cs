using System;

namespace Tools
{
    /// <summary>
    /// Avoids multiple declaration of defines
    /// </summary>
    public static class TSConsole
    {
        public static void WriteLine(string format, params object[] arg)
        {
#if CONSOLE
            Console.WriteLine(format, arg);
#endif
        }

        public static void WriteLine(string format )
        {
#if CONSOLE
            Console.WriteLine(format);
#endif
        }

        public static void Write(string format, params object[] arg)
        {
#if CONSOLE
            Console.Write(format, arg);
#endif
        }

        public static void Write(string format)
        {
#if CONSOLE
            Console.Write(format);
#endif
        }

        public static void WriteLine(Exception ex)
        {
#if DEBUG
            Console.WriteLine(ex.Message);
            Console.WriteLine(ex.StackTrace);
#endif
        }
    }
}
