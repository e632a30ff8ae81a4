/*
 * Writes each log message to the console as its own line, by default after a carriage return.
 */
using Tools;

namespace drarovel.Logging
{
    public class ConsoleLoggerOutput : ILoggerOutput
    {
        static ConsoleLoggerOutput()
        {
            ClearLineBeforeWrite = true;
        }

        public static bool ClearLineBeforeWrite { get; set; }

        public void write(string message)
        {
            // The leading "\r" moves the cursor to column zero, so the message overwrites any
            // partly written line there.
            if (ClearLineBeforeWrite)
                TSConsole.Write("\r");
            TSConsole.WriteLine(message);
        }
    }
}
