/*
 * Adds HTML rendering to two collections used by the diagnosis reports. HTMLList renders each item
 * through ListItemTemplate, joins the results as ListContent and places them, with ListHeader,
 * into ListTemplate. HTMLDict groups line numbers under each distinct error text.
 */
using SmartFormat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace drarovel.Diagnosis
{
    class HTMLList<T> : List<T>, IHTMLRenderer
    {
        public string ListHeader { get; set; }
        public string ListTemplate { get; set; }
        public string HTMLTemplate
        {
            get
            {
                return ListTemplate;
            }
        }
        public string ListItemTemplate { get; set; }
        public HTMLList() : base() { }
        public string RenderContent()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                sb.AppendLineSmart(ListItemTemplate, this[i]);
            }
            return sb.ToString();
        }

        public object GetHTMLScope()
        {
            return new { ListHeader = ListHeader, ListContent = RenderContent() };
        }

        public string ToHTML()
        {
            return ListTemplate.RenderTemplate(GetHTMLScope());
        }
    }

    class HTMLDict : Dictionary<string, List<uint>>
    {
        public HTMLDict()
            : base()
        {}

        /// <summary>
        /// Returns true when the error text was already present, and false when this line is its
        /// first.
        /// </summary>
        public bool Submit(uint Line, String Error)
        {
            if(ContainsKey(Error))
            {
                this[Error].Add(Line);
                return true;
            }
            Add(Error, new List<uint>());
            this[Error].Add(Line);
            return false;
        }

        /// <summary>
        /// Joins the lines with commas and breaks after index 5 and every fifth index after it, so
        /// 1 to 7 gives 1,2,3,4,5,6, a line break, then 7; the first row holds six numbers. The
        /// indexer throws KeyNotFoundException if the error text is absent.
        /// </summary>
        public string FormatLines(string Error)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < this[Error].Count; i++)
            {
                builder.Append(this[Error][i].ToString());
                if (i != 0 && (i % 5 == 0))
                    builder.Append("\n");
                else if (i != this[Error].Count - 1)
                    builder.Append(",");
            }
            return builder.ToString();
        }
    }

}
