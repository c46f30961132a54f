/*
 * Serves as the base window for the suite's functions: it paints a split background image, lets a
 * borderless form be dragged by its client area, and wires title buttons found by name. On load,
 * outside the designer, InitControls runs before SetInterface and before the Load event.
 * Subclasses override these and BeforeFormClose, which can cancel a close through its ref flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PriviZo.Windows.Controls;

namespace PriviZo.Windows.Forms
{
    /// <summary>
    /// The suite's window: a borderless form drawn from ndGuiBackground cut by ndSplit. When it
    /// loads it calls InitControls, then SetInterface; BeforeFormClose may cancel a close. The
    /// title buttons btn_close, btn_exit and btn_minimize work by their names.
    /// </summary>
    public class ndGuiBaseForm : Form, ndInterface
    {
        private Image guiBackground;
        private string split = "0,0,0,0";
        /// <summary>
        /// Where the left button was pressed, in client coordinates; OnMouseMove measures the drag
        /// against it.
        /// </summary>
        private Point dragStart;

        public ndGuiBaseForm()
        {
            DoubleBuffered = true;
        }

        public ResourceInterface ndResource { get; set; }

        public Image ndGuiBackground
        {
            get { return guiBackground; }
            set { guiBackground = value; Invalidate(); }
        }

        /// <summary>"left,top,right,bottom": the edges of the background that are not stretched.</summary>
        public string ndSplit
        {
            get { return split; }
            set { split = value; Invalidate(); }
        }

        /// <summary>Enables or disables every control of the window at once.</summary>
        public bool ControlsEnabled
        {
            // Reads only the first control's state; a form with no controls reports true.
            get { return Controls.Count == 0 || Controls[0].Enabled; }
            set
            {
                foreach (Control control in Controls)
                {
                    control.Enabled = value;
                }
            }
        }

        protected virtual void InitControls()
        {
            foreach (string name in new string[] { "btn_close", "btn_exit", "btn_minimize" })
            {
                // Searches nested containers too, and only the first match for each name is wired.
                Control[] found = Controls.Find(name, true);
                if (found.Length > 0)
                {
                    // Declared inside the loop so each click handler captures its own value.
                    bool minimize = name == "btn_minimize";
                    found[0].Click += delegate
                    {
                        if (minimize)
                        {
                            WindowState = FormWindowState.Minimized;
                        }
                        else if (!IsDisposed && Visible)
                        {
                            // Both close buttons close only a form that is still shown and not
                            // disposed.
                            Close();
                        }
                    };
                }
            }
        }

        protected virtual void SetInterface()
        {
        }

        protected virtual void BeforeFormClose(ref bool pblnCancelClose)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                InitControls();
                SetInterface();
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A property can't be passed by ref, so the flag goes through a local and is written
            // back before base raises FormClosing with it.
            bool cancel = e.Cancel;
            BeforeFormClose(ref cancel);
            e.Cancel = cancel;
            base.OnFormClosing(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            ndPainter.DrawSplit(e.Graphics, guiBackground, ClientRectangle, split);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            dragStart = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && FormBorderStyle == FormBorderStyle.None)
            {
                // Moves the window by how far the pointer has moved from the press point: pressed
                // at (10,10) and now at (15,12), the form moves 5 right and 2 down. Presses on
                // child controls don't reach here.
                Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
            }
            base.OnMouseMove(e);
        }

        public virtual void OnFormLoading(object Mobile, ResourceInterface iResource)
        {
            // Keeps only the resources; the Mobile argument is not stored here.
            ndResource = iResource;
        }

        public virtual void OnFormClosing(object sender, FormClosingEventArgs e)
        {
        }

        public virtual void iPhone_Connect(object sender, iPhoneStatus args)
        {
        }
    }
}
