using System;
using System.Windows.Forms;

using GNSSStationCore;

namespace AlraLio
{
    /// <summary>
    /// Base window of the views fed by one GNSS station (rover or assistance): it registers the
    /// station's status and data events and routes them to the overridable handlers.
    /// </summary>
    public class FormTeseoSuiteFactor : Form
    {
        /// <summary> True while the data events of the station are registered </summary>
        protected bool DataEventRegistered { get; private set; }

        /// <summary> True while the status events of the station are registered </summary>
        protected bool StationEventRegistered { get; private set; }

        /// <summary>
        /// The station of that name: a rover first, else an assistance station, else null
        /// </summary>
        protected static IGNSSStation GetStation(string StationName)
        {
            IGNSSStation station = GSM.IRover(StationName);
            if (station == null)
                station = GSM.IAssistance(StationName);
            return station;
        }

        public void RegisterStationEvent(string StationName)
        {
            IGNSSStation station = GetStation(StationName);
            if (station != null && !StationEventRegistered)
                StationEventRegistered = station.RegisterServiceStatusEvent(StatusEventHandler);
        }

        public void UnRegisterStationEvent(string StationName)
        {
            IGNSSStation station = GetStation(StationName);
            if (station != null && StationEventRegistered)
                StationEventRegistered = !station.UnRegisterServiceStatusEvent(StatusEventHandler);
        }

        public void RegisterDataEvent(string StationName)
        {
            IGNSSStation station = GetStation(StationName);
            if (station != null && !DataEventRegistered)
                DataEventRegistered = station.RegisterServiceDataEvent(DataEventHandler);
        }

        public void UnRegisterDataEvent(string StationName)
        {
            IGNSSStation station = GetStation(StationName);
            if (station != null && DataEventRegistered)
                DataEventRegistered = !station.UnRegisterServiceDataEvent(DataEventHandler);
        }

        /// <summary> Connection state change of the station </summary>
        public virtual void StatusEventHandler(Object sender, GNSSStationStatusEvent evt)
        {
        }

        /// <summary> New data of the station </summary>
        public virtual void DataEventHandler(Object sender, GNSSStationDataEvent evt)
        {
        }

        public virtual void ShowPanel()
        {
            this.Show();
        }

        public virtual void HidePanel()
        {
            this.Hide();
        }

        /// <summary>
        /// Shows the window in the main window, or hides it when it is shown
        /// </summary>
        public void ToggleView(Form parent)
        {
            if (this.Visible)
            {
                HidePanel();
            }
            else
            {
                this.MdiParent = parent;
                ShowPanel();
                this.Activate();
            }
        }
    }
}
