using System;
using System.Globalization;
using FWDataModel;

namespace DataHandler
{
    /// <summary>
    /// Runs the handlers of the wizard menus against a data access. A handler is a comparison
    /// "UUID_A op operand" (op one of ==, !=, &lt;=, &gt;=, &lt;, &gt;; operand a number, 0x hex, or
    /// another UUID_), optionally followed by an action "[target=value,...]":
    /// - with an action, the report is Action (its comment is the action) when the comparison
    ///   holds, OK when it does not;
    /// - without one, it is a constraint: OK when it holds, Error when it does not.
    /// "UUID_NO_HANDLER", "EXCLUDED" and an empty text are OK. An element that cannot be found
    /// or a text that is no comparison gives Warning.
    /// </summary>
    public class Handler
    {
        /// <summary>
        /// Result of a handler run.
        /// </summary>
        public class HandlerReport
        {
            public enum HandlerReportLevel
            {
                OK,
                Warning,
                Error,
                Action
            }

            public HandlerReportLevel ReportLevel { get; set; }
            public string Comment { get; set; }

            public HandlerReport(HandlerReportLevel level, string comment)
            {
                ReportLevel = level;
                Comment = comment;
            }
        } // class

        private static readonly string[] OPERATORS = new string[] { "==", "!=", "<=", ">=", "<", ">" };

        public Handler()
        {
        }

        public HandlerReport ExecuteHandler(UUID_HANDLER handler, IDataAccess ida)
        {
            string text = (handler.ID == null) ? "" : handler.ID.Trim();
            if (text == "" || text.ToUpper() == "UUID_NO_HANDLER" || text.ToUpper() == "EXCLUDED")
            {
                return new HandlerReport(HandlerReport.HandlerReportLevel.OK, "");
            }

            string action = null;
            int open = text.IndexOf('[');
            if (open >= 0)
            {
                action = text.Substring(open);
                text = text.Substring(0, open).Trim();
            }

            foreach (string op in OPERATORS)
            {
                int pos = text.IndexOf(op);
                if (pos <= 0)
                {
                    continue;
                }
                string left = text.Substring(0, pos).Trim();
                string right = text.Substring(pos + op.Length).Trim();

                double lvalue, rvalue;
                if (!GetOperand(left, ida, out lvalue) || !GetOperand(right, ida, out rvalue))
                {
                    return new HandlerReport(HandlerReport.HandlerReportLevel.Warning, "Handler " + handler.ID + " : element not found");
                }

                bool holds = Compare(lvalue, op, rvalue);
                if (action != null)
                {
                    return holds ? new HandlerReport(HandlerReport.HandlerReportLevel.Action, action)
                                 : new HandlerReport(HandlerReport.HandlerReportLevel.OK, "");
                }
                return holds ? new HandlerReport(HandlerReport.HandlerReportLevel.OK, "")
                             : new HandlerReport(HandlerReport.HandlerReportLevel.Error, "Constraint not respected : " + handler.ID);
            }
            return new HandlerReport(HandlerReport.HandlerReportLevel.Warning, "Handler unknown : " + handler.ID);
        }

        private static bool Compare(double l, string op, double r)
        {
            switch (op)
            {
                case "==": return l == r;
                case "!=": return l != r;
                case "<=": return l <= r;
                case ">=": return l >= r;
                case "<": return l < r;
                default: return l > r;
            }
        }

        /// <summary>
        /// An operand starting with "UUID_" is the value of that element, else a number.
        /// </summary>
        private static bool GetOperand(string text, IDataAccess ida, out double value)
        {
            value = 0;
            try
            {
                if (text.StartsWith("UUID_"))
                {
                    object o = ida.GetElementValue(UUID.FactoryUUID(text));
                    if (o == null)
                    {
                        return false;
                    }
                    value = (o is UInt64) ? (double)(UInt64)o : Convert.ToDouble(o, CultureInfo.InvariantCulture);
                    return true;
                }
                if (text.StartsWith("0x") || text.StartsWith("0X"))
                {
                    value = UInt64.Parse(text.Substring(2), NumberStyles.HexNumber);
                    return true;
                }
                value = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    } // class
} // namespace
