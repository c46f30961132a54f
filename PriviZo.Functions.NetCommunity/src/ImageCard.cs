/*
 * Shows an image with a check box over it, next to three caption labels and three text boxes, and
 * lets a click on the card toggle that check box. InitControls, run from the constructor, sends
 * mouse enter, leave and click from the child controls up to the card's own events. The card's own
 * handlers then highlight the table background on hover and toggle the check box on click. Setting
 * Image keeps the original image and shows a copy made by GetMinPic, which fits and center-crops
 * it to the image panel's current size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PriviZo.Functions.NetCommunity
{
    public partial class ImageCard : UserControl
    {
        #region 构造函数

        public ImageCard()
        {
            InitializeComponent();

            // Must come after InitializeComponent, because InitControls subscribes to child
            // controls that InitializeComponent creates; called earlier, those fields would still
            // be null.
            InitControls();
        }

        /// <summary>
        /// The finalizer detaches every handler that InitControls attached.
        /// </summary>
        ~ImageCard()
        {
            Release();
        }

        #endregion

        #region Properties

        [System.ComponentModel.Category("ImageCard")]
        public bool Checked
        {
            get
            {
                return m_checkBox.Checked;
            }
            set
            {
                m_checkBox.Checked = value;
            }
        }

        [System.ComponentModel.Category("ImageCard")]
        public Image Image
        {
            get
            {
                return m_Image;
            }
            set
            {
                // The getter returns this original image, while the panel shows a new bitmap of
                // the panel's size. That bitmap is computed here only, so later resizing of the
                // panel does not rescale it.
                m_Image = value;
                if (m_Image != null)
                {
                    m_pnlImage.BackgroundImage = GetMinPic(m_Image, m_pnlImage.Size);
                }
                else
                {
                    m_pnlImage.BackgroundImage = null;
                }
            }
        }

        /// <summary>
        /// The Label* properties set the captions in the fixed 80-pixel column; the Text*
        /// properties read and write the editable text boxes in the stretching column beside them.
        /// </summary>
        [System.ComponentModel.Category("ImageCard")]
        public string LabelName
        {
            get
            {
                return m_lblName.Text;
            }
            set
            {
                m_lblName.Text = value;
            }
        }

        [System.ComponentModel.Category("ImageCard")]
        public string LabelLocation
        {
            get
            {
                return m_lblLocation.Text;
            }
            set
            {
                m_lblLocation.Text = value;
            }
        }

        [System.ComponentModel.Category("ImageCard")]
        public string LabelInfo
        {
            get
            {
                return m_lblInfo.Text;
            }
            set
            {
                m_lblInfo.Text = value;
            }
        }

        [System.ComponentModel.Category("ImageCard")]
        public string TextName
        {
            get
            {
                return m_txtName.Text;
            }
            set
            {
                m_txtName.Text = value;
            }
        }

        [System.ComponentModel.Category("ImageCard")]
        public string TextLocation
        {
            get
            {
                return m_txtLocation.Text;
            }
            set
            {
                m_txtLocation.Text = value;
            }
        }

        [System.ComponentModel.Category("ImageCard")]
        public string TextInfo
        {
            get
            {
                return m_txtInfo.Text;
            }
            set
            {
                m_txtInfo.Text = value;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// 初始化该控件中的事件
        /// </summary>
        private void InitControls()
        {
            // These three handlers do the visual work; every child below only re-raises its events
            // on the card so that these handlers run.
            this.MouseEnter += new System.EventHandler(this.ImageCard_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.ImageCard_MouseLeave);
            this.Click += new System.EventHandler(this.ImageCard_Click);

            // Every child, including the text boxes and the check box, relays MouseEnter and
            // MouseLeave, so the hover highlight holds over the whole card and not only its bare
            // margins.
            this.tlp_Container.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_checkBox.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_pnlImage.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_lblInfo.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_lblLocation.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_lblName.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_txtInfo.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_txtLocation.MouseEnter += new System.EventHandler(this.HandleMouseEnter);
            this.m_txtName.MouseEnter += new System.EventHandler(this.HandleMouseEnter);

            this.tlp_Container.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_checkBox.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_pnlImage.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_lblInfo.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_lblLocation.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_lblName.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_txtInfo.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_txtLocation.MouseLeave += new System.EventHandler(this.HandleMouseLeave);
            this.m_txtName.MouseLeave += new System.EventHandler(this.HandleMouseLeave);

            // Click is relayed only from the table, the image panel and the three labels. Clicking
            // into a text box to edit therefore does not toggle the check box, and a click on the
            // check box toggles it once by itself rather than twice.
            this.tlp_Container.Click += new System.EventHandler(this.HandleMouseClick);
            this.m_pnlImage.Click += new System.EventHandler(this.HandleMouseClick);
            this.m_lblInfo.Click += new System.EventHandler(this.HandleMouseClick);
            this.m_lblLocation.Click += new System.EventHandler(this.HandleMouseClick);
            this.m_lblName.Click += new System.EventHandler(this.HandleMouseClick);
        }

        /// <summary>
        /// 释放该控件中的事件
        /// </summary>
        private void Release()
        {
            // Removing with a new delegate instance works because delegates compare equal when
            // target and method match.
            this.MouseEnter -= new System.EventHandler(this.ImageCard_MouseEnter);
            this.MouseLeave -= new System.EventHandler(this.ImageCard_MouseLeave);
            this.Click -= new System.EventHandler(this.ImageCard_Click);

            this.tlp_Container.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_checkBox.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_pnlImage.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_lblInfo.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_lblLocation.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_lblName.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_txtInfo.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_txtLocation.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);
            this.m_txtName.MouseEnter -= new System.EventHandler(this.HandleMouseEnter);

            this.tlp_Container.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_checkBox.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_pnlImage.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_lblInfo.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_lblLocation.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_lblName.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_txtInfo.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_txtLocation.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);
            this.m_txtName.MouseLeave -= new System.EventHandler(this.HandleMouseLeave);

            this.tlp_Container.Click -= new System.EventHandler(this.HandleMouseClick);
            this.m_pnlImage.Click -= new System.EventHandler(this.HandleMouseClick);
            this.m_lblInfo.Click -= new System.EventHandler(this.HandleMouseClick);
            this.m_lblLocation.Click -= new System.EventHandler(this.HandleMouseClick);
            this.m_lblName.Click -= new System.EventHandler(this.HandleMouseClick);

        }

        /// <summary>
        /// 子控件鼠标进入事件
        /// </summary>
        protected void HandleMouseEnter(object sender, EventArgs e)
        {
            // OnMouseEnter raises the card's MouseEnter event with the card as sender, so
            // ImageCard_MouseEnter and outside subscribers treat a hovered child as the card being
            // hovered.
            this.OnMouseEnter(e);
        }

        /// <summary>
        /// 子控件鼠标离开事件
        /// </summary>
        protected void HandleMouseLeave(object sender, EventArgs e)
        {
            this.OnMouseLeave(e);
        }

        /// <summary>
        /// 子控件鼠标单击事件
        /// </summary>
        protected void HandleMouseClick(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        /// <summary>
        /// 设置当前控件属性
        /// </summary>
        private void ImageCard_MouseEnter(object sender, EventArgs e)
        {
            // Hover highlight; ImageCard_MouseLeave restores the same White that the designer set.
            this.tlp_Container.BackColor = Color.Wheat;
        }

        private void ImageCard_MouseLeave(object sender, EventArgs e)
        {
            this.tlp_Container.BackColor = Color.White;
        }

        private void ImageCard_Click(object sender, EventArgs e)
        {
            // Card and relayed child clicks flip the current state, so two clicks return it to
            // where it started.
            this.m_checkBox.Checked = !this.m_checkBox.Checked;
        }

        /// <summary>
        /// 将图片格式化一下
        /// </summary>
        public static Image GetMinPic(Image  objImage,Size MaxSize)
        {
            // Null in gives null out; the Image setter already sets a null background itself
            // without calling this.
            if (objImage == null)
                return null;
            int MaxWidth = MaxSize.Width;
            int MaxHeight = MaxSize.Height;
            int NewWidth = MaxWidth;
            int NewHeight = MaxHeight;
            //如果宽高比预览框大，则将图片大小化小
            if (objImage.Height > MaxSize.Height || objImage.Width > MaxSize.Width)
            {
                // The shorter side is scaled to match the box and the longer side keeps the aspect
                // ratio, so the result covers the box fully. Example: a 360x180 image in a 90x90
                // box gives 180 / 90 = 2, NewWidth = 360 / 2 = 180, NewHeight = 90.
                if (objImage.Height < objImage.Width)
                {
                    NewWidth = (int)(objImage.Width / ((float)objImage.Height / MaxSize.Height));
                    NewHeight = MaxSize.Height;
                }
                else
                {
                    NewWidth = MaxSize.Width;
                    NewHeight = (int)(objImage.Height / ((float)objImage.Width / MaxSize.Width));

                }
                // Only the local reference is replaced; the caller's image is left as it was.
                objImage = objImage.GetThumbnailImage(NewWidth, NewHeight, null, IntPtr.Zero);
            }
            // The output is always exactly MaxSize, whatever size the source has.
            Image newPhoto = new Bitmap(MaxSize.Width, MaxSize.Height);
            Graphics graphics = Graphics.FromImage(newPhoto);
            // 让 绘图图面 的 中间和 image对象的 中间 对其
            int newX = (MaxSize.Width - objImage.Width) / 2;
            int newY = (MaxSize.Height - objImage.Height) / 2;
            // A scaled image larger than the box gives a negative offset, so the offset is clamped
            // and the centering is done by the source rectangle instead.
            if (newX < 0)
                newX = 0;
            if (newY < 0)
                newY = 0;
            // The source rectangle starts at half the overflow: for the 180x90 thumbnail the
            // source x is (180 - 90) / 2 = 45, which keeps the middle 90 pixels. When no scaling
            // happened, NewWidth and NewHeight equal MaxSize, so the source starts at (0,0).
            // Because the source and destination are both MaxSize in pixels, the image is drawn at
            // its own size in both cases.
            graphics.DrawImage(objImage, new Rectangle(newX, newY, MaxSize.Width, MaxSize.Height), new Rectangle((NewWidth - MaxSize.Width) / 2, (NewHeight - MaxSize.Height) / 2, MaxSize.Width, MaxSize.Height), GraphicsUnit.Pixel);
            // Frees the drawing surface; the bitmap it drew into is returned to the caller, who
            // owns it.
            graphics.Dispose();            
            return  newPhoto;
        }

        #endregion
    }
}
