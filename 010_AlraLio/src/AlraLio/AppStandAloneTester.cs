namespace AlraLio
{
    public class AppStandAloneTester
    {
        public static TStandAloneTester TSAT;

        /// <summary>

        /// The factory.

        /// </summary>

        /// <param name="args">

        /// The arguments from command line

        /// </param>

        public static void Factory(string[] args)
        {
            // Every call replaces the previous tester with a new one built from the given
            // arguments; GetInstance returns null before the first call. The decoder and the
            // test-plan logs read it as AppSettings.Tester.
            TSAT = AppSettings.Tester = new TStandAloneTester(args);
        }

        /// <summary>

        /// The get instance.

        /// </summary>

        /// <returns>

        /// The <see cref="TStandAloneTester"/>.

        /// </returns>

        public static TStandAloneTester GetInstance()
        {
            return TSAT;
        }
    }
}
