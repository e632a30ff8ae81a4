using System.Drawing;

namespace ImageLib
{
    /// <summary>
    /// Reads facts about an image file.
    /// </summary>
    public class ImageTool
    {
        private string Path;

        public ImageTool(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Width and height of the image, in pixels.
        /// </summary>
        public Size GetSize()
        {
            using (Image img = Image.FromFile(Path))
            {
                return img.Size;
            }
        }
    } // class
} // namespace
