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

        private Image backgroundImage;
        private ndSizeMode sizeMode = ndSizeMode.Stretch;
        private string split = "0,0,0,0";

        public ndPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public Image ndBackgroundImage { get { return backgroundImage; } set { backgroundImage = value; Invalidate(); } }
        public ndSizeMode SizeMode { get { return sizeMode; } set { sizeMode = value; Invalidate(); } }
        public string ndSplit { get { return split; } set { split = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (backgroundImage == null)
            {
                return;
            }
            switch (sizeMode)
            {
                case ndSizeMode.Normal:
                    e.Graphics.DrawImage(backgroundImage, new Rectangle(Point.Empty, backgroundImage.Size));
                    break;
                case ndSizeMode.Center:
                    e.Graphics.DrawImage(backgroundImage, ndPainter.Align(ClientRectangle, backgroundImage.Size, ContentAlignment.MiddleCenter));
                    break;
                case ndSizeMode.Stretch:
                    e.Graphics.DrawImage(backgroundImage, ClientRectangle);
                    break;
                case ndSizeMode.Repeat:
                    using (TextureBrush brush = new TextureBrush(backgroundImage))
                    {
                        e.Graphics.FillRectangle(brush, ClientRectangle);
                    }
                    break;
                case ndSizeMode.Split:
                    ndPainter.DrawSplit(e.Graphics, backgroundImage, ClientRectangle, split);
                    break;
            }
        }
    }
}
