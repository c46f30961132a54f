/*
 * Shared drawing helpers for the nd controls. DrawSplit stretches an image in nine pieces, Align
 * places a size inside a rectangle, and Flags turns a ContentAlignment into TextFormatFlags. Align
 * and Flags read the alignment's enum name: a Top, Middle or Bottom prefix sets the vertical
 * placement, and a Left, Center or Right suffix sets the horizontal one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// Draws an image into a rectangle in nine pieces: the edges given by split ("left,top,right,bottom")
    /// keep their size, the middle is stretched.
    /// </summary>
    internal static class ndPainter
    {
        public static void DrawSplit(Graphics g, Image image, Rectangle bounds, string split)
        {
            if (image == null || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            int[] edge = new int[4];
            string[] parts = (split ?? string.Empty).Split(',');
            for (int i = 0; i < 4 && i < parts.Length; i++)
            {
                // Parts that are missing or fail to parse leave that edge at 0.
                int.TryParse(parts[i].Trim(), out edge[i]);
            }
            int l = Math.Min(edge[0], image.Width), t = Math.Min(edge[1], image.Height);
            // The right and bottom edges are limited to what the left and top leave, so source
            // pieces never overlap. For a 20-pixel-wide image and "8,0,16,0", l is 8 and r is 12,
            // so the middle column is empty.
            int r = Math.Min(edge[2], image.Width - l), b = Math.Min(edge[3], image.Height - t);
            int[] srcX = { 0, l, image.Width - r, image.Width };
            int[] srcY = { 0, t, image.Height - b, image.Height };
            // The edges keep their pixel size. If bounds are narrower than l + r, the middle
            // column gets a negative width and is skipped, while the side pieces overlap.
            int[] dstX = { bounds.Left, bounds.Left + l, bounds.Right - r, bounds.Right };
            int[] dstY = { bounds.Top, bounds.Top + t, bounds.Bottom - b, bounds.Bottom };
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 3; x++)
                {
                    Rectangle src = Rectangle.FromLTRB(srcX[x], srcY[y], srcX[x + 1], srcY[y + 1]);
                    Rectangle dst = Rectangle.FromLTRB(dstX[x], dstY[y], dstX[x + 1], dstY[y + 1]);
                    // Pieces that are empty or negative in either the source or the destination
                    // are not drawn.
                    if (src.Width > 0 && src.Height > 0 && dst.Width > 0 && dst.Height > 0)
                    {
                        g.DrawImage(image, dst, src, GraphicsUnit.Pixel);
                    }
                }
            }
        }

        /// <summary>The rectangle of a size placed in bounds by an alignment.</summary>
        public static Rectangle Align(Rectangle bounds, Size size, ContentAlignment align)
        {
            int x = bounds.Left, y = bounds.Top;
            string name = align.ToString();
            // For a 100-wide area and a 16-wide size, Center adds 42. A size larger than the area
            // gives a negative offset and spills left or up.
            if (name.EndsWith("Center")) x += (bounds.Width - size.Width) / 2;
            if (name.EndsWith("Right")) x += bounds.Width - size.Width;
            if (name.StartsWith("Middle")) y += (bounds.Height - size.Height) / 2;
            if (name.StartsWith("Bottom")) y += bounds.Height - size.Height;
            return new Rectangle(new Point(x, y), size);
        }

        public static TextFormatFlags Flags(ContentAlignment align)
        {
            string name = align.ToString();
            // WordBreak is always on, so text that does not fit the width wraps onto more lines.
            TextFormatFlags flags = TextFormatFlags.WordBreak;
            flags |= name.EndsWith("Center") ? TextFormatFlags.HorizontalCenter : name.EndsWith("Right") ? TextFormatFlags.Right : TextFormatFlags.Left;
            flags |= name.StartsWith("Middle") ? TextFormatFlags.VerticalCenter : name.StartsWith("Bottom") ? TextFormatFlags.Bottom : TextFormatFlags.Top;
            return flags;
        }
    }
}
