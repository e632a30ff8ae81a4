/*
 * Holds one diagnosis entry: a numeric line or a lines text, an optional exception and a message.
 * HtmlMessage gives the message HTML-encoded for templates.
 */
using SmartFormat;
using System;
using System.Net;

namespace drarovel.Diagnosis
{
    class Error
    {
        public long Line
        {
            get;
            set;
        }
        public string Lines
        {
            get;
            set;
        }
        public Exception Ex
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        public string HtmlMessage
        {
            get
            {
                return WebUtility.HtmlEncode(Message);
            }
        }

        /// <summary>
        /// Builds the message as the exception's full type name followed by its message, for
        /// example System.FormatException: bad field.
        /// </summary>
        public Error(long line, Exception ex)
        {
            Line = line;
            Ex = ex;
            Message = Template.Format("{0}: {1}", Ex.GetType().FullName, Ex.Message);
        }

        public Error(long line, string message)
        {
            Line = line;
            Ex = null;
            Message = message;
        }

        public Error(string lines, string message) {
            Lines = lines;
            Ex = null;
            Message = message;
        }

        /// <summary>
        /// Prints the Lines text when it was set, otherwise the numeric Line.
        /// </summary>
        public override string ToString()
        {
            if(Lines != null)
                return Template.Format("line {0} - {1}", Lines, Message);
            return Template.Format("line {0} - {1}", Line, Message);
        }
    }
}
