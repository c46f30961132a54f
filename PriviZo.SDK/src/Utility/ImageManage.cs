using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// Picture file conversions.
    /// </summary>
    public static class ImageManage
    {
        /// <summary>Saves a PNG file as a JPG file.</summary>
        public static bool ConvertPngToJPG(string pngFile, string jpgFile)
        {
            using (Image image = Common.GetImageFormFile(pngFile))
            using (Bitmap flat = new Bitmap(image.Width, image.Height))
            {
                using (Graphics g = Graphics.FromImage(flat))
                {
                    g.Clear(Color.White);
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                flat.Save(Common.NativePath(jpgFile), ImageFormat.Jpeg);
            }
            return true;
        }
    }

    /// <summary>
    /// Reads the PNG files that come from the phone.
    /// </summary>
    public static class iPhonePNG
    {
        public static Image ImageFromFile(string file)
        {
            return Common.GetImageFormFile(file);
        }
    }
}
