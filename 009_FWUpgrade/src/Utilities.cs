#region

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

#endregion

namespace FWUpgrade
{
    public class Utilities
    {
        /// <summary>
        /// Write a text in a tool strip label
        /// </summary>
        /// <param name="label"></param>
        /// <param name="text"></param>
        public void putText(ToolStripLabel label, string text)
        {
            label.Text = text;
        }

        /// <summary>
        /// Copy a structure to a byte array, as it is laid out in memory
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public byte[] ObjectToByteArray(object obj, int length)
        {
            byte[] array = new byte[length];
            IntPtr ptr = Marshal.AllocHGlobal(length);
            try
            {
                Marshal.StructureToPtr(obj, ptr, false);
                Marshal.Copy(ptr, array, 0, length);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return array;
        }

        /// <summary>
        /// Format a hexadecimal string on 8 digits
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public string formatHex(string hex)
        {
            return hex.PadLeft(8, '0');
        }

        /// <summary>
        /// Group the digits of a decimal string by three, with dots
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public string DottedString(string number)
        {
            StringBuilder dotted = new StringBuilder(number);
            for (int i = number.Length - 3; i > 0; i -= 3)
            {
                dotted.Insert(i, '.');
            }
            return dotted.ToString();
        }

        /// <summary>
        /// Get the absolute path of a file
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetAbsolutePath(string path)
        {
            return Path.GetFullPath(path);
        }
    }
}
