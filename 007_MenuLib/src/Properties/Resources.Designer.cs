namespace MenuLib.Properties {
    /// <summary>
    ///   Images of MenuLib, embedded in the assembly (Properties/*.png).
    /// </summary>
    internal class Resources {

        internal Resources() {
        }

        private static System.Drawing.Bitmap GetImage(string name) {
            using (System.IO.Stream s = typeof(Resources).Assembly.GetManifestResourceStream("MenuLib.Properties." + name + ".png")) {
                using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(s)) {
                    return new System.Drawing.Bitmap(b);
                }
            }
        }

        /// <summary>
        ///   Mark shown beside an element whose menu is fulfilled (a blank placeholder).
        /// </summary>
        internal static System.Drawing.Bitmap ok {
            get {
                return GetImage("ok");
            }
        }
    }
}
