/*
 * Saves a map form's layout together with its settings-panel flag and display toggles (history,
 * satellite view, auto-follow and the DR marker options).
 */
using System;
using System.Windows.Forms;

namespace AlraLio.Serialization
{
    [Serializable]
    public class FormMapSer : TLayoutFormSer
    {
        public bool SettingsPanelCollapsed;
        public bool HistoryEnabled;
        public bool SatViewEnabled;
        public bool AutoFollowEnabled;
        public bool DRMarkersEnabled;
        public bool DRMarkersOnSignalLost;
        public bool DRMarkersIfCalibrated;

        /// <summary>
        /// The parameterless base constructor runs implicitly first, then the map defaults are set:
        /// panel flag true, auto-follow on, everything else off.
        /// </summary>
        public FormMapSer()
        {
            SettingsPanelCollapsed = true;
            HistoryEnabled = false;
            SatViewEnabled = false;
            AutoFollowEnabled = true;
            DRMarkersEnabled = false;
            DRMarkersOnSignalLost = false;
            DRMarkersIfCalibrated = false;
        }

        public FormMapSer(FormMap form)
            : base(form)
        {
            // Stores the form's SettingsVisible value as it is, not its negation.
            SettingsPanelCollapsed = form.SettingsVisible;
            HistoryEnabled = form.KeepHistory;
            SatViewEnabled = form.IsSatelliteView;
            AutoFollowEnabled = form.IsAutoFollow;
            DRMarkersEnabled = form.ShowDRMarkers;
            DRMarkersOnSignalLost = form.ShowDROnlyIfGNSSSignalLost;
            DRMarkersIfCalibrated = form.ShowDROnlyIfCalibrated;
        }
    }


}
