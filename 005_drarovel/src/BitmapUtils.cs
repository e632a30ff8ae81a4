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
        /// Saves in the image's own RawFormat when it has an encoder, so the Base64 text keeps the source encoding; otherwise saves as PNG.
        /// </summary>
        public static string ToBase64(this Image img)
        {
            using (var ms = new MemoryStream())
            {
                var format = ImageCodecInfo.GetImageEncoders().Any(c => c.FormatID == img.RawFormat.Guid) ? img.RawFormat : ImageFormat.Png;
                img.Save(ms, format);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
