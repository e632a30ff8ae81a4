namespace drarovel.Logging
{
    /// <summary>
    /// Ready-made masks for Logger.ReportLevel.
    /// </summary>
    public static class ReportLevels
    {
        /// <summary>
        /// Fatal, error, warning, info and console output; debug is left out. The same mask the
        /// Logger starts with.
        /// </summary>
        public const int STANDARD = Logger.MessageLevel.Info | Logger.MessageLevel.ConsoleOut | Logger.MessageLevel.Warning | Logger.MessageLevel.Error | Logger.MessageLevel.Fatal;
    }
}
