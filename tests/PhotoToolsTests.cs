using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PriviZo.Mobile.iPhone;
using Xunit;

namespace Backend.Tests
{
    public class PhotoToolsTests
    {
        private static Bitmap Picture()
        {
            Bitmap picture = new Bitmap(4, 3);
            picture.SetPixel(0, 0, Color.FromArgb(248, 0, 0));
            picture.SetPixel(3, 2, Color.FromArgb(0, 0, 248));
            picture.SetPixel(1, 1, Color.FromArgb(8, 136, 64));
            return picture;
        }

        [Fact]
        public void PicturesGoToIThmbAndPpmAndBack()
        {
            Bitmap picture = Picture();
            Bitmap back = (Bitmap)iThmbDB.iThmb2Img(iThmbDB.Img2iThmb(picture), 4, 3);
            Assert.Equal(picture.GetPixel(0, 0).ToArgb(), back.GetPixel(0, 0).ToArgb());
            Assert.Equal(picture.GetPixel(3, 2).ToArgb(), back.GetPixel(3, 2).ToArgb());
            Assert.Equal(picture.GetPixel(1, 1).ToArgb(), back.GetPixel(1, 1).ToArgb());

            string ppm = Path.GetTempFileName();
            iThmbDB.Img2PPM(ppm, picture);
            Assert.StartsWith("P6\n4 3\n255\n", File.ReadAllText(ppm));
            Bitmap fromPpm = (Bitmap)iThmbDB.PPM2Img(ppm);
            Assert.Equal(picture.GetPixel(1, 1).ToArgb(), fromPpm.GetPixel(1, 1).ToArgb());

            Bitmap square = new Bitmap(4, 4);
            square.SetPixel(3, 0, Color.FromArgb(248, 0, 0));
            iThmbDB.Img2PPM(ppm, square);
            string ithmb = Path.GetTempFileName();
            Assert.True(iThmbDB.PPM2iThmb(ppm, 4, 4, 0, ithmb));
            Assert.True(iThmbDB.iThmb2PPM(ithmb, 4, 4, 32, 0, ppm));
            Assert.Equal(square.GetPixel(3, 0).ToArgb(), ((Bitmap)iThmbDB.PPM2Img(ppm)).GetPixel(3, 0).ToArgb());
            File.Delete(ppm);
            File.Delete(ithmb);
        }

        [Fact]
        public void ThumbnailsFitAndExifRotationIsApplied()
        {
            Image thumb = ImageHelper.MakeThumbnail(new Bitmap(200, 100), 50, 50, false);
            Assert.True(thumb.Width <= 50 && thumb.Height <= 50);

            string file = Path.GetTempFileName() + ".jpg";
            MemoryStream jpeg = new MemoryStream();
            new Bitmap(40, 20).Save(jpeg, ImageFormat.Jpeg);
            byte[] plain = jpeg.ToArray();
            // An EXIF segment holding only the orientation tag 0x0112 = 6 (turn right), after the start marker.
            byte[] exif = { 0xFF, 0xE1, 0x00, 0x22, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
            using (FileStream output = File.Create(file))
            {
                output.Write(plain, 0, 2);
                output.Write(exif, 0, exif.Length);
                output.Write(plain, 2, plain.Length - 2);
            }
            Assert.True(ImageHelper.AdjustRotate(file));
            using (Image turned = Image.FromFile(file))
            {
                Assert.Equal(20, turned.Width);
                Assert.Equal(40, turned.Height);
            }
            File.Delete(file);
        }

        [Fact]
        public void FirstLettersOfNames()
        {
            Assert.Equal("Z", Spell.GetFirstLetter("张三"));
            Assert.Equal("L", Spell.GetFirstLetter("《李白》"));
            Assert.Equal("A", Spell.GetFirstLetter("ann"));
            Assert.Equal("0", Spell.GetFirstLetter("123"));
            Assert.Equal(string.Empty, Spell.GetFirstLetter(null));
        }

        [Fact]
        public void RestoreFoldersAreMadeLevelByLevel()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.True(RestoreManager.CreateFolder(root + "/a/b"));
            Assert.True(Directory.Exists(Path.Combine(root, "a", "b")));
            Directory.Delete(root, true);
        }
    }
}
