/*
 * Snapshot of a FiltrableTextBox's filter settings that can be serialized. Deserialize creates a
 * new box and has it apply this snapshot through the box's own Deserialize method.
 */
using System;
using AlraLio.Controls;

namespace AlraLio.Serialization
{
    [Serializable]
    public class FiltrableTextBoxSer : ISerializer
    {
        public string FilteringText;

        public bool FilteringEnabled;

        public FiltrableTextBox.EFilteringType FilteringType;

        public FiltrableTextBox.EFilteringOptions FilteringOption;

        public int RefreshInterval;


        /// <summary>
        /// Defaults are filtering off, SEARCH mode, case sensitive, empty text and a refresh
        /// interval of 50.
        /// </summary>
        public FiltrableTextBoxSer()
        {
            FilteringEnabled = false;
            FilteringType = FiltrableTextBox.EFilteringType.SEARCH;
            FilteringOption = FiltrableTextBox.EFilteringOptions.CASE_SENSITIVE;
            FilteringText = "";
            RefreshInterval = 50;
        }

        public FiltrableTextBoxSer(FiltrableTextBox source)
        {
            FilteringEnabled = source.FilteringEnabled;
            FilteringType = source.FilteringType;
            FilteringOption = source.FilteringOption;
            FilteringText = source.FilteringText;
            RefreshInterval = source.RefreshInterval;
        }

        /// <summary>
        /// Returns object, so callers must cast the result to FiltrableTextBox.
        /// </summary>
        public object Deserialize()
        {
            FiltrableTextBox box = new FiltrableTextBox();
            box.Deserialize(this);
            return box;
        }
    }
}
