namespace drarovel.Properties {
    
    
    /// <summary>
    ///   Settings of the drarovel library. GNSS_VS_DR_TRIGGER is the distance in metres between
    ///   the DR and GNSS positions above which the diagnosis reports a divergence.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double GNSS_VS_DR_TRIGGER {
            get {
                return ((double)(this["GNSS_VS_DR_TRIGGER"]));
            }
            set {
                this["GNSS_VS_DR_TRIGGER"] = value;
            }
        }
    }
}
