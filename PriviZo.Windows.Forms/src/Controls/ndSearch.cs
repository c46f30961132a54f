/*
 * Wraps a TextBox and a hidden button in one control. While the box is empty and unfocused it
 * shows grey tip text, and with Timer on a restartable WinForms timer debounces typing into
 * TextChangedByTimer. The showingTip flag is shared by the tip logic, the Text property and the
 * TextChanged handler, so writing the tip into the box is neither reported as text nor starts the
 * timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// A search box: shows SearchTipText while empty and, with Timer on, raises TextChangedByTimer
    /// once typing has settled for TimerInterval seconds. SearchMore shows a button that raises
    /// SearchTypeClick.
    /// </summary>
    public class ndSearch : UserControl
    {
        public delegate void TextChangedByTimerEventHandler(object sender, EventArgs e);
        public delegate void SearchTypeClickEventHandler(object sender, EventArgs e);

        public event TextChangedByTimerEventHandler TextChangedByTimer;
        public event SearchTypeClickEventHandler SearchTypeClick;

        private readonly TextBox box = new TextBox();
        private readonly Button more = new Button();
        private readonly Timer timer = new Timer();
        private string tipText = string.Empty;
        private bool showingTip;

        public ndSearch()
        {
            box.BorderStyle = BorderStyle.FixedSingle;
            box.Dock = DockStyle.Fill;
            more.Dock = DockStyle.Right;
            more.Width = 24;
            more.Text = "v";
            more.Visible = false;
            Controls.Add(box);
            // Added after the box, so it docks to the right first and the filled box takes what
            // remains.
            Controls.Add(more);
            TimerInterval = 1;
            timer.Tick += delegate
            {
                // Stopped first so that one quiet spell raises the event only once.
                timer.Stop();
                if (TextChangedByTimer != null)
                {
                    TextChangedByTimer(this, EventArgs.Empty);
                }
            };
            box.TextChanged += delegate
            {
                if (!showingTip && Timer)
                {
                    // Stop then Start restarts the countdown: with a 1-second interval, keys at 0
                    // s and 0.5 s fire the event once, at 1.5 s.
                    timer.Stop();
                    timer.Start();
                }
            };
            box.Enter += delegate { ShowTip(false); };
            box.Leave += delegate { ShowTip(true); };
            more.Click += delegate
            {
                if (SearchTypeClick != null)
                {
                    SearchTypeClick(this, EventArgs.Empty);
                }
            };
        }

        /// <summary>What was typed (never the tip).</summary>
        [Browsable(false)]
        public override string Text
        {
            get { return showingTip ? string.Empty : box.Text; }
            set { SearchText = value; }
        }

        public string SearchText
        {
            get { return Text; }
            // The tip is removed before the new text goes in, and it is shown again only if the
            // box is unfocused and the new text is empty.
            set { ShowTip(false); box.Text = value ?? string.Empty; ShowTip(!box.Focused); }
        }

        public string SearchTipText
        {
            get { return tipText; }
            set { ShowTip(false); tipText = value ?? string.Empty; ShowTip(!box.Focused); }
        }

        public bool SearchMore { get { return more.Visible; } set { more.Visible = value; } }

        /// <summary>TextChangedByTimer is raised after typing.</summary>
        public bool Timer { get; set; }

        /// <summary>Seconds of quiet after typing before TextChangedByTimer.</summary>
        public double TimerInterval
        {
            get { return timer.Interval / 1000.0; }
            // Converts seconds to milliseconds with a 1 ms floor: 0.25 gives 250, while 0 or a
            // negative value gives 1.
            set { timer.Interval = Math.Max(1, (int)(value * 1000)); }
        }

        private void ShowTip(bool show)
        {
            if (show && !showingTip && box.Text.Length == 0 && tipText.Length > 0)
            {
                // Set before the tip is written into the box so the TextChanged handler ignores
                // that change; when hiding, the flag is cleared only after the box is emptied, for
                // the same reason.
                showingTip = true;
                box.ForeColor = SystemColors.GrayText;
                box.Text = tipText;
            }
            else if (!show && showingTip)
            {
                box.Text = string.Empty;
                box.ForeColor = SystemColors.WindowText;
                showingTip = false;
            }
        }
    }
}
