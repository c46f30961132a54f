/*
 * Paints its own bar: a light blue fill whose width is Value's share of the Minimum-to-Maximum
 * range, a gray frame, and StateText placed by StateTextTextAlign. Every property setter
 * invalidates, so each change repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// A progress bar of long values with a state text drawn over it.
    /// </summary>
    public class ndProgressBar : Control
    {
        private long minimum, maximum = 100, value;
        private string stateText = string.Empty;
        private ContentAlignment stateTextAlign = ContentAlignment.MiddleCenter;

        public ndProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public long Minimum { get { return minimum; } set { minimum = value; Invalidate(); } }
        public long Maximum { get { return maximum; } set { maximum = value; Invalidate(); } }
        public long Value { get { return value; } set { this.value = value; Invalidate(); } }
        public string StateText { get { return stateText; } set { stateText = value ?? string.Empty; Invalidate(); } }
        public ContentAlignment StateTextTextAlign { get { return stateTextAlign; } set { stateTextAlign = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            // One pixel less in each direction because DrawRectangle covers width plus one pixels,
            // which keeps the frame's right and bottom edges visible.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            long range = maximum - minimum;
            // An empty or inverted range draws no fill at all.
            if (range > 0)
            {
                // Clamped to 0..range, then scaled in long arithmetic; for example, Minimum 0,
                // Maximum 200, Value 50 and Width 120 give 120*50/200 = 30 pixels.
                long done = Math.Max(0, Math.Min(value - minimum, range));
                e.Graphics.FillRectangle(Brushes.LightSkyBlue, 0, 0, (int)(Width * done / range), Height);
            }
            e.Graphics.DrawRectangle(Pens.Gray, bounds);
            TextRenderer.DrawText(e.Graphics, stateText, Font, bounds, ForeColor, ndPainter.Flags(stateTextAlign));
        }
    }
}
