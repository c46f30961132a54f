/*
 * Paints itself entirely: first a background image for the mouse state, stretched by
 * ndPainter.DrawSplit, then an optional icon, then the text. Mouse events set the hover and down
 * flags and repaint. Down takes precedence over hover, and a missing down or hover image falls
 * back to the next one in that order, down, then hover, then leave. Relayout recomputes the width
 * when ndAutoSize is on and refreshes the tool tip. It runs when the text, font, icon or auto size
 * changes, and at EndInit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// A button drawn from three state images (leave, hover, down) cut by ndSplit, with an icon
    /// and a text, and a tool tip.
    /// </summary>
    public class ndButton : Control, ISupportInitialize
    {
        private Image imageLeave, imageHover, imageDown, iconImage;
        /// <summary>
        /// The split "0,0,0,0" fixes no edges, so the whole state image is stretched as the middle
        /// piece.
        /// </summary>
        private string split = "0,0,0,0", toolTip = string.Empty;
        private ContentAlignment textAlign = ContentAlignment.MiddleCenter, iconAlign = ContentAlignment.MiddleLeft;
        private Color textColor = Color.Black;
        private Font textFont;
        private bool hover, down, autoSize;
        private readonly ToolTip tip = new ToolTip();

        public ndButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            // A transparent back color lets the parent show through any transparent parts of the
            // state images.
            BackColor = Color.Transparent;
            ndIconHoldPlace = true;
        }

        /// <summary>The button's text: the same as Text.</summary>
        public string ndText { get { return Text; } set { Text = value; } }
        public Color ndTextColor { get { return textColor; } set { textColor = value; Invalidate(); } }
        /// <summary>
        /// When no font has been set, the control's own Font is used.
        /// </summary>
        public Font ndTextFont { get { return textFont ?? Font; } set { textFont = value; Relayout(); } }
        public ContentAlignment ndTextAlign { get { return textAlign; } set { textAlign = value; Invalidate(); } }
        public Image ndImageMouseLeave { get { return imageLeave; } set { imageLeave = value; Invalidate(); } }
        public Image ndImageMouseHover { get { return imageHover; } set { imageHover = value; Invalidate(); } }
        public Image ndImageMouseDown { get { return imageDown; } set { imageDown = value; Invalidate(); } }
        public string ndSplit { get { return split; } set { split = value; Invalidate(); } }
        public Image ndIconImage { get { return iconImage; } set { iconImage = value; Relayout(); } }
        public ContentAlignment ndIconImageAlign { get { return iconAlign; } set { iconAlign = value; Invalidate(); } }
        /// <summary>The icon's room is kept even when there is no icon.</summary>
        public bool ndIconHoldPlace { get; set; }
        public bool ndIconMore { get; set; }
        /// <summary>The button takes the width of its icon and text.</summary>
        public bool ndAutoSize { get { return autoSize; } set { autoSize = value; Relayout(); } }
        /// <summary>
        /// null is stored as empty. Relayout overwrites this tip with Text when
        /// ndShowToolTipOnButton is on.
        /// </summary>
        public string ndToolTip { get { return toolTip; } set { toolTip = value ?? string.Empty; tip.SetToolTip(this, toolTip); } }
        public Color ndToolTipColor { get; set; }
        public Font ndToolTipFont { get; set; }
        /// <summary>The tool tip is the button's text.</summary>
        public bool ndShowToolTipOnButton { get; set; }

        public void BeginInit() { }

        public void EndInit()
        {
            Relayout();
        }

        private void Relayout()
        {
            if (autoSize)
            {
                Size textSize = TextRenderer.MeasureText(Text, ndTextFont);
                int icon = iconImage != null ? iconImage.Width + 4 : 0;
                // Only the width changes. For example, a 16-pixel icon and 50-pixel-wide text give
                // 16 + 4 + 50 + 12 = 82.
                Width = icon + textSize.Width + 12;
            }
            if (ndShowToolTipOnButton)
            {
                tip.SetToolTip(this, Text);
            }
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs e) { Relayout(); base.OnTextChanged(e); }
        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        /// <summary>
        /// Leaving also clears down, so the pressed image does not stay if the button is released
        /// outside the control.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) { hover = false; down = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { down = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { down = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            // If the button is down but has no down image, the hover image is used while hovering,
            // and otherwise the leave image.
            Image state = down && imageDown != null ? imageDown : hover && imageHover != null ? imageHover : imageLeave;
            ndPainter.DrawSplit(e.Graphics, state, ClientRectangle, split);
            Rectangle content = ClientRectangle;
            if (iconImage != null)
            {
                // An icon without text follows ndIconImageAlign. With text, the icon sits
                // middle-left and the text area starts 2 pixels to the right of it.
                Rectangle icon = ndPainter.Align(content, iconImage.Size, Text.Length == 0 ? iconAlign : ContentAlignment.MiddleLeft);
                e.Graphics.DrawImage(iconImage, icon);
                if (Text.Length > 0)
                {
                    content = Rectangle.FromLTRB(icon.Right + 2, content.Top, content.Right, content.Bottom);
                }
            }
            // When the button is disabled only the text turns grey; the state image is still
            // chosen by the mouse flags.
            TextRenderer.DrawText(e.Graphics, Text, ndTextFont, content, Enabled ? textColor : SystemColors.GrayText, ndPainter.Flags(textAlign));
            base.OnPaint(e);
        }
    }
}
