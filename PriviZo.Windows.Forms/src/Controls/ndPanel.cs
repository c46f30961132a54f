/*
 * Renders ndBackgroundImage into a bitmap the size of the client area and installs that bitmap as
 * the control's own BackgroundImage, so the panel and its transparent children paint from a ready
 * picture. Each of the three settable properties and every resize calls Render, which rebuilds the
 * bitmap from scratch and disposes the previous one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// A panel whose background image is drawn as SizeMode says.
    /// </summary>
    public class ndPanel : Panel
    {
        public enum ndSizeMode
        {
            Normal,
            Center,
            Stretch,
            Repeat,
            Split
        }

        /// <summary>
        /// The caller's picture; Render only reads it and never disposes it, while the base
        /// BackgroundImage holds the rendered copy.
        /// </summary>
        private Image backgroundImage;
        private ndSizeMode sizeMode = ndSizeMode.Stretch;
        /// <summary>
        /// Split mode's "left,top,right,bottom" edges, passed as text to ndPainter.DrawSplit.
        /// </summary>
        private string split = "0,0,0,0";

        public ndPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public Image ndBackgroundImage { get { return backgroundImage; } set { backgroundImage = value; Render(); } }
        public ndSizeMode SizeMode { get { return sizeMode; } set { sizeMode = value; Render(); } }
        public string ndSplit { get { return split; } set { split = value; Render(); } }

        protected override void OnResize(EventArgs e)
        {
            Render();
            base.OnResize(e);
        }

        /// <summary>
        /// Draws the picture as SizeMode says into a background of the panel's size, which
        /// transparent children show through as well.
        /// </summary>
        private void Render()
        {
            Image old = BackgroundImage;
            Bitmap drawn = null;
            // With no picture, or a zero width or height (for instance before layout), drawn stays
            // null and the background is cleared.
            if (backgroundImage != null && ClientSize.Width > 0 && ClientSize.Height > 0)
            {
                drawn = new Bitmap(ClientSize.Width, ClientSize.Height);
                using (Graphics g = Graphics.FromImage(drawn))
                {
                    Rectangle all = new Rectangle(Point.Empty, ClientSize);
                    switch (sizeMode)
                    {
                        case ndSizeMode.Normal:
                            // Drawn at its own size from the top-left corner; any part past the
                            // client area is cut off by the bitmap's bounds.
                            g.DrawImage(backgroundImage, new Rectangle(Point.Empty, backgroundImage.Size));
                            break;
                        case ndSizeMode.Center:
                            g.DrawImage(backgroundImage, ndPainter.Align(all, backgroundImage.Size, ContentAlignment.MiddleCenter));
                            break;
                        case ndSizeMode.Stretch:
                            g.DrawImage(backgroundImage, all);
                            break;
                        case ndSizeMode.Repeat:
                            // The brush tiles from the bitmap's origin, so the copies start at the
                            // top-left corner.
                            using (TextureBrush brush = new TextureBrush(backgroundImage))
                            {
                                g.FillRectangle(brush, all);
                            }
                            break;
                        case ndSizeMode.Split:
                            ndPainter.DrawSplit(g, backgroundImage, all, split);
                            break;
                    }
                }
            }
            // The new bitmap is assigned before the old one is disposed, so the control never
            // holds a disposed image.
            BackgroundImage = drawn;
            if (old != null)
            {
                old.Dispose();
            }
        }
    }
}
