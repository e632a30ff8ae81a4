using AlraLio.Data;

namespace AlraLio
{
    /// <summary>

    /// The app log view.

    /// </summary>

    public static class AppLogView
    {
        /// <summary>

        /// Gets or sets the _ form log view.

        /// </summary>

        public static FormLogView _FormLogView { get; set; }
    }

    /// <summary>

    /// The app session.

    /// </summary>

    public static class AppSession
    {
        /// <summary>

        /// Gets or sets the _ session.

        /// </summary>

        private static TSession _Session { get; set; }

        /// <summary>

        /// The factory.

        /// </summary>

        public static void Factory()
        {
            // Creates a session only if none exists, so repeated calls keep the current one.
            if (_Session == null)
            {
                _Session = new TSession();
            }
        }

        /// <summary>

        /// The factory.

        /// </summary>

        /// <param name="session">

        /// The session.

        /// </param>

        public static void Factory(TSession session)
        {
            // Replaces the session without a null check; passing null clears it until the
            // parameterless Factory creates a new one.
            _Session = session;
        }

        /// <summary>

        /// The get application session.

        /// </summary>

        /// <returns>

        /// The <see cref="TSession"/>.

        /// </returns>

        public static TSession GetApplicationSession()
        {
            // Returns null until one of the Factory methods has set a session.
            return _Session;
        }
    }

    /// <summary>

    /// The app settings gui.

    /// </summary>

    public static class AppSettingsGUI
    {
        private static TConfiguration _TConfiguration;

        /// <summary>

        /// The app log view.

        /// </summary>

        public static FormLogView AppLogView;

        /// <summary>
        /// Plain shared slot for the configuration; it stays null until something assigns it.
        /// </summary>
        public static TConfiguration AppTConfiguration { 
            get
            {
                return _TConfiguration;
            }
            set
            {
                _TConfiguration = value;
            }
        }
    }

    /// <summary>

    /// The app agps.

    /// </summary>

    public class AppCYRIVEL
    {
        public CYRIVEL.PredictiveConfig PredictiveGPSConfiguration { get; set; }

        public CYRIVEL.RealTimeConfig RealTimeAGNSSConfiguration { get; set; }
    }
}
