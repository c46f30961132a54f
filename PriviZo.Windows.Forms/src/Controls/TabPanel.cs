/*
 * Each page added to Pages is reparented into the panel, sized to fill the area under a 26-pixel
 * tab strip, and hidden. Setting SelectedIndex makes only the chosen page's control visible,
 * repaints the strip and raises SelectedPageChanged. Tabs are drawn left to right with equal
 * widths capped by MaxPageWidth, and a click in the strip selects the tab under it. Each
 * TabPanelPage keeps a reference to its panel so that renaming it repaints the tabs.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriviZo.Windows.Controls
{
    /// <summary>
    /// A page of a TabPanel: its control and its tab's text.
    /// </summary>
    public class TabPanelPage
    {
        private string text;
        /// <summary>
        /// Set when the page is inserted; while it is null, changing Text repaints nothing.
        /// </summary>
        internal TabPanel Owner;

        public TabPanelPage(Control pageForm, string text)
        {
            PageForm = pageForm;
            this.text = text;
        }

        public Control PageForm { get; private set; }

        public string Text
        {
            get { return text; }
            set { text = value; if (Owner != null) Owner.Invalidate(); }
        }
    }

    /// <summary>
    /// Tabs over a body: each page's control is taken into the body and shown while its tab is selected.
    /// </summary>
    public class TabPanel : Control
    {
        private const int TabHeight = 26;
        private readonly PageCollection pages;
        /// <summary>
        /// -1 means that no page is selected.
        /// </summary>
        private int selectedIndex = -1;

        public event EventHandler SelectedPageChanged;

        public TabPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            pages = new PageCollection(this);
            MaxPageWidth = 120;
        }

        public Collection<TabPanelPage> Pages { get { return pages; } }
        public int MaxPageWidth { get; set; }
        public bool ShowCloseButton { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Out-of-range values and the current index are ignored, so reselecting a tab
                // raises no event. -1 is accepted and hides every page.
                if (value < -1 || value >= pages.Count || value == selectedIndex)
                {
                    return;
                }
                selectedIndex = value;
                for (int i = 0; i < pages.Count; i++)
                {
                    pages[i].PageForm.Visible = i == selectedIndex;
                }
                Invalidate();
                if (SelectedPageChanged != null)
                {
                    SelectedPageChanged(this, EventArgs.Empty);
                }
            }
        }

        public TabPanelPage SelectedPage
        {
            get { return selectedIndex >= 0 ? pages[selectedIndex] : null; }
            // A page that is not in this panel gives IndexOf -1, which clears the selection.
            set { SelectedIndex = value == null ? -1 : pages.IndexOf(value); }
        }

        private int TabWidth
        {
            // With a width of 300: 4 pages give min(120, 75) = 75, and 2 pages give min(120, 150)
            // = 120.
            get { return pages.Count == 0 ? 0 : Math.Min(MaxPageWidth, Width / pages.Count); }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The TabWidth > 0 check prevents division by zero. The count check is needed because
            // capped tabs may not fill the strip: with 2 tabs of 120, a click at x=250 gives 2 and
            // is ignored.
            if (e.Y < TabHeight && TabWidth > 0 && e.X / TabWidth < pages.Count)
            {
                SelectedIndex = e.X / TabWidth;
            }
            base.OnMouseClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                // One pixel less in width and height keeps each outline inside its own cell.
                Rectangle tab = new Rectangle(i * TabWidth, 0, TabWidth - 1, TabHeight - 1);
                e.Graphics.FillRectangle(i == selectedIndex ? Brushes.White : Brushes.Gainsboro, tab);
                e.Graphics.DrawRectangle(Pens.Gray, tab);
                TextRenderer.DrawText(e.Graphics, pages[i].Text, Font, tab, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            base.OnPaint(e);
        }

        private class PageCollection : Collection<TabPanelPage>
        {
            private readonly TabPanel owner;

            public PageCollection(TabPanel owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, TabPanelPage page)
            {
                // The base insert runs first, because the SelectedIndex setter below rejects 0
                // while the collection is still empty.
                base.InsertItem(index, page);
                page.Owner = owner;
                page.PageForm.Parent = owner;
                page.PageForm.SetBounds(0, TabHeight, owner.Width, Math.Max(0, owner.Height - TabHeight));
                page.PageForm.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
                page.PageForm.Visible = false;
                // When nothing is selected, the new page is selected through the property, which
                // shows it and raises the event. An insert at or before the selection shifts the
                // field directly, so the same page stays selected and no event is raised.
                if (owner.selectedIndex < 0)
                {
                    owner.SelectedIndex = 0;
                }
                else if (index <= owner.selectedIndex)
                {
                    owner.selectedIndex++;
                }
                owner.Invalidate();
            }
        }
    }
}
