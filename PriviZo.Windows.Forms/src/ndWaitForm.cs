/*
 * Shows a top-most status window, kept out of the taskbar, with a centred label and an optional
 * progress bar at the bottom, and forces a repaint on each text change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Forms
{
    /// <summary>
    /// A small window that says what is going on, with a progress bar when it has a maximum.
    /// </summary>
    public class ndWaitForm : Form
    {
        private readonly Label label = new Label();
        private readonly ProgressBar progress = new ProgressBar();

        public ndWaitForm() : this(0) { }

        public ndWaitForm(int max)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(320, 80);
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            progress.Dock = DockStyle.Bottom;
            Controls.Add(label);
            Controls.Add(progress);
            ProgressMaxValue = max;
        }

        public int ProgressMaxValue
        {
            get { return progress.Maximum; }
            // A negative maximum is stored as 0, and the bar shows only for a maximum above 0.
            set { progress.Maximum = Math.Max(value, 0); progress.Visible = value > 0; }
        }

        public int ProgressValue
        {
            get { return progress.Value; }
            // Clamped into the bar's range so the ProgressBar never gets an out-of-range Value:
            // with Maximum 10, setting 15 gives 10.
            set { progress.Value = Math.Max(progress.Minimum, Math.Min(value, progress.Maximum)); }
        }

        public void ShowAndSetText(string text)
        {
            label.Text = text;
            if (!Visible)
            {
                Show();
            }
            // Refresh paints at once, so the text appears even while the caller keeps the UI
            // thread busy.
            Refresh();
        }

        public void ShowAndSetText(string text, int value)
        {
            ProgressValue = value;
            ShowAndSetText(text);
        }

        public void ndClose()
        {
            Close();
        }
    }
}
