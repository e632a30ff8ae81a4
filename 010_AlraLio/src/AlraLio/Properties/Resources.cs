using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace AlraLio.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("AlraLio.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static Bitmap GetBitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }

        public static Bitmap _1459348242_report { get { return GetBitmap("1459348242_report"); } }
        public static Bitmap _1459348844_package_development { get { return GetBitmap("1459348844_package_development"); } }
        public static Bitmap _1459349040_control_panel { get { return GetBitmap("1459349040_control_panel"); } }
        public static Bitmap _1459360032_Preferences { get { return GetBitmap("1459360032_Preferences"); } }
        public static Bitmap _1459360061_package_system { get { return GetBitmap("1459360061_package_system"); } }
        public static Bitmap _1459364162_icon_102_document_file_xml { get { return GetBitmap("1459364162_icon-102-document-file-xml"); } }
        public static Bitmap _1459364193_icon_96_document_file_xls { get { return GetBitmap("1459364193_icon-96-document-file-xls"); } }
        public static Bitmap _1459364211_icon_102_document_file_xml { get { return GetBitmap("1459364211_icon-102-document-file-xml"); } }
        public static Bitmap About { get { return GetBitmap("About"); } }
        public static Bitmap Actions_application_exit_icon { get { return GetBitmap("Actions-application-exit-icon"); } }
        public static Bitmap Add { get { return GetBitmap("Add"); } }
        public static Bitmap AddDevice16 { get { return GetBitmap("AddDevice16"); } }
        public static Bitmap Apps_install_icon__1_ { get { return GetBitmap("Apps-install-icon (1)"); } }
        public static Bitmap ArrowDown { get { return GetBitmap("ArrowDown"); } }
        public static Bitmap ArrowUp { get { return GetBitmap("ArrowUp"); } }
        public static Bitmap ascii_stream { get { return GetBitmap("ascii_stream"); } }
        public static Bitmap Assisted { get { return GetBitmap("Assisted"); } }
        public static Bitmap AssistedConnected { get { return GetBitmap("AssistedConnected"); } }
        public static Bitmap bin_stream { get { return GetBitmap("bin_stream"); } }
        public static Bitmap BinaryMode { get { return GetBitmap("BinaryMode"); } }
        public static Bitmap Close { get { return GetBitmap("Close"); } }
        public static Bitmap CloseAll { get { return GetBitmap("CloseAll"); } }
        public static Bitmap CloseDown { get { return GetBitmap("CloseDown"); } }
        public static Bitmap CloseLeft { get { return GetBitmap("CloseLeft"); } }
        public static Bitmap CloseRight { get { return GetBitmap("CloseRight"); } }
        public static Bitmap CloseUp { get { return GetBitmap("CloseUp"); } }
        public static Bitmap collapse_all { get { return GetBitmap("collapse_all"); } }
        public static Bitmap CompileCheckFiles { get { return GetBitmap("CompileCheckFiles"); } }
        public static Bitmap connect_devices { get { return GetBitmap("connect_devices"); } }
        public static Bitmap ConnectDebug { get { return GetBitmap("ConnectDebug"); } }
        public static Bitmap ConnectNmea { get { return GetBitmap("ConnectNmea"); } }
        public static Bitmap control_stop_right_icon { get { return GetBitmap("control_stop_right_icon"); } }
        public static Bitmap database_24 { get { return GetBitmap("database_24"); } }
        public static Bitmap db { get { return GetBitmap("db"); } }
        public static Bitmap Del { get { return GetBitmap("Del"); } }
        public static Bitmap DelDevice16 { get { return GetBitmap("DelDevice16"); } }
        public static Bitmap dialog_more { get { return GetBitmap("dialog_more"); } }
        public static Bitmap disconnect_devices { get { return GetBitmap("disconnect_devices"); } }
        public static Bitmap DisconnectDebug { get { return GetBitmap("DisconnectDebug"); } }
        public static Bitmap DisconnectNmea { get { return GetBitmap("DisconnectNmea"); } }
        public static Bitmap document_settings { get { return GetBitmap("document_settings"); } }
        public static Bitmap draw_eraser_2 { get { return GetBitmap("draw_eraser_2"); } }
        public static Bitmap Earth_icon { get { return GetBitmap("Earth-icon"); } }
        public static Bitmap edit_add2 { get { return GetBitmap("edit_add2"); } }
        public static Bitmap edit_delete_2 { get { return GetBitmap("edit_delete_2"); } }
        public static Bitmap Edit_session { get { return GetBitmap("Edit_session"); } }
        public static Bitmap Eject { get { return GetBitmap("Eject"); } }
        public static Bitmap ExecuteTest { get { return GetBitmap("ExecuteTest"); } }
        public static Bitmap expand_all { get { return GetBitmap("expand_all"); } }
        public static Bitmap export { get { return GetBitmap("export"); } }
        public static Bitmap go_first { get { return GetBitmap("go_first"); } }
        public static Bitmap go_last { get { return GetBitmap("go_last"); } }
        public static Bitmap help { get { return GetBitmap("help"); } }
        public static Bitmap IndiaFlag { get { return GetBitmap("IndiaFlag"); } }
        public static Bitmap IndiaFlagLongNotTracked { get { return GetBitmap("IndiaFlagLongNotTracked"); } }
        public static Bitmap IndiaFlagLongTracked { get { return GetBitmap("IndiaFlagLongTracked"); } }
        public static Bitmap LedGray { get { return GetBitmap("LedGray"); } }
        public static Bitmap LedGreen { get { return GetBitmap("LedGreen"); } }
        public static Bitmap LedRed { get { return GetBitmap("LedRed"); } }
        public static Bitmap list_remove { get { return GetBitmap("list_remove"); } }
        public static Bitmap list_remove6 { get { return GetBitmap("list_remove6"); } }
        public static Bitmap LoadLayout { get { return GetBitmap("LoadLayout"); } }
        public static Bitmap Maps_icon_32 { get { return GetBitmap("Maps-icon_32"); } }
        public static Bitmap move_icon { get { return GetBitmap("move-icon"); } }
        public static Bitmap NewSession { get { return GetBitmap("NewSession"); } }
        public static Bitmap NMEAmode { get { return GetBitmap("NMEAmode"); } }
        public static Bitmap NoFlag { get { return GetBitmap("NoFlag"); } }
        public static Bitmap openterm { get { return GetBitmap("openterm"); } }
        public static Bitmap Pause { get { return GetBitmap("Pause"); } }
        public static Bitmap Play { get { return GetBitmap("Play"); } }
        public static Bitmap play_icon { get { return GetBitmap("play_icon"); } }
        public static Bitmap PositionChart { get { return GetBitmap("PositionChart"); } }
        public static Bitmap Preferences { get { return GetBitmap("Preferences"); } }
        public static Bitmap Preferences1 { get { return GetBitmap("Preferences1"); } }
        public static Bitmap Preferences2 { get { return GetBitmap("Preferences2"); } }
        public static Bitmap Refresh { get { return GetBitmap("Refresh"); } }
        public static Bitmap Refresh16 { get { return GetBitmap("Refresh16"); } }
        public static Bitmap RS1442_shaking_hands_light_blue { get { return GetBitmap("RS1442_shaking_hands_light_blue"); } }
        public static Bitmap RS149_community_brown { get { return GetBitmap("RS149_community_brown"); } }
        public static Bitmap RussiaFlag { get { return GetBitmap("RussiaFlag"); } }
        public static Bitmap Sat15_GPS_blue { get { return GetBitmap("Sat15_GPS_blue"); } }
        public static Bitmap Sat15_GPS_green { get { return GetBitmap("Sat15_GPS_green"); } }
        public static Bitmap SaveAll { get { return GetBitmap("SaveAll"); } }
        public static Bitmap SaveCheckedTest { get { return GetBitmap("SaveCheckedTest"); } }
        public static Bitmap SaveLayout { get { return GetBitmap("SaveLayout"); } }
        public static Bitmap SBASFlag { get { return GetBitmap("SBASFlag"); } }
        public static Bitmap search_lense_icon_32 { get { return GetBitmap("search_lense_icon_32"); } }
        public static Bitmap select_all { get { return GetBitmap("select_all"); } }
        public static Bitmap SendCom20 { get { return GetBitmap("SendCom20"); } }
        public static Bitmap setup { get { return GetBitmap("setup"); } }
        public static Bitmap Signal_icon_32 { get { return GetBitmap("Signal-icon_32"); } }
        public static Bitmap SignalLevel { get { return GetBitmap("SignalLevel"); } }
        public static Bitmap SkyView { get { return GetBitmap("SkyView"); } }
        public static Bitmap ST_CheckedBoxes { get { return GetBitmap("ST_CheckedBoxes"); } }
        public static Bitmap ST_ExpandAll { get { return GetBitmap("ST_ExpandAll"); } }
        public static Bitmap ST_Logo { get { return GetBitmap("ST_Logo"); } }
        public static Bitmap ST_Pause { get { return GetBitmap("ST_Pause"); } }
        public static Bitmap ST_Play { get { return GetBitmap("ST_Play"); } }
        public static Bitmap ST_UncheckedBox { get { return GetBitmap("ST_UncheckedBox"); } }
        public static Bitmap StartRecAssisted { get { return GetBitmap("StartRecAssisted"); } }
        public static Bitmap StartRecDebug { get { return GetBitmap("StartRecDebug"); } }
        public static Bitmap StartRecNmea { get { return GetBitmap("StartRecNmea"); } }
        public static Bitmap Stop { get { return GetBitmap("Stop"); } }
        public static Bitmap StopExec { get { return GetBitmap("StopExec"); } }
        public static Bitmap TorvoRix { get { return GetBitmap("TorvoRix"); } }
        public static Bitmap StopRecAssisted { get { return GetBitmap("StopRecAssisted"); } }
        public static Bitmap StopRecDebug { get { return GetBitmap("StopRecDebug"); } }
        public static Bitmap StopRecNmea { get { return GetBitmap("StopRecNmea"); } }
        public static Bitmap system_analysis_icon { get { return GetBitmap("system-analysis-icon"); } }
        public static Bitmap System_Install_1_icon { get { return GetBitmap("System-Install-1-icon"); } }
        public static Bitmap System_Install_3_icon { get { return GetBitmap("System-Install-3-icon"); } }
        public static Bitmap temperature_1_icon_2424 { get { return GetBitmap("temperature-1-icon_2424"); } }
        public static Bitmap temperature_1_icon1616 { get { return GetBitmap("temperature-1-icon1616"); } }
        public static Bitmap temperature_3_icon_2424 { get { return GetBitmap("temperature-3-icon_2424"); } }
        public static Bitmap temperature_3_icon1616 { get { return GetBitmap("temperature-3-icon1616"); } }
        public static Bitmap temperature_5_icon1616 { get { return GetBitmap("temperature-5-icon1616"); } }
        public static Bitmap temperature_5_icon2424 { get { return GetBitmap("temperature-5-icon2424"); } }
        public static Bitmap teseo_suite_logo { get { return GetBitmap("teseo_suite_logo"); } }
        public static Bitmap teseo_suite_logo_bubble { get { return GetBitmap("teseo_suite_logo_bubble"); } }
        public static Bitmap TestPlan { get { return GetBitmap("TestPlan"); } }
        public static Bitmap Unselect_all { get { return GetBitmap("Unselect_all"); } }
        public static Bitmap UsaFlag { get { return GetBitmap("UsaFlag"); } }
        public static Bitmap UserManual { get { return GetBitmap("UserManual"); } }
        public static Bitmap ViewAssistance { get { return GetBitmap("ViewAssistance"); } }
        public static Bitmap ViewBinaryCom { get { return GetBitmap("ViewBinaryCom"); } }
        public static Bitmap ViewDebug { get { return GetBitmap("ViewDebug"); } }
        public static Bitmap ViewDecode_B { get { return GetBitmap("ViewDecode_B"); } }
        public static Bitmap ViewDecode_N { get { return GetBitmap("ViewDecode_N"); } }
        public static Bitmap ViewLog { get { return GetBitmap("ViewLog"); } }
        public static Bitmap ViewNmea { get { return GetBitmap("ViewNmea"); } }
        public static Bitmap ViewNmeaDecode { get { return GetBitmap("ViewNmeaDecode"); } }
        public static Bitmap ViewPositioning { get { return GetBitmap("ViewPositioning"); } }
        public static Bitmap warning1 { get { return GetBitmap("warning1"); } }
        public static Bitmap xnucleognss1a1 { get { return GetBitmap("xnucleognss1a1"); } }
        public static Bitmap zoom_in_3_1616 { get { return GetBitmap("zoom-in-3_1616"); } }
        public static Bitmap zoom_out_3 { get { return GetBitmap("zoom-out-3"); } }
        public static Bitmap zoom_out_3_1616 { get { return GetBitmap("zoom-out-3_1616"); } }
    }
}
