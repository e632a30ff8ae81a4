using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Tools.ApplicationSystem;

namespace Tools
{
    /// <summary>
    /// The log sink every ErrorIO hands its messages to (new ErrorIO(group, id, Vortex.Collect)).
    /// One instance per process. Each message is offered to every filter added with AddFilter; a
    /// filter lets through the messages whose group and ID labels are in its lists and writes them
    /// to all its outputs. Messages collected while no filter is set go nowhere.
    /// </summary>
    public class Vortex
    {
        private static Vortex _Vortex = null;
        private static object _LockVortex = new object();

        private List<Filter> Filters = new List<Filter>();
        private object _LockFilters = new object();

        private Vortex()
        {
        }

        public static Vortex GetVortex()
        {
            lock (_LockVortex)
            {
                if (_Vortex == null)
                    _Vortex = new Vortex();
                return _Vortex;
            }
        }

        /// <summary>
        /// Entry point given to ErrorIO as its Action&lt;Information&gt;.
        /// </summary>
        public static void Collect(Information info)
        {
            if (info == null)
                return;
            GetVortex().Dispatch(info);
        }

        public void AddFilter(Filter flt)
        {
            lock (_LockFilters)
            {
                Filters.Add(flt);
            }
        }

        /// <summary>
        /// Closes the outputs of every filter and forgets the filters, so later messages go nowhere.
        /// </summary>
        public void Close()
        {
            lock (_LockFilters)
            {
                foreach (Filter flt in Filters)
                    flt.Close();
                Filters.Clear();
            }
        }

        private void Dispatch(Information info)
        {
            lock (_LockFilters)
            {
                foreach (Filter flt in Filters)
                {
                    if (flt.Pass(info))
                        flt.Write(info);
                }
            }
        }

        /// <summary>
        /// Formats one message as a line: time, level, group label, ID label and comment.
        /// </summary>
        private static string Format(Information info)
        {
            return string.Format("[{0}] {1} {2} {3} : {4}",
                DateTime.Now.ToString("HH:mm:ss.fff"),
                info.InfLevel.ToString(),
                Label(labelGroup, info.Group),
                Label(labelID, info.ID).Trim(),
                info.Comment);
        }

        /// <summary>
        /// Label of a Group or ID number; a number outside the table stays a number.
        /// </summary>
        private static string Label(string[] labels, Int32 index)
        {
            if (index >= 0 && index < labels.Length)
                return labels[index];
            return index.ToString();
        }

        /// <summary>
        /// Lets through the messages whose group label and ID label are both in its lists, and
        /// writes them to its outputs.
        /// </summary>
        public class Filter
        {
            public enum IOType
            {
                /// <summary> Appends each message as a line to a text file. </summary>
                File,
                /// <summary> Writes each message as a line to the standard output. </summary>
                NLNominal
            }

            private HashSet<string> Groups;
            private HashSet<string> IDs;
            private List<TextWriter> Outputs = new List<TextWriter>();

            public Filter(string[] labelGroup, string[] labelID)
            {
                Groups = new HashSet<string>(labelGroup);
                IDs = new HashSet<string>(labelID);
            }

            /// <summary>
            /// File takes the path of the log file, which is created or appended to; NLNominal
            /// takes no path.
            /// </summary>
            public void AddOutputIO(IOType type, string path)
            {
                switch (type)
                {
                    case IOType.File:
                        StreamWriter sw = new StreamWriter(path, true);
                        sw.AutoFlush = true;
                        Outputs.Add(sw);
                        break;
                    case IOType.NLNominal:
                        Outputs.Add(Console.Out);
                        break;
                }
            }

            public bool Pass(Information info)
            {
                return Groups.Contains(Label(labelGroup, info.Group)) && IDs.Contains(Label(labelID, info.ID));
            }

            public void Write(Information info)
            {
                string line = Format(info);
                foreach (TextWriter tw in Outputs)
                    tw.WriteLine(line);
            }

            public void Close()
            {
                foreach (TextWriter tw in Outputs)
                {
                    if (tw is StreamWriter)
                        tw.Close();
                    else
                        tw.Flush();
                }
                Outputs.Clear();
            }
        }
    }
}
