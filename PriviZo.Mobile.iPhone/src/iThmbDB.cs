/*
 * Converts thumbnail images between packed 16-bit 5-5-5 RGB stored in tiled order, binary PPM (P6)
 * files and System.Drawing images. In iThmb2PPM, tiled data read from a slot in a thumbnail file
 * is untiled by rearrange_pixels, expanded to 8-bit RGB by UnpackRgb555 and written after a PPM
 * header. PPM2iThmb runs the reverse path through PackRgb555 and derange_pixels and writes the
 * result back into a slot. The Image conversions pack or unpack without the tiling step. All
 * methods are static and share no state.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Data;
using System.Drawing.Imaging;
using PriviZo.Mobile;

namespace PriviZo.Mobile.iPhone
{
	/// <summary>
	/// Stateless set of conversion routines; each 16-bit pixel buffer holds two bytes per pixel in
	/// the machine's byte order, as read and written by BitConverter.
	/// </summary>
	public class iThmbDB
	{
		/// <summary>
		/// Untiles a buffer of 16-bit pixels into row-major order. The bytes become ushorts, the
		/// pointer overload writes them into a new pinned array, and the result is copied back and
		/// turned into bytes of the same length as src.
		/// </summary>
		public static byte[] rearrange_pixels(byte[] src, int width, int height)
		{
			ushort[] pixels_s = new ushort[src.Length/2];
			for(int i=0; i<pixels_s.Length; i++)
			{
				pixels_s[i] = BitConverter.ToUInt16(src, i*2);
			}

			unsafe
			{
				fixed (ushort *pixs = pixels_s)
				{
					fixed(ushort *pixd = new ushort[pixels_s.Length])
					{
						// res points into the pinned destination array, so the copy has to finish
						// inside the fixed block.
						ushort *res = rearrange_pixels(pixs, pixd, width, height, width);
						for(int i=0; i<pixels_s.Length; i++)
						{
							pixels_s[i] = res[i];
						}
					}
				}
			}

			byte[] dst = new byte[src.Length];
			for(int i=0; i<pixels_s.Length; i++)
			{
				byte[] bytes = BitConverter.GetBytes(pixels_s[i]);
				bytes.CopyTo(dst, 2*i);
			}
			return dst;
		}

		/// <summary>
		/// The source holds the four quadrants one after another as blocks of (width/2)*(height/2)
		/// pixels, each tiled the same way. They go to the top-left, bottom-left, top-right and
		/// bottom-right of the destination, whose rows are row_stride pixels apart. Example, 2×2
		/// with source a,b,c,d: a lands at 0, b at 2, c at 1 and d at 3, giving a,c,b,d in
		/// row-major order.
		/// </summary>
		private static unsafe ushort *rearrange_pixels(ushort *pixels_s, ushort *pixels_d, int width, int height, int row_stride)
		{
			// Recursion ends at blocks one pixel wide, which copy a single pixel; width and height
			// halve together at each level.
			if (width == 1)
			{
				*pixels_d = *pixels_s;
			}
			else
			{
				rearrange_pixels(pixels_s, pixels_d, width/2, height/2, row_stride);
				rearrange_pixels(pixels_s + width/2 * (height/2), pixels_d + height/2 * row_stride, width/2, height/2, row_stride);
				rearrange_pixels(pixels_s + 2*(width/2)*(height/2), pixels_d + width/2, width/2, height/2, row_stride);
				rearrange_pixels(pixels_s + 3*(width/2)*(height/2), pixels_d + height/2 * row_stride + width/2, width/2, height/2, row_stride);
			}
			return pixels_d;
		}

		/// <summary>
		/// Walks the same quadrant recursion as the pointer rearrange_pixels but copies from the
		/// row-major pixels_d into the tiled pixels_s, and returns pixels_s. With 2×2 row-major
		/// a,c,b,d it rebuilds the tiled order a,b,c,d.
		/// </summary>
		private static unsafe ushort *derange_pixels(ushort *pixels_s, ushort *pixels_d, int width, int height, int row_stride)
		{
			if (width == 1)
			{
				*pixels_s = *pixels_d;
			}
			else
			{
				derange_pixels(pixels_s, pixels_d, width/2, height/2, row_stride);
				derange_pixels(pixels_s + width/2 * (height/2), pixels_d + height/2 * row_stride, width/2, height/2, row_stride);
				derange_pixels(pixels_s + 2*(width/2)*(height/2), pixels_d + width/2, width/2, height/2, row_stride);
				derange_pixels(pixels_s + 3*(width/2)*(height/2), pixels_d + height/2 * row_stride + width/2, width/2, height/2, row_stride);
			}
			return pixels_s;
		}



		/// <summary>
		/// Tiles a row-major 16-bit buffer. The input is pinned as the row-major side and a new
		/// array receives the tiled result, the reverse of the roles in rearrange_pixels.
		/// </summary>
		public static byte[] derange_pixels(byte[] src, int width, int height)
		{
			ushort[] pixels_s = new ushort[src.Length/2];
			for(int i=0; i<pixels_s.Length; i++)
			{
				pixels_s[i] = BitConverter.ToUInt16(src, i*2);
			}

			unsafe
			{
				fixed (ushort *pixs = new ushort[pixels_s.Length])
				{
					fixed(ushort *pixd = pixels_s)
					{
						ushort *res = derange_pixels(pixs, pixd, width, height, width);
						for(int i=0; i<pixels_s.Length; i++)
						{
							pixels_s[i] = res[i];
						}
					}
				}
			}

			byte[] dst = new byte[src.Length];
			for(int i=0; i<pixels_s.Length; i++)
			{
				byte[] bytes = BitConverter.GetBytes(pixels_s[i]);
				bytes.CopyTo(dst, 2*i);
			}
			return dst;
		}

		/// <summary>
		/// Extracts one thumbnail from a file of fixed-size parts and writes it as a P6 PPM. Only
		/// the first width*height*2 bytes of the part are read. Example: width 4, height 4,
		/// partSizeInFile 40 and partIndex 2 read 32 bytes from offset 80. Returns false when the
		/// file is too short or the unpacked size does not match.
		/// </summary>
		public static bool iThmb2PPM(string fileName, int width, int height, int partSizeInFile, int partIndex, string destFileName)
		{
			int partSizeInDest = width * height * 2;
			int seekOffset = partSizeInFile * partIndex;
			byte[] iThmb = new byte[partSizeInDest];

			using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				if (fs.Length < seekOffset + partSizeInDest)
				{
					fs.Close();
					return false;
				}

				fs.Seek(seekOffset, SeekOrigin.Begin);
				fs.Read(iThmb, 0, partSizeInDest);
				fs.Close();
			}

			iThmb = rearrange_pixels(iThmb, width, height);

			byte[] dataRgb = UnpackRgb555(iThmb, width, height);
			if (dataRgb != null)
			{
				using(FileStream fsWrite = File.Create(destFileName))
				{
					// The P6 header gives a maximum channel value of 255 and is followed directly
					// by width*height*3 bytes of R,G,B.
					string ppmHeader = string.Format("P6\n{0} {1}\n255\n", width, height);
					byte[] bytesHeader = Encoding.ASCII.GetBytes(ppmHeader);
					
					fsWrite.Write(bytesHeader, 0, bytesHeader.Length);
					fsWrite.Flush();

					fsWrite.Write(dataRgb, 0, dataRgb.Length);
					fsWrite.Flush();
					fsWrite.Close();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the pixels of a PPM into slot partIndex of a thumbnail file. Here the slot size
		/// is exactly width*height*2, so slots lie back to back. File.OpenWrite does not truncate,
		/// so bytes outside the slot keep their values.
		/// </summary>
		public static bool PPM2iThmb(string fileName, int width, int height, int partIndex, string destFileName)
		{
			int partSizeInFile = width * height * 2;
			int seekOffset = partSizeInFile * partIndex;
			byte[] dataRgb = new byte[width*height*3];
			byte[] iThmb;

			using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// The file must be strictly longer than the raw pixel data, which leaves room for
				// a header.
				if (fs.Length<= dataRgb.Length)
				{
					fs.Close();
					return false;
				}

				// The header is never parsed: the pixels are taken as the last width*height*3
				// bytes of the file, and the size comes only from the arguments.
				fs.Seek(fs.Length-dataRgb.Length, SeekOrigin.Begin);
				fs.Read(dataRgb, 0, dataRgb.Length);
				fs.Close();
			}
			// The RGB is packed in row-major order and tiled, as iThmb2PPM untiles on read.
			iThmb = derange_pixels(PackRgb555(dataRgb, width, height), width, height);

			if (iThmb == null || iThmb.Length != partSizeInFile)
			{
				return false;
			}

			using(FileStream fs = File.OpenWrite(destFileName))
			{
				// Seeking past the end is refused, but a slot that starts exactly at the end
				// extends the file.
				if (fs.Length < seekOffset)
				{
					fs.Close();
					return false;
				}
				fs.Seek(seekOffset, SeekOrigin.Begin);

				fs.Write(iThmb, 0, iThmb.Length);
				fs.Flush();
				fs.Close();
			}
			return true;
		}

		/// <summary>
		/// Packs an image into 5-5-5 pixels in plain row-major order. No tiling is applied, which
		/// matches the layout iThmb2Img reads.
		/// </summary>
		public static byte[] Img2iThmb(Image img)
		{
			byte[] dataRgb = new byte[img.Width * img.Height * 3];
			int index = 0;
			for(int h=0; h<img.Height; h++)
			{
				for (int w=0; w<img.Width; w++)
				{
					// The cast requires img to be a Bitmap.
					Color c = ((System.Drawing.Bitmap)img).GetPixel(w, h);
					dataRgb[index++] = c.R;
					dataRgb[index++] = c.G;
					dataRgb[index++] = c.B;
				}
			}
			byte[] iThmb = PackRgb555(dataRgb, img.Width, img.Height);

			return iThmb;
		}

		/// <summary>
		/// Builds a Bitmap from row-major 5-5-5 data without untiling. Returns null when src is not
		/// exactly width*height*2 bytes.
		/// </summary>
		public static Image iThmb2Img(byte[] src, int width, int height)
		{
			byte [] data = UnpackRgb555(src, width, height);
			if (data != null)
			{
				Bitmap img = new Bitmap(width, height);

				int w, h;
				byte r, g, b;

				int index = 0;
				for(h=0; h<height; h++)
				{
					for (w=0; w<width; w++)
					{
						r = data[index++];
						g = data[index++];
						b = data[index++];

						img.SetPixel(w, h, Color.FromArgb(r, g, b));
					}
				}
				return img;
			}
			return null;
		}


		/// <summary>
		/// Convert YUV colour to RGB
		/// </summary>
		/// <param name="y">Y value</param>
		/// <param name="u">U value</param>
		/// <param name="v">V value</param>
		/// <param name="r">Converted R value</param>
		/// <param name="g">Converted G value</param>
		/// <param name="b">Converted B value</param>
		private static void YUV2RGB(int y, int u, int v, out int r, out int g, out int b)
		{
			// Worked values: y=128, u=128, v=128 give r=g=b=128. Raising v to 255 gives r = 128 +
			// 1.370705*127, about 302, which is clamped to 255. The casts truncate toward zero
			// before clamping.
			r = (int)(y + 1.370705 * (v - 128));
			r = Clamp(r, 0, 0xFF);

			g = (int)(y - 0.698001 * (v - 128) - 0.337633 * (u - 128));
			g = Clamp(g, 0, 0xFF);

			b = (int)(y + 1.732446 * (u - 128));
			b = Clamp(b, 0, 0xFF);
		}

		/// <summary>
		/// Clamp a value between 2 values 
		/// (prevent wrapping outside prescribed range)
		/// </summary>
		/// <param name="val">The value to clam</param>
		/// <param name="bottom">The minimum value</param>
		/// <param name="top">The maximum value</param>
		/// <returns>Clamped value</returns>
		private static int Clamp(int val, int bottom, int top)
		{
			// Bounds are inclusive: Clamp(300, 0, 255) returns 255 and Clamp(-4, 0, 255) returns
			// 0.
			if (val < bottom)
				return bottom;
			if (val > top)
				return top;
			return val;
		}

		/// <summary>
		/// Expands each 4-byte group into two 3-byte RGB pixels, so the output is 1.5 times the
		/// input size. The loop covers width*height/2 groups.
		/// </summary>
		private static byte[] UnpackUYVY(byte[] data, int width, int height)
		{
			byte[] dataRgb = new byte[data.Length/2*3];


			int yval, vval;
			int u0, u1;
			int i;
			int r, g, b;

			//Interpret byte array as UYVY and convert to RGB
			for (i = 0; i < (width * height) / 2; i++) 
			{
				int data4 = BitConverter.ToInt32(data, i*4);

				// Both pixels of a group share chroma from bytes 0 and 2; byte 1 is the luma of
				// the first pixel and byte 3 that of the second.
				u0 = data[i * 4];
				u1 = data[i * 4 + 1];
				vval = data[i * 4 + 2];
				yval = data[i * 4 + 3];

				YUV2RGB(u1, u0, vval, out r, out g, out b);
				dataRgb[6*i+0] = (byte) r;
				dataRgb[6*i+1] = (byte) g;
				dataRgb[6*i+2] = (byte) b;

				YUV2RGB(yval, u0, vval, out r, out g, out b);
				dataRgb[6*i+3] = (byte) r;
				dataRgb[6*i+4] = (byte) g;
				dataRgb[6*i+5] = (byte) b;
			}
			return dataRgb;
		}

		/// <summary>
		/// Returns null unless data holds exactly two bytes per pixel.
		/// </summary>
		private static byte[] UnpackRgb555(byte[] data, int width, int height)
		{
			if (data.Length != width * height * 2) 
			{
				return null;
			}

			byte[] dataRgb = new byte[data.Length/2*3];

			ushort pixData = 0;

			for (int i=0; i<data.Length/2; i++)
			{
				pixData = BitConverter.ToUInt16(data, i*2);

				// Bits 10-14, 5-9 and 0-4 give red, green and blue, each moved to the top five
				// bits of its byte, and bit 15 is dropped. Example: 0x7FFF yields 0xF8 for all
				// three channels, so full white reads back as 248.
				dataRgb[3*i] = (byte)(pixData >> 7 & 0xF8);
				dataRgb[3*i + 1] = (byte)(pixData >> 2 & 0xF8);
				dataRgb[3*i + 2] = (byte)(pixData << 3 & 0xF8);
			}
			
			return dataRgb;
		}

		private static byte [] UnpackRgb565(byte [] data, int width, int height)
		{
			if (data.Length != width * height * 2) 
			{
				return null;
			}

			byte[] dataRgb = new byte[data.Length/2*3];
			
			ushort pixData = 0;
			for (int i=0; i<data.Length/2; i++)
			{
				pixData = BitConverter.ToUInt16(data, i*2);
				// Red keeps 5 bits from 11-15, green 6 bits from 5-10 and blue 5 bits from 0-4,
				// each aligned to the top of its byte; 0xFFFF gives 0xF8, 0xFC, 0xF8.
				dataRgb[3*i] = (byte)((pixData  & 0xF800) >> 8);
				dataRgb[3*i+1] = (byte)((pixData  & 0x7E0) >> 3);
				dataRgb[3*i+2] = (byte)((pixData  & 0x1F) << 3);
			}
			return dataRgb;
		}

		/// <summary>
		/// Reverses UnpackRgb555: keeps the top five bits of each channel and leaves bit 15 clear;
		/// returns null unless data holds three bytes per pixel.
		/// </summary>
		private static byte[] PackRgb555(byte[] data, int width, int height)
		{
			if (data.Length != width * height * 3) 
			{
				return null;
			}

			byte[] dataiThmb = new byte[data.Length/3*2];

			ushort rr, gg, bb;
			ushort pixData = 0;

			for (int i=0; i<data.Length/3; i++)
			{
				rr = data[3*i];
				gg = data[3*i+1];
				bb = data[3*i+2];

				// Example: 255,255,255 gives 0x7C00 | 0x03E0 | 0x001F = 0x7FFF. The low three bits
				// of each channel are lost, so 255 unpacks as 248.
				pixData = (ushort)((rr << 7) & 0x7C00);
				pixData |= (ushort)((gg << 2) & 0x03E0);
				pixData |= (ushort)((bb >> 3) & 0x001F);

				BitConverter.GetBytes(pixData).CopyTo(dataiThmb, i*2);
			}

			return dataiThmb;
		}

		/// <summary>
		/// Reads a P6 PPM into a Bitmap through line and byte reads. Any exception is swallowed, so
		/// the result is null when no size was parsed; otherwise it is a Bitmap that may be blank
		/// or only partly filled.
		/// </summary>
		public static Image PPM2Img(string filePath)
		{
			Bitmap img = null;
			BinaryDataReader net = null;

			// Open a file stream
			FileStream fs =  null;
			string line = string.Empty;
			char c = ' ';

			try
			{
				fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				net = new BinaryDataReader(fs);
			
				// Skips blank lines and lines starting with '#'. The first other line is taken as
				// the magic number and is not checked.
				do
				{
					line = net.ReadLine();
					if (line.Length == 0)
					{
						c = '#';
						continue;
					}

					c = line.Substring(0,1).ToCharArray(0, 1)[0];
				} while(c == '#');

				// The line right after the magic is taken as the size. It must split on single
				// spaces into exactly two parts, or img stays null.
				line = net.ReadLine();
				string[] parts = line.Split(new char[] {' '});

				int w = 0; 
				int h = 0;

				if (parts.Length == 2)
				{
					w = int.Parse(parts[0]);
					h = int.Parse(parts[1]);
					img = new Bitmap(w, h);
				
					do
					{
						line = net.ReadLine();
						if (line.Length == 0)
						{
							c = '#';
							continue;
						}
						c = line.Substring(0,1).ToCharArray(0, 1)[0];
					} while(c == '#');

					// Pixels are read only when the maximum value is 255; any other value leaves a
					// blank w×h Bitmap. Each pixel is three bytes, R, G and B, in row order.
					if (int.Parse(line) == 255)
					{
						for(int hh=0; hh<h; hh++)
						{
							for(int ww=0; ww<w; ww++)
							{
								byte red = net.ReadByte();
								byte grn = net.ReadByte();
								byte blu = net.ReadByte();
								img.SetPixel(ww, hh, Color.FromArgb(red, grn, blu));
							}
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				if (net != null)
				{
					net.Close();
				}
				if (fs != null)
				{
					fs.Close();
				}
			}
			return img;
		}
	
		/// <summary>
		/// Writes an image as a P6 PPM with maximum value 255; img must be a Bitmap for the cast.
		/// Errors are swallowed, so a failed write can leave a partial file and the caller gets no
		/// signal.
		/// </summary>
		public static void Img2PPM(string filePath, Image img)
		{
			FileStream fs = null;
			BinaryDataWriter bin = null;

			try
			{
				fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
				bin = new BinaryDataWriter(fs);
				
				bin.WriteLine("P6");
				bin.WriteLine(string.Format("{0} {1}", img.Width, img.Height));
				bin.WriteLine("255");
				bin.Flush();

				for(int y=0; y<img.Height; y++)
				{
					for(int x=0; x<img.Width; x++)
					{
						Color c = ((Bitmap)img).GetPixel(x, y);
						bin.WriteByte(c.R);
						bin.WriteByte(c.G);
						bin.WriteByte(c.B);
						bin.Flush();
					}
				}
			}
			catch
			{
			}
			finally
			{
				// The writer is closed before the stream it wraps.
				if (bin != null)
				{
					bin.Close();
				}
				if (fs != null)
				{
					fs.Close();
				}
			}
		}
	}
}
