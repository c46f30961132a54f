/*
 * Lays out a fixed 48-pixel-high row of child controls in the constructor and passes each update
 * from the caller into them. The name, progress and info controls stretch with the row's width,
 * while the cancel button stays pinned to the right edge. State only stores the number given with
 * each update; this control does not interpret it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// One download in a list: icon, name, progress, state text and a cancel button whose click
    /// raises CancelButtonClick with the bar as sender.
    /// </summary>
    public class DownLoadProgressBar : UserControl
    {
        private readonly PictureBox icon = new PictureBox();
        private readonly Label name = new Label();
        private readonly Label info = new Label();
        private readonly ndProgressBar progress = new ndProgressBar();
        private readonly ndButton cancelButton = new ndButton();

        public event EventHandler CancelButtonClick;

        public DownLoadProgressBar()
        {
            Height = 48;
            icon.SetBounds(4, 8, 32, 32);
            name.SetBounds(40, 2, 300, 16);
            progress.SetBounds(40, 20, 300, 10);
            info.SetBounds(40, 31, 300, 15);
            cancelButton.SetBounds(346, 12, 24, 24);
            // Left, top and right anchoring makes these three widen with the row, while the cancel
            // button only follows the right edge.
            progress.Anchor = name.Anchor = info.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.AddRange(new Control[] { icon, name, progress, info, cancelButton });
            // The button's click is re-raised with this control as sender, so a listener handling
            // many rows can tell which download was cancelled.
            cancelButton.Click += delegate
            {
                if (CancelButtonClick != null)
                {
                    CancelButtonClick(this, EventArgs.Empty);
                }
            };
        }

        public Image Icon { get { return icon.Image; } set { icon.Image = value; } }
        public ImageLayout IconLayout
        {
            // Any size mode other than CenterImage reads back as Stretch, and any layout other
            // than Center is stored as StretchImage.
            get { return icon.SizeMode == PictureBoxSizeMode.CenterImage ? ImageLayout.Center : ImageLayout.Stretch; }
            set { icon.SizeMode = value == ImageLayout.Center ? PictureBoxSizeMode.CenterImage : PictureBoxSizeMode.StretchImage; }
        }
        public ndButton CancelButton { get { return cancelButton; } }
        /// <summary>
        /// Maximum is cast to int on read, although the other UpdateProgress overload stores a long
        /// total.
        /// </summary>
        public int Maximum { get { return (int)progress.Maximum; } set { progress.Maximum = value; } }
        public int State { get; private set; }

        public void UpdateProgress(int state, int value, int maximum)
        {
            State = state;
            progress.Maximum = maximum;
            progress.Value = value;
        }

        /// <summary>
        /// Unlike the overload above, this one also sets the name and the info text, and it takes
        /// long counts.
        /// </summary>
        public void UpdateProgress(int state, string fileName, long total, long completed, string text)
        {
            State = state;
            name.Text = fileName;
            progress.Maximum = total;
            progress.Value = completed;
            info.Text = text;
        }
    }
}
