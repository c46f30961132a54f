/*
 * Checks the picture helpers by round trips and by reading back saved bytes. A small bitmap with
 * three coloured pixels goes to the thumbnail format and back, and to a PPM file and back, and
 * chosen pixels are compared by exact ARGB value. Thumbnail sizing, EXIF orientation handling and
 * the JPEG quality chosen on save are tested with JPEG files built in memory around a hand-made
 * EXIF segment. A private save method is reached through reflection. The first-letter lookup and
 * nested folder creation are tested last.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using PriviZo.Mobile.iPhone;
using Xunit;

namespace Backend.Tests
{
    public class PhotoToolsTests
    {
        /// <summary>
        /// Every channel value here is a multiple of 8 (for example 136 = 17 × 8, 248 = 31 × 8), so
        /// a conversion that drops only the low three bits of a channel gives the same colour back.
        /// The exact-equality asserts depend on that. All other pixels keep the new bitmap's fully
        /// transparent black.
        /// </summary>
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
            // The encoded bytes carry no size for the decoder, so the picture's own 4 by 3 is
            // passed back in. The cast assumes the result is a Bitmap so that GetPixel can be
            // used.
            Bitmap back = (Bitmap)iThmbDB.iThmb2Img(iThmbDB.Img2iThmb(picture), 4, 3);
            Assert.Equal(picture.GetPixel(0, 0).ToArgb(), back.GetPixel(0, 0).ToArgb());
            Assert.Equal(picture.GetPixel(3, 2).ToArgb(), back.GetPixel(3, 2).ToArgb());
            Assert.Equal(picture.GetPixel(1, 1).ToArgb(), back.GetPixel(1, 1).ToArgb());

            string ppm = Path.GetTempFileName();
            iThmbDB.Img2PPM(ppm, picture);
            // The header is the P6 magic, then width and height, then the maximum sample value,
            // each ending in a newline. Reading the binary file as text is enough for this prefix
            // check.
            Assert.StartsWith("P6\n4 3\n255\n", File.ReadAllText(ppm));
            Bitmap fromPpm = (Bitmap)iThmbDB.PPM2Img(ppm);
            Assert.Equal(picture.GetPixel(1, 1).ToArgb(), fromPpm.GetPixel(1, 1).ToArgb());

            // The file-to-file path is checked with a square picture that has one red pixel in its
            // top right corner. Both conversions report success as true.
            Bitmap square = new Bitmap(4, 4);
            square.SetPixel(3, 0, Color.FromArgb(248, 0, 0));
            iThmbDB.Img2PPM(ppm, square);
            string ithmb = Path.GetTempFileName();
            Assert.True(iThmbDB.PPM2iThmb(ppm, 4, 4, 0, ithmb));
            // This writes back over the same PPM path that PPM2iThmb read. The following read
            // therefore sees only the pixels that made the whole round trip.
            Assert.True(iThmbDB.iThmb2PPM(ithmb, 4, 4, 32, 0, ppm));
            Assert.Equal(square.GetPixel(3, 0).ToArgb(), ((Bitmap)iThmbDB.PPM2Img(ppm)).GetPixel(3, 0).ToArgb());
            File.Delete(ppm);
            File.Delete(ithmb);
        }

        [Fact]
        public void ThumbnailsFitAndExifRotationIsApplied()
        {
            // A 200 by 100 picture must fit inside the 50 by 50 box on both sides. The asserts do
            // not fix the exact size.
            Image thumb = ImageHelper.MakeThumbnail(new Bitmap(200, 100), 50, 50, false);
            Assert.True(thumb.Width <= 50 && thumb.Height <= 50);
            // Cover mode crops a picture whose one side already fits.
            Assert.Equal(new Size(100, 100), ImageHelper.MakeThumbnail(new Bitmap(100, 200), 100, 100, false, true).Size);

            // A white picture with a red top left corner.
            Bitmap corner = new Bitmap(40, 20);
            // The Graphics object is disposed before the bitmap is saved, so all drawing is
            // finished by then.
            using (Graphics g = Graphics.FromImage(corner))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 0, 0, 10, 10);
            }
            // Orientation 6 turns right; 5 mirrors across the top left diagonal, so the corner stays.
            foreach (byte orientation in new byte[] { 6, 5 })
            {
                // AdjustRotate rewrites the file in place. Reopening it shows the result: width
                // and height swap from 40 by 20 to 20 by 40.
                string file = WithOrientation(corner, orientation);
                Assert.True(ImageHelper.AdjustRotate(file));
                using (Bitmap turned = new Bitmap(file))
                {
                    Assert.Equal(20, turned.Width);
                    Assert.Equal(40, turned.Height);
                    // The red square covers (0..9, 0..9). After a right turn it moves to the top
                    // right, so (3,3) is white (green 255) and the comparison is false for
                    // orientation 6. After the diagonal mirror, (3,3) stays red (green near 0).
                    // The threshold of 100 allows for JPEG colour drift.
                    Assert.Equal(orientation == 5, turned.GetPixel(3, 3).G < 100);
                }
                File.Delete(file);
            }

            // A picture carrying its luminance table (DC 2, made at quality 94) is saved at that quality.
            string saved = Path.GetTempFileName() + ".jpg";
            using (Image tagged = Image.FromFile(WithOrientation(corner, 1)))
            {
                // PropertyItem has no public constructor, so the orientation item read from the
                // file is reused as a shell. It is then rewritten as a 128-byte item of type 3 (64
                // unsigned shorts) whose first value is 2.
                PropertyItem table = tagged.GetPropertyItem(0x0112);
                table.Id = 0x5090;
                table.Type = 3;
                table.Value = new byte[128];
                table.Value[0] = 2;
                table.Len = 128;
                tagged.SetPropertyItem(table);
                // SaveImage is private and static, so it is found with NonPublic binding flags and
                // invoked with a null target.
                typeof(ImageHelper).GetMethod("SaveImage", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { tagged, saved });
            }
            byte[] bytes = File.ReadAllBytes(saved);
            int dqt = 0;
            // This scans for the first FF DB marker, the start of a quantization table segment.
            // The two bytes after the marker hold the segment length, so the table's precision and
            // id byte is at +4 and its first entry at +5.
            while (!(bytes[dqt] == 0xFF && bytes[dqt + 1] == 0xDB))
            {
                dqt++;
            }
            // The saved luminance table: 8-bit (precision and id byte 0) with first entry 2 at
            // quality 94; at quality 2 it would be 16-bit, first entry 400.
            Assert.Equal(0, bytes[dqt + 4]);
            Assert.True(bytes[dqt + 5] <= 4);
            File.Delete(saved);
        }

        /// <summary>A JPEG file of the picture with an EXIF segment holding only the orientation tag 0x0112.</summary>
        private static string WithOrientation(Bitmap picture, byte orientation)
        {
            // Appending .jpg gives a path that differs from the empty file GetTempFileName
            // created, and the JPEG is written there.
            string file = Path.GetTempFileName() + ".jpg";
            MemoryStream jpeg = new MemoryStream();
            picture.Save(jpeg, ImageFormat.Jpeg);
            byte[] plain = jpeg.ToArray();
            // This is an APP1 segment of 36 bytes. The length field 0x0022 = 34 counts everything
            // after the marker. It holds "Exif" with two zero bytes, a little-endian TIFF header
            // (II, 42, first directory at offset 8), and one directory entry: tag 0x0112, type 3,
            // count 1, value orientation. A zero next-directory offset ends it.
            byte[] exif = { 0xFF, 0xE1, 0x00, 0x22, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, 0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, orientation, 0, 0, 0, 0, 0, 0, 0 };
            using (FileStream output = File.Create(file))
            {
                // The first two bytes are the JPEG start-of-image marker. The EXIF segment must
                // come right after them, before the encoder's own segments.
                output.Write(plain, 0, 2);
                output.Write(exif, 0, exif.Length);
                output.Write(plain, 2, plain.Length - 2);
            }
            return file;
        }

        [Fact]
        public void FirstLettersOfNames()
        {
            // The expected letters show the rules. Chinese characters give an upper-case initial,
            // leading punctuation such as 《 is skipped, Latin letters are upper-cased, digits come
            // back unchanged, and null gives an empty string.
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
            // The root does not exist yet, and the path uses forward slashes. Both levels must be
            // created for the call to return true and for the a/b directory to exist.
            Assert.True(RestoreManager.CreateFolder(root + "/a/b"));
            Assert.True(Directory.Exists(Path.Combine(root, "a", "b")));
            Directory.Delete(root, true);
        }
    }
}
