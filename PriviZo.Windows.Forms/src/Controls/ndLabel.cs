/*
 * Replaces Label's drawing of its text and image without calling the base OnPaint, so the text is
 * not drawn twice. It draws the icon placed by ndIconImageAlign, then, when ndShadow is on, the
 * text in translucent black shifted one pixel down and right, and then the text on top. The icon
 * and the text share the whole client area, so they can overlap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// A label with an icon and an optional shadow under its text.
    /// </summary>
    public class ndLabel : Label
    {
        private Image iconImage;
        private bool shadow, hideImage, autoSize;

        public Image ndIconImage { get { return iconImage; } set { iconImage = value; Invalidate(); } }
        public ContentAlignment ndIconImageAlign { get; set; }
        public bool ndShadow { get { return shadow; } set { shadow = value; Invalidate(); } }
        /// <summary>The icon is not drawn.</summary>
        public bool ndHideImage { get { return hideImage; } set { hideImage = value; Invalidate(); } }
        /// <summary>
        /// ndAutoSize also turns on Label's own AutoSize, so the label's size follows Label's
        /// measuring.
        /// </summary>
        public bool ndAutoSize { get { return autoSize; } set { autoSize = value; AutoSize = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle content = ClientRectangle;
            if (iconImage != null && !hideImage)
            {
                Rectangle icon = ndPainter.Align(content, iconImage.Size, ndIconImageAlign);
                e.Graphics.DrawImage(iconImage, icon);
            }
            if (shadow)
            {
                Rectangle offset = content;
                offset.Offset(1, 1);
                // Alpha 96 out of 255 makes the shadow partly see-through.
                TextRenderer.DrawText(e.Graphics, Text, Font, offset, Color.FromArgb(96, Color.Black), ndPainter.Flags(TextAlign));
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, content, Enabled ? ForeColor : SystemColors.GrayText, ndPainter.Flags(TextAlign));
        }
    }
}
