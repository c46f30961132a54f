/*
 * Resizes images with System.Drawing and rewrites image files so their pixels match their EXIF
 * orientation. MakeThumbnail works in one of two ways. It can scale an image to cover a target box
 * and crop the centre. Or it can shrink the image to fit inside the box, optionally centring it on
 * a black canvas of the box's size. AdjustRotate loads a file, applies the flip or rotation its
 * orientation tag names, resets the tag and writes the image back to the same path through
 * SaveImage, which picks an encoder from the extension.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    public class ImageHelper
    {
        /// <summary>
        /// 创建固定大小图
        /// </summary>
        /// <param name="originalImage"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="fill">是否填充整个缩略图</param>
        /// <returns></returns>
        public static Image MakeThumbnail(Image originalImage, int width, int height, bool fill)
        {
            // Passes tofullscreen as false, so the image is only shrunk to fit inside width×height
            // and is never cropped.
            return MakeThumbnail(originalImage, width, height, fill, false);
        }

        /// <summary>
        /// 创建固定大小图
        /// </summary>
        /// <param name="originalImage"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="fill">是否填充整个缩略图</param>
        /// <param name="tofullscreen">等比是否全部充满</param>
        /// <returns></returns>
        public static Image MakeThumbnail(Image originalImage, int width, int height, bool fill, bool tofullscreen)
        {
            // The source size is held as doubles so the ratios below divide without integer
            // truncation; width_org and height_org start as the source size and become the drawn
            // size.
            double scale_org = originalImage.Width, scale_org_h = originalImage.Height;
            int width_org = (int)scale_org, height_org = (int)scale_org_h;
            double local_x, local_y, local_xy;

            if (tofullscreen)//为全屏而缩放
            {
                // The axis with the larger source-to-target ratio is fitted exactly, so the other
                // overflows and is cropped. Example: 400×300 into 100×100 gives 4 > 3, so height
                // becomes 100 and width Floor(400*100/300) = 133.
                local_xy = scale_org / width;
                local_y = scale_org_h / height;
                if (local_xy > local_y)
                {
                    height_org = height;
                    width_org = (int)Math.Floor(scale_org * height / scale_org_h);
                }
                else
                {
                    width_org = width;
                    height_org = (int)Math.Floor(scale_org_h * width / scale_org);
                }
                // An image already of the target size is returned as the same instance, not a new
                // bitmap; any other is scaled and cropped.
                if (scale_org != width || scale_org_h != height)
                {

                    // The first pass scales the whole source to width_org×height_org.
                    // originalImage is then pointed at this intermediate bitmap, so the Dispose
                    // below releases it and not the caller's image.
                    Image bitmap = new Bitmap(width_org, height_org);
                    Graphics g = Graphics.FromImage(bitmap);
                    g.DrawImage(originalImage, new Rectangle(0, 0, width_org, height_org), new Rectangle(0, 0, (int)scale_org, (int)scale_org_h), GraphicsUnit.Pixel);
                    g.Dispose();
                    originalImage = bitmap;
                    //开始裁剪
                    bitmap = new Bitmap(width, height);
                    g = Graphics.FromImage(bitmap);
                    g.Clear(Color.FromArgb(128, 168, 248));
                    // These offsets centre the target window in the scaled image: 133×100 into
                    // 100×100 gives start_x = 16 and start_y = 0, dropping 16 columns on the left
                    // and 17 on the right.
                    int start_x = (width_org - width) / 2;
                    int start_y = (height_org - height) / 2;
                    g.DrawImage(originalImage, new Rectangle(0, 0, width, height), new Rectangle(start_x, start_y, width, height), GraphicsUnit.Pixel);
                    g.Dispose();
                    originalImage.Dispose();
                    return bitmap;
                }
                else
                {
                    return originalImage;
                }
            }
            // Outside full-screen mode only an image larger than the box on some axis is scaled; a
            // smaller one keeps its size and is never enlarged.
            if (scale_org > width || scale_org_h > height)
            {
                local_x = scale_org / width;
                local_y = scale_org_h / height;
                // Here the axis with the larger ratio is fitted and the other rounds up. Example:
                // 400×300 into 100×100 gives ratios 4 and 3, so width becomes 100 and height
                // Ceiling(300*100/400) = 75.
                if (local_x < local_y)
                {
                    height_org = height;
                    width_org = (int)Math.Ceiling(scale_org * height / scale_org_h);
                }
                else
                {
                    width_org = width;
                    height_org = (int)Math.Ceiling(scale_org_h * width / scale_org);
                }
            }
            // An odd drawn size that differs from the target is made even by dropping one pixel,
            // so 75 becomes 74.
            if (width_org != width && width_org % 2 == 1)
            {
                width_org -= 1;
            }
            if (height_org != height && height_org % 2 == 1)
            {
                height_org -= 1;
            }
            Image thumbnail = null;
            Graphics objGraphics = null;
            // With fill the canvas is always width×height on black; without it the canvas is
            // exactly the drawn size on a transparent background.
            if (fill)
            {
                thumbnail = new Bitmap(width, height);
                objGraphics = Graphics.FromImage(thumbnail);
                objGraphics.Clear(Color.Black);
            }
            else
            {
                thumbnail = new Bitmap(width_org, height_org);
                objGraphics = Graphics.FromImage(thumbnail);
                objGraphics.Clear(Color.Transparent); //背景转换为transparent
            }
            objGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (fill)
            {
                // Centring offsets on the fill canvas: a 100×74 image in 100×100 gives xx = 0 and
                // yy = 13, and an unscaled 50×30 source sits at (25, 35).
                int xx = (width - width_org) / 2;
                int yy = (height - height_org) / 2;
                objGraphics.DrawImage(originalImage, new Rectangle(xx, yy, width_org, height_org), new Rectangle(0, 0, (int)scale_org, (int)scale_org_h), GraphicsUnit.Pixel);
            }
            else
            {
                objGraphics.DrawImage(originalImage, new Rectangle(0, 0, width_org, height_org), new Rectangle(0, 0, (int)scale_org, (int)scale_org_h), GraphicsUnit.Pixel);
            }
            // Only the Graphics is released here; the caller owns both the returned bitmap and
            // originalImage.
            objGraphics.Dispose();
            return thumbnail;
        }

        /// <summary>
        /// The extension is matched case-insensitively; any extension other than .bmp, .jpg, .jpeg,
        /// .gif or .png, or no extension at all, keeps BMP.
        /// </summary>
        private static void SaveImage(Image img, string savepath)
        {
            #region inside for save
            ImageFormat imgf = ImageFormat.Bmp;
            string ext = Path.GetExtension(savepath);
            switch (ext.ToLower())
            {
                case ".bmp":
                    imgf = ImageFormat.Bmp;
                    break;
                case ".jpg":
                case ".jpeg":
                    imgf = ImageFormat.Jpeg;
                    break;
                case ".gif":
                    imgf = ImageFormat.Gif;
                    break;
                case ".png":
                    imgf = ImageFormat.Png;
                    break;

            }
            ImageCodecInfo imageCodecInfo = null;
            // The encoder is found by matching its FormatID to the chosen format's Guid. When none
            // matches, the plain Save at the end writes the file without a quality parameter.
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo ice in encoders)
            {
                if (ice.FormatID == imgf.Guid)
                {
                    imageCodecInfo = ice;
                    break;
                }
            }
            if (imageCodecInfo != null)
            {
                // Quality starts at 85 and is replaced by the quality that the image's luminance
                // table (property 0x5090) was made with, when the image carries it. Any error while
                // reading that property keeps 85. The same quality parameter is passed whatever the
                // format.
                int algorithm = 85;

                try
                {
                    PropertyItem item = null;
                    //尽可能保持原图的jpg质量
                    int[] propids = img.PropertyIdList;
                    // The id list is checked first because GetPropertyItem raises an error for a
                    // property the image lacks.
                    foreach (int id in propids)
                    {
                        if (id == 0x5090)
                        {
                            item = img.GetPropertyItem(0x5090);
                        }
                    }
                    if (item != null)
                    {
                        // The table's first entry is the standard table's 16 scaled by the
                        // quality: scale = 5000 / quality below 50, else 200 - 2 * quality.
                        int scale = BitConverter.ToInt16(item.Value, 0) * 100 / 16;
                        algorithm = scale <= 100 ? (200 - scale) / 2 : 5000 / scale;
                    }
                }
                catch { }
                EncoderParameters eps = new EncoderParameters(1);
                eps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, algorithm);
                img.Save(savepath, imageCodecInfo, eps);
                return;
            }
            img.Save(savepath, imgf);
            #endregion
        }
        /// <summary>
        ///    根据图片旋转信息调整并保存
        /// </summary>
        /// <param name="srcImg">图片路径</param>
        /// <returns></returns>
        public static bool AdjustRotate(string srcImg)
        {
            // Returns true when the file needs no change or was rewritten. Returns false for an
            // unrecognised orientation value or for any exception, including one thrown while
            // loading or saving.
            try
            {
                using (Image pic = Common.GetImageFormFile(srcImg))
                {
                    PropertyItem prop = null;
                    try
                    {
                        // 0x0112 is the EXIF orientation tag. Any failure while reading it is
                        // swallowed and counts as no tag, which ends in true with the file
                        // untouched.
                        int[] propids = pic.PropertyIdList;
                        if (propids != null)
                        {
                            foreach (int id in propids)
                            {
                                if (id == 0x0112)
                                {
                                    prop = pic.GetPropertyItem(0x0112);
                                }
                            }
                        }

                    }
                    catch { }
                    if (prop != null)
                    {
                        // The value is read as a 16-bit integer from the tag's first bytes. A
                        // value of 1 means upright and returns at once; 2 to 8 each select a flip
                        // or rotation; anything else returns false.
                        int _prod = BitConverter.ToInt16(prop.Value, 0);
                        switch (_prod)
                        {
                            case 1:
                                return true;
                            case 2:
                                pic.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                // The first byte of the tag is set to 1 and stored before saving.
                                // The rewritten file then reports itself upright, so a later call
                                // returns true without turning it again.
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            case 3:
                                pic.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            case 4:
                                pic.RotateFlip(RotateFlipType.Rotate180FlipX);
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            case 5:
                                pic.RotateFlip(RotateFlipType.Rotate90FlipX);
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            case 6:
                                pic.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            case 7:
                                pic.RotateFlip(RotateFlipType.Rotate270FlipX);
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            case 8:
                                pic.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                prop.Value[0] = 1;
                                pic.SetPropertyItem(prop);
                                SaveImage(pic, srcImg);

                                break;
                            default:
                                return false;
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
