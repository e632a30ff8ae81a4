using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace drarovel
{
    internal static class BitmapUtils
    {
        /// <summary>
        /// Saves in the image's own RawFormat, so the Base64 text keeps the source encoding.
        /// </summary>
        public static string ToBase64(this Image img)
        {
            using (var ms = new MemoryStream())
            {
                img.Save(ms, img.RawFormat);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
