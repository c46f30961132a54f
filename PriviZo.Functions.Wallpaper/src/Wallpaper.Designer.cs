using PriviZo.Functions.Wallpaper.Properties;

namespace PriviZo.Functions.Wallpaper
{
    partial class Wallpaper
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wallpaper));
            this.pnlToolbar = new PriviZo.Windows.Controls.ndPanel();
            this.btnGetRandom = new PriviZo.Windows.Controls.ndButton();
            this.btnAdd = new PriviZo.Windows.Controls.ndButton();
            this.btnSetWallpaper = new PriviZo.Windows.Controls.ndButton();
            this.btnEdit = new PriviZo.Windows.Controls.ndButton();
            this.pnlWallpaper = new PriviZo.Windows.Controls.ndPanel();
            this.PictureBoxTop = new System.Windows.Forms.PictureBox();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.btnDownload = new PriviZo.Windows.Controls.ndButton();
            this.tabPanel1 = new PriviZo.Windows.Controls.TabPanel();
            this.PnlRandomPaper = new PriviZo.Windows.Controls.ndPanel();
            this.lblRandomTip = new PriviZo.Windows.Controls.ndLabel();
            this.lvwRandomPaper = new System.Windows.Forms.ListView();
            this.PnlRandomPaperToolbar = new PriviZo.Windows.Controls.ndPanel();
            this.btnClearRandom = new PriviZo.Windows.Controls.ndButton();
            this.btnRandomUpPhone = new PriviZo.Windows.Controls.ndButton();
            this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.btn_exit = new PriviZo.Windows.Controls.ndButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbl_Title = new System.Windows.Forms.Label();
            this.pnlBrowser = new PriviZo.Windows.Controls.ndPanel();
            this.pnliPhonePaper = new PriviZo.Windows.Controls.ndPanel();
            this.lvwWallpaper = new System.Windows.Forms.ListView();
            this.ndPanel1 = new PriviZo.Windows.Controls.ndPanel();
            this.btnPaste = new PriviZo.Windows.Controls.ndButton();
            this.btnReSelect = new PriviZo.Windows.Controls.ndButton();
            this.btnSelectNone = new PriviZo.Windows.Controls.ndButton();
            this.btnSelectAll = new PriviZo.Windows.Controls.ndButton();
            this.btnDelete = new PriviZo.Windows.Controls.ndButton();
            this.pnlProgress = new PriviZo.Windows.Controls.ndPanel();
            this.prgSingle = new PriviZo.Windows.Controls.ndProgressBar();
            this.lbl_info = new System.Windows.Forms.Label();
            this.imageListWallpaper = new System.Windows.Forms.ImageList(this.components);
            this.pnlToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnGetRandom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSetWallpaper)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEdit)).BeginInit();
            this.pnlWallpaper.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDownload)).BeginInit();
            this.PnlRandomPaper.SuspendLayout();
            this.PnlRandomPaperToolbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnClearRandom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandomUpPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlBrowser.SuspendLayout();
            this.pnliPhonePaper.SuspendLayout();
            this.ndPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnPaste)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnReSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectNone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDelete)).BeginInit();
            this.pnlProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlToolbar
            // 
            this.pnlToolbar.Controls.Add(this.btnGetRandom);
            this.pnlToolbar.Controls.Add(this.btnAdd);
            this.pnlToolbar.Controls.Add(this.btnSetWallpaper);
            this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlToolbar.Location = new System.Drawing.Point(1, 503);
            this.pnlToolbar.Margin = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.pnlToolbar.Name = "pnlToolbar";
            this.pnlToolbar.ndBackgroundImage = Resources.BottomPanel_Background;
            this.pnlToolbar.ndSplit = "1,5,1,1";
            this.pnlToolbar.Size = new System.Drawing.Size(320, 66);
            this.pnlToolbar.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.pnlToolbar.TabIndex = 86;
            // 
            // btnGetRandom
            // 
            this.btnGetRandom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnGetRandom.BackColor = System.Drawing.Color.Transparent;
            this.btnGetRandom.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnGetRandom.Location = new System.Drawing.Point(215, 22);
            this.btnGetRandom.Name = "btnGetRandom";
            this.btnGetRandom.ndAutoSize = false;
            this.btnGetRandom.ndIconHoldPlace = true;
            this.btnGetRandom.ndIconImage = null;
            this.btnGetRandom.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnGetRandom.ndIconMore = false;
            this.btnGetRandom.ndImageMouseDown = Resources.button2_d;
            this.btnGetRandom.ndImageMouseHover = Resources.button2_h;
            this.btnGetRandom.ndImageMouseLeave = Resources.button2;
            this.btnGetRandom.ndShowToolTipOnButton = false;
            this.btnGetRandom.ndSplit = "3,3,3,3";
            this.btnGetRandom.ndText = "#手气不错";
            this.btnGetRandom.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnGetRandom.ndTextColor = System.Drawing.Color.Black;
            this.btnGetRandom.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnGetRandom.ndToolTip = "";
            this.btnGetRandom.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnGetRandom.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnGetRandom.Size = new System.Drawing.Size(96, 22);
            this.btnGetRandom.TabIndex = 96;
            this.btnGetRandom.TabStop = false;
            this.btnGetRandom.Click += new System.EventHandler(this.btnGetRandom_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnAdd.Location = new System.Drawing.Point(113, 22);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.ndAutoSize = false;
            this.btnAdd.ndIconHoldPlace = true;
            this.btnAdd.ndIconImage = null;
            this.btnAdd.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAdd.ndIconMore = false;
            this.btnAdd.ndImageMouseDown = Resources.button2_d;
            this.btnAdd.ndImageMouseHover = Resources.button2_h;
            this.btnAdd.ndImageMouseLeave = Resources.button2;
            this.btnAdd.ndShowToolTipOnButton = false;
            this.btnAdd.ndSplit = "3,3,3,3";
            this.btnAdd.ndText = "#添加壁纸";
            this.btnAdd.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnAdd.ndTextColor = System.Drawing.Color.Black;
            this.btnAdd.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnAdd.ndToolTip = "";
            this.btnAdd.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnAdd.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnAdd.Size = new System.Drawing.Size(96, 22);
            this.btnAdd.TabIndex = 95;
            this.btnAdd.TabStop = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnSetWallpaper
            // 
            this.btnSetWallpaper.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSetWallpaper.BackColor = System.Drawing.Color.Transparent;
            this.btnSetWallpaper.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSetWallpaper.Location = new System.Drawing.Point(10, 22);
            this.btnSetWallpaper.Name = "btnSetWallpaper";
            this.btnSetWallpaper.ndAutoSize = false;
            this.btnSetWallpaper.ndIconHoldPlace = true;
            this.btnSetWallpaper.ndIconImage = null;
            this.btnSetWallpaper.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSetWallpaper.ndIconMore = false;
            this.btnSetWallpaper.ndImageMouseDown = Resources.button2_d;
            this.btnSetWallpaper.ndImageMouseHover = Resources.button2_h;
            this.btnSetWallpaper.ndImageMouseLeave = Resources.button2;
            this.btnSetWallpaper.ndShowToolTipOnButton = false;
            this.btnSetWallpaper.ndSplit = "5,5,5,5";
            this.btnSetWallpaper.ndText = "#设为壁纸";
            this.btnSetWallpaper.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnSetWallpaper.ndTextColor = System.Drawing.Color.Black;
            this.btnSetWallpaper.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSetWallpaper.ndToolTip = "";
            this.btnSetWallpaper.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnSetWallpaper.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnSetWallpaper.Size = new System.Drawing.Size(97, 22);
            this.btnSetWallpaper.TabIndex = 86;
            this.btnSetWallpaper.TabStop = false;
            this.btnSetWallpaper.Click += new System.EventHandler(this.btnSetWallpaper_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.BackColor = System.Drawing.Color.Transparent;
            this.btnEdit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnEdit.Location = new System.Drawing.Point(3, 23);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.ndAutoSize = true;
            this.btnEdit.ndIconHoldPlace = true;
            this.btnEdit.ndIconImage = null;
            this.btnEdit.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEdit.ndIconMore = false;
            this.btnEdit.ndImageMouseDown = Resources.button2_d;
            this.btnEdit.ndImageMouseHover = Resources.button2_h;
            this.btnEdit.ndImageMouseLeave = Resources.button2;
            this.btnEdit.ndShowToolTipOnButton = false;
            this.btnEdit.ndSplit = "3,3,3,3";
            this.btnEdit.ndText = "#编辑";
            this.btnEdit.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnEdit.ndTextColor = System.Drawing.Color.Black;
            this.btnEdit.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnEdit.ndToolTip = "";
            this.btnEdit.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnEdit.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnEdit.Size = new System.Drawing.Size(76, 22);
            this.btnEdit.TabIndex = 93;
            this.btnEdit.TabStop = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // pnlWallpaper
            // 
            this.pnlWallpaper.BackColor = System.Drawing.Color.Black;
            this.pnlWallpaper.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlWallpaper.Controls.Add(this.PictureBoxTop);
            this.pnlWallpaper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWallpaper.Location = new System.Drawing.Point(1, 23);
            this.pnlWallpaper.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.pnlWallpaper.Name = "pnlWallpaper";
            this.pnlWallpaper.ndBackgroundImage = null;
            this.pnlWallpaper.ndSplit = "0,0,0,0";
            this.pnlWallpaper.Size = new System.Drawing.Size(320, 480);
            this.pnlWallpaper.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Center;
            this.pnlWallpaper.TabIndex = 6;
            // 
            // PictureBoxTop
            // 
            this.PictureBoxTop.BackColor = System.Drawing.Color.Transparent;
            this.PictureBoxTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PictureBoxTop.Image = Resources.Lock;
            this.PictureBoxTop.Location = new System.Drawing.Point(0, 0);
            this.PictureBoxTop.Margin = new System.Windows.Forms.Padding(0);
            this.PictureBoxTop.Name = "PictureBoxTop";
            this.PictureBoxTop.Size = new System.Drawing.Size(320, 480);
            this.PictureBoxTop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBoxTop.TabIndex = 85;
            this.PictureBoxTop.TabStop = false;
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(486, 422);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(this.webBrowser_ProgressChanged);
            this.webBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser_Navigating);
            // 
            // btnDownload
            // 
            this.btnDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDownload.BackColor = System.Drawing.Color.Transparent;
            this.btnDownload.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDownload.Location = new System.Drawing.Point(763, 638);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.ndAutoSize = false;
            this.btnDownload.ndIconHoldPlace = true;
            this.btnDownload.ndIconImage = null;
            this.btnDownload.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnDownload.ndIconMore = false;
            this.btnDownload.ndImageMouseDown = Resources.btn_d;
            this.btnDownload.ndImageMouseHover = Resources.btn_h;
            this.btnDownload.ndImageMouseLeave = Resources.btn;
            this.btnDownload.ndShowToolTipOnButton = false;
            this.btnDownload.ndSplit = "3,3,3,3";
            this.btnDownload.ndText = "#导出";
            this.btnDownload.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnDownload.ndTextColor = System.Drawing.Color.White;
            this.btnDownload.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDownload.ndToolTip = "";
            this.btnDownload.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnDownload.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnDownload.Size = new System.Drawing.Size(73, 26);
            this.btnDownload.TabIndex = 91;
            this.btnDownload.TabStop = false;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // tabPanel1
            // 
            this.tabPanel1.BackColor = System.Drawing.Color.White;
            this.tabPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanel1.Location = new System.Drawing.Point(321, 1);
            this.tabPanel1.Margin = new System.Windows.Forms.Padding(0, 1, 1, 1);
            this.tabPanel1.MaxPageWidth = 420;
            this.tabPanel1.Name = "tabPanel1";
            this.tableLayoutPanel1.SetRowSpan(this.tabPanel1, 3);
            this.tabPanel1.SelectedIndex = -1;
            this.tabPanel1.SelectedPage = null;
            this.tabPanel1.ShowCloseButton = true;
            this.tabPanel1.Size = new System.Drawing.Size(582, 568);
            this.tabPanel1.TabIndex = 8;
            this.tabPanel1.SelectedPageChanged += new System.EventHandler(this.tabPanel1_SelectedPageChanged);
            // 
            // PnlRandomPaper
            // 
            this.PnlRandomPaper.BackColor = System.Drawing.SystemColors.Control;
            this.PnlRandomPaper.Controls.Add(this.lblRandomTip);
            this.PnlRandomPaper.Controls.Add(this.lvwRandomPaper);
            this.PnlRandomPaper.Controls.Add(this.PnlRandomPaperToolbar);
            this.PnlRandomPaper.Location = new System.Drawing.Point(25, 12);
            this.PnlRandomPaper.Margin = new System.Windows.Forms.Padding(0);
            this.PnlRandomPaper.Name = "PnlRandomPaper";
            this.PnlRandomPaper.ndBackgroundImage = null;
            this.PnlRandomPaper.ndSplit = "0,0,0,0";
            this.PnlRandomPaper.Size = new System.Drawing.Size(384, 286);
            this.PnlRandomPaper.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.PnlRandomPaper.TabIndex = 92;
            // 
            // lblRandomTip
            // 
            this.lblRandomTip.BackColor = System.Drawing.SystemColors.Info;
            this.lblRandomTip.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblRandomTip.Location = new System.Drawing.Point(0, 203);
            this.lblRandomTip.Name = "lblRandomTip";
            this.lblRandomTip.ndAutoSize = false;
            this.lblRandomTip.ndHideImage = false;
            this.lblRandomTip.ndIconImage = null;
            this.lblRandomTip.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRandomTip.ndShadow = false;
            this.lblRandomTip.Size = new System.Drawing.Size(384, 17);
            this.lblRandomTip.TabIndex = 93;
            this.lblRandomTip.Text = "#临时显示手气不错获得的壁纸，关闭后将自动清除";
            this.lblRandomTip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lvwRandomPaper
            // 
            this.lvwRandomPaper.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwRandomPaper.BackColor = System.Drawing.Color.White;
            this.lvwRandomPaper.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvwRandomPaper.Location = new System.Drawing.Point(0, 0);
            this.lvwRandomPaper.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lvwRandomPaper.Name = "lvwRandomPaper";
            this.lvwRandomPaper.Size = new System.Drawing.Size(384, 202);
            this.lvwRandomPaper.TabIndex = 88;
            this.lvwRandomPaper.UseCompatibleStateImageBehavior = false;
            this.lvwRandomPaper.SelectedIndexChanged += new System.EventHandler(this.lvwRandomPaper_SelectedIndexChanged);
            this.lvwRandomPaper.DoubleClick += new System.EventHandler(this.lvwWallpaper_DoubleClick);
            // 
            // PnlRandomPaperToolbar
            // 
            this.PnlRandomPaperToolbar.Controls.Add(this.btnClearRandom);
            this.PnlRandomPaperToolbar.Controls.Add(this.btnRandomUpPhone);
            this.PnlRandomPaperToolbar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PnlRandomPaperToolbar.Location = new System.Drawing.Point(0, 220);
            this.PnlRandomPaperToolbar.Name = "PnlRandomPaperToolbar";
            this.PnlRandomPaperToolbar.ndBackgroundImage = Resources.BottomPanel_Background;
            this.PnlRandomPaperToolbar.ndSplit = "1,5,1,1";
            this.PnlRandomPaperToolbar.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.PnlRandomPaperToolbar.Size = new System.Drawing.Size(384, 66);
            this.PnlRandomPaperToolbar.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.PnlRandomPaperToolbar.TabIndex = 87;
            // 
            // btnClearRandom
            // 
            this.btnClearRandom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClearRandom.BackColor = System.Drawing.Color.Transparent;
            this.btnClearRandom.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClearRandom.Location = new System.Drawing.Point(112, 22);
            this.btnClearRandom.Name = "btnClearRandom";
            this.btnClearRandom.ndAutoSize = false;
            this.btnClearRandom.ndIconHoldPlace = true;
            this.btnClearRandom.ndIconImage = null;
            this.btnClearRandom.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClearRandom.ndIconMore = false;
            this.btnClearRandom.ndImageMouseDown = Resources.button2_d;
            this.btnClearRandom.ndImageMouseHover = Resources.button2_h;
            this.btnClearRandom.ndImageMouseLeave = Resources.button2;
            this.btnClearRandom.ndShowToolTipOnButton = false;
            this.btnClearRandom.ndSplit = "19,15,19,15";
            this.btnClearRandom.ndText = "#清空历史记录";
            this.btnClearRandom.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnClearRandom.ndTextColor = System.Drawing.Color.Black;
            this.btnClearRandom.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClearRandom.ndToolTip = "";
            this.btnClearRandom.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnClearRandom.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnClearRandom.Size = new System.Drawing.Size(102, 22);
            this.btnClearRandom.TabIndex = 93;
            this.btnClearRandom.TabStop = false;
            this.btnClearRandom.Click += new System.EventHandler(this.btnClearRandom_Click);
            // 
            // btnRandomUpPhone
            // 
            this.btnRandomUpPhone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRandomUpPhone.BackColor = System.Drawing.Color.Transparent;
            this.btnRandomUpPhone.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnRandomUpPhone.Location = new System.Drawing.Point(3, 22);
            this.btnRandomUpPhone.Name = "btnRandomUpPhone";
            this.btnRandomUpPhone.ndAutoSize = false;
            this.btnRandomUpPhone.ndIconHoldPlace = true;
            this.btnRandomUpPhone.ndIconImage = ((System.Drawing.Image)(resources.GetObject("btnRandomUpPhone.ndIconImage")));
            this.btnRandomUpPhone.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRandomUpPhone.ndIconMore = false;
            this.btnRandomUpPhone.ndImageMouseDown = Resources.button2_d;
            this.btnRandomUpPhone.ndImageMouseHover = Resources.button2_h;
            this.btnRandomUpPhone.ndImageMouseLeave = Resources.button2;
            this.btnRandomUpPhone.ndShowToolTipOnButton = false;
            this.btnRandomUpPhone.ndSplit = "19,15,19,15";
            this.btnRandomUpPhone.ndText = "#下载到手机";
            this.btnRandomUpPhone.ndTextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRandomUpPhone.ndTextColor = System.Drawing.Color.Black;
            this.btnRandomUpPhone.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnRandomUpPhone.ndToolTip = "";
            this.btnRandomUpPhone.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnRandomUpPhone.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnRandomUpPhone.Size = new System.Drawing.Size(103, 22);
            this.btnRandomUpPhone.TabIndex = 92;
            this.btnRandomUpPhone.TabStop = false;
            this.btnRandomUpPhone.Click += new System.EventHandler(this.btnRandomUpPhone_Click);
            // 
            // btn_minimize
            // 
            this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
            this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.Location = new System.Drawing.Point(878, 8);
            this.btn_minimize.Name = "btn_minimize";
            this.btn_minimize.ndAutoSize = false;
            this.btn_minimize.ndIconHoldPlace = true;
            this.btn_minimize.ndIconImage = null;
            this.btn_minimize.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_minimize.ndIconMore = false;
            this.btn_minimize.ndImageMouseDown = Resources.minimize_d;
            this.btn_minimize.ndImageMouseHover = Resources.minimize_h;
            this.btn_minimize.ndImageMouseLeave = Resources.minimize;
            this.btn_minimize.ndShowToolTipOnButton = false;
            this.btn_minimize.ndSplit = "3,3,3,3";
            this.btn_minimize.ndText = "";
            this.btn_minimize.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_minimize.ndTextColor = System.Drawing.Color.White;
            this.btn_minimize.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.ndToolTip = "";
            this.btn_minimize.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_minimize.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_minimize.Size = new System.Drawing.Size(21, 21);
            this.btn_minimize.TabIndex = 3;
            this.btn_minimize.TabStop = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(902, 8);
            this.btn_close.Name = "btn_close";
            this.btn_close.ndAutoSize = false;
            this.btn_close.ndIconHoldPlace = true;
            this.btn_close.ndIconImage = null;
            this.btn_close.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndIconMore = false;
            this.btn_close.ndImageMouseDown = Resources.close_d;
            this.btn_close.ndImageMouseHover = Resources.close_h;
            this.btn_close.ndImageMouseLeave = Resources.close;
            this.btn_close.ndShowToolTipOnButton = false;
            this.btn_close.ndSplit = "3,3,3,3";
            this.btn_close.ndText = "";
            this.btn_close.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndTextColor = System.Drawing.Color.White;
            this.btn_close.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.ndToolTip = "";
            this.btn_close.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_close.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_close.Size = new System.Drawing.Size(21, 21);
            this.btn_close.TabIndex = 2;
            this.btn_close.TabStop = false;
            // 
            // btn_exit
            // 
            this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_exit.BackColor = System.Drawing.Color.Transparent;
            this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.Location = new System.Drawing.Point(842, 639);
            this.btn_exit.Name = "btn_exit";
            this.btn_exit.ndAutoSize = false;
            this.btn_exit.ndIconHoldPlace = true;
            this.btn_exit.ndIconImage = null;
            this.btn_exit.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_exit.ndIconMore = false;
            this.btn_exit.ndImageMouseDown = Resources.btn_d;
            this.btn_exit.ndImageMouseHover = Resources.btn_h;
            this.btn_exit.ndImageMouseLeave = Resources.btn;
            this.btn_exit.ndShowToolTipOnButton = false;
            this.btn_exit.ndSplit = "3,3,3,3";
            this.btn_exit.ndText = "#关闭";
            this.btn_exit.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_exit.ndTextColor = System.Drawing.Color.White;
            this.btn_exit.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.ndToolTip = "";
            this.btn_exit.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_exit.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_exit.Size = new System.Drawing.Size(73, 26);
            this.btn_exit.TabIndex = 0;
            this.btn_exit.TabStop = false;
            this.btn_exit.Click += new System.EventHandler(this.btn_exit_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(165, 165, 165);
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 321F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tabPanel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlWallpaper, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlToolbar, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(14, 55);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 480F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(904, 570);
            this.tableLayoutPanel1.TabIndex = 94;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(63, 82, 111);
            this.panel1.Controls.Add(this.lbl_Title);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(320, 22);
            this.panel1.TabIndex = 87;
            // 
            // lbl_Title
            // 
            this.lbl_Title.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Title.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_Title.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Title.ForeColor = System.Drawing.Color.White;
            this.lbl_Title.Location = new System.Drawing.Point(0, 0);
            this.lbl_Title.Name = "lbl_Title";
            this.lbl_Title.Size = new System.Drawing.Size(320, 22);
            this.lbl_Title.TabIndex = 0;
            this.lbl_Title.Text = "#效果预览";
            this.lbl_Title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlBrowser
            // 
            this.pnlBrowser.Controls.Add(this.pnliPhonePaper);
            this.pnlBrowser.Controls.Add(this.pnlProgress);
            this.pnlBrowser.Controls.Add(this.webBrowser);
            this.pnlBrowser.Location = new System.Drawing.Point(375, 12);
            this.pnlBrowser.Name = "pnlBrowser";
            this.pnlBrowser.ndBackgroundImage = null;
            this.pnlBrowser.ndSplit = "0,0,0,0";
            this.pnlBrowser.Size = new System.Drawing.Size(486, 422);
            this.pnlBrowser.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.pnlBrowser.TabIndex = 96;
            // 
            // pnliPhonePaper
            // 
            this.pnliPhonePaper.BackColor = System.Drawing.Color.White;
            this.pnliPhonePaper.Controls.Add(this.lvwWallpaper);
            this.pnliPhonePaper.Controls.Add(this.ndPanel1);
            this.pnliPhonePaper.Location = new System.Drawing.Point(37, 156);
            this.pnliPhonePaper.Margin = new System.Windows.Forms.Padding(0);
            this.pnliPhonePaper.Name = "pnliPhonePaper";
            this.pnliPhonePaper.ndBackgroundImage = null;
            this.pnliPhonePaper.ndSplit = "0,0,0,0";
            this.pnliPhonePaper.Size = new System.Drawing.Size(479, 434);
            this.pnliPhonePaper.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.pnliPhonePaper.TabIndex = 92;
            // 
            // lvwWallpaper
            // 
            this.lvwWallpaper.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lvwWallpaper.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvwWallpaper.Location = new System.Drawing.Point(78, 235);
            this.lvwWallpaper.Margin = new System.Windows.Forms.Padding(0);
            this.lvwWallpaper.Name = "lvwWallpaper";
            this.lvwWallpaper.Size = new System.Drawing.Size(253, 97);
            this.lvwWallpaper.TabIndex = 88;
            this.lvwWallpaper.UseCompatibleStateImageBehavior = false;
            this.lvwWallpaper.SelectedIndexChanged += new System.EventHandler(this.lvwWallpaper_SelectedIndexChanged);
            this.lvwWallpaper.DoubleClick += new System.EventHandler(this.lvwWallpaper_DoubleClick);
            // 
            // ndPanel1
            // 
            this.ndPanel1.Controls.Add(this.btnEdit);
            this.ndPanel1.Controls.Add(this.btnPaste);
            this.ndPanel1.Controls.Add(this.btnReSelect);
            this.ndPanel1.Controls.Add(this.btnSelectNone);
            this.ndPanel1.Controls.Add(this.btnSelectAll);
            this.ndPanel1.Controls.Add(this.btnDelete);
            this.ndPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ndPanel1.Location = new System.Drawing.Point(0, 368);
            this.ndPanel1.Name = "ndPanel1";
            this.ndPanel1.ndBackgroundImage = Resources.BottomPanel_Background;
            this.ndPanel1.ndSplit = "1,5,1,1";
            this.ndPanel1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.ndPanel1.Size = new System.Drawing.Size(479, 66);
            this.ndPanel1.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.ndPanel1.TabIndex = 87;
            // 
            // btnPaste
            // 
            this.btnPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPaste.BackColor = System.Drawing.Color.Transparent;
            this.btnPaste.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnPaste.Location = new System.Drawing.Point(323, 21);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.ndAutoSize = false;
            this.btnPaste.ndIconHoldPlace = true;
            this.btnPaste.ndIconImage = Resources.paste;
            this.btnPaste.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPaste.ndIconMore = false;
            this.btnPaste.ndImageMouseDown = Resources.Item_Selected;
            this.btnPaste.ndImageMouseHover = Resources.Item_Selected;
            this.btnPaste.ndImageMouseLeave = null;
            this.btnPaste.ndShowToolTipOnButton = false;
            this.btnPaste.ndSplit = "19,15,19,15";
            this.btnPaste.ndText = "#从剪切板粘贴为壁纸";
            this.btnPaste.ndTextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPaste.ndTextColor = System.Drawing.Color.Black;
            this.btnPaste.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnPaste.ndToolTip = "";
            this.btnPaste.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnPaste.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnPaste.Size = new System.Drawing.Size(146, 26);
            this.btnPaste.TabIndex = 92;
            this.btnPaste.TabStop = false;
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // btnReSelect
            // 
            this.btnReSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReSelect.BackColor = System.Drawing.Color.Transparent;
            this.btnReSelect.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnReSelect.Location = new System.Drawing.Point(256, 21);
            this.btnReSelect.Name = "btnReSelect";
            this.btnReSelect.ndAutoSize = false;
            this.btnReSelect.ndIconHoldPlace = true;
            this.btnReSelect.ndIconImage = Resources.SelectInv;
            this.btnReSelect.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReSelect.ndIconMore = false;
            this.btnReSelect.ndImageMouseDown = Resources.Item_Selected;
            this.btnReSelect.ndImageMouseHover = Resources.Item_Selected;
            this.btnReSelect.ndImageMouseLeave = null;
            this.btnReSelect.ndShowToolTipOnButton = false;
            this.btnReSelect.ndSplit = "19,15,19,15";
            this.btnReSelect.ndText = "#反选";
            this.btnReSelect.ndTextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReSelect.ndTextColor = System.Drawing.Color.Black;
            this.btnReSelect.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnReSelect.ndToolTip = "";
            this.btnReSelect.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnReSelect.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnReSelect.Size = new System.Drawing.Size(68, 26);
            this.btnReSelect.TabIndex = 91;
            this.btnReSelect.TabStop = false;
            this.btnReSelect.Click += new System.EventHandler(this.btnReSelect_Click);
            // 
            // btnSelectNone
            // 
            this.btnSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectNone.BackColor = System.Drawing.Color.Transparent;
            this.btnSelectNone.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectNone.Location = new System.Drawing.Point(189, 22);
            this.btnSelectNone.Name = "btnSelectNone";
            this.btnSelectNone.ndAutoSize = false;
            this.btnSelectNone.ndIconHoldPlace = true;
            this.btnSelectNone.ndIconImage = Resources.SelectNone;
            this.btnSelectNone.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSelectNone.ndIconMore = false;
            this.btnSelectNone.ndImageMouseDown = Resources.Item_Selected;
            this.btnSelectNone.ndImageMouseHover = Resources.Item_Selected;
            this.btnSelectNone.ndImageMouseLeave = null;
            this.btnSelectNone.ndShowToolTipOnButton = false;
            this.btnSelectNone.ndSplit = "19,15,19,15";
            this.btnSelectNone.ndText = "#不选";
            this.btnSelectNone.ndTextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSelectNone.ndTextColor = System.Drawing.Color.Black;
            this.btnSelectNone.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectNone.ndToolTip = "";
            this.btnSelectNone.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnSelectNone.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnSelectNone.Size = new System.Drawing.Size(68, 26);
            this.btnSelectNone.TabIndex = 90;
            this.btnSelectNone.TabStop = false;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAll.BackColor = System.Drawing.Color.Transparent;
            this.btnSelectAll.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectAll.Location = new System.Drawing.Point(122, 21);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.ndAutoSize = false;
            this.btnSelectAll.ndIconHoldPlace = true;
            this.btnSelectAll.ndIconImage = ((System.Drawing.Image)(resources.GetObject("btnSelectAll.ndIconImage")));
            this.btnSelectAll.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSelectAll.ndIconMore = false;
            this.btnSelectAll.ndImageMouseDown = Resources.Item_Selected;
            this.btnSelectAll.ndImageMouseHover = Resources.Item_Selected;
            this.btnSelectAll.ndImageMouseLeave = null;
            this.btnSelectAll.ndShowToolTipOnButton = false;
            this.btnSelectAll.ndSplit = "19,15,19,15";
            this.btnSelectAll.ndText = "#全选";
            this.btnSelectAll.ndTextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSelectAll.ndTextColor = System.Drawing.Color.Black;
            this.btnSelectAll.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectAll.ndToolTip = "";
            this.btnSelectAll.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnSelectAll.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnSelectAll.Size = new System.Drawing.Size(68, 26);
            this.btnSelectAll.TabIndex = 89;
            this.btnSelectAll.TabStop = false;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDelete.Location = new System.Drawing.Point(85, 23);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ndAutoSize = true;
            this.btnDelete.ndIconHoldPlace = true;
            this.btnDelete.ndIconImage = null;
            this.btnDelete.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.ndIconMore = false;
            this.btnDelete.ndImageMouseDown = Resources.button2_d;
            this.btnDelete.ndImageMouseHover = Resources.button2_h;
            this.btnDelete.ndImageMouseLeave = Resources.button2;
            this.btnDelete.ndShowToolTipOnButton = false;
            this.btnDelete.ndSplit = "3,3,3,3";
            this.btnDelete.ndText = "#册除";
            this.btnDelete.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnDelete.ndTextColor = System.Drawing.Color.Black;
            this.btnDelete.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDelete.ndToolTip = "";
            this.btnDelete.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btnDelete.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnDelete.Size = new System.Drawing.Size(76, 22);
            this.btnDelete.TabIndex = 94;
            this.btnDelete.TabStop = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // pnlProgress
            // 
            this.pnlProgress.BackColor = System.Drawing.Color.White;
            this.pnlProgress.Controls.Add(this.prgSingle);
            this.pnlProgress.Controls.Add(this.lbl_info);
            this.pnlProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlProgress.Location = new System.Drawing.Point(0, 399);
            this.pnlProgress.Margin = new System.Windows.Forms.Padding(0);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.ndBackgroundImage = null;
            this.pnlProgress.ndSplit = "0,0,0,0";
            this.pnlProgress.Size = new System.Drawing.Size(486, 23);
            this.pnlProgress.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.pnlProgress.TabIndex = 2;
            // 
            // prgSingle
            // 
            this.prgSingle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.prgSingle.BackColor = System.Drawing.Color.Transparent;
            this.prgSingle.Location = new System.Drawing.Point(344, 4);
            this.prgSingle.Maximum = ((long)(100));
            this.prgSingle.Minimum = ((long)(0));
            this.prgSingle.Name = "prgSingle";
            this.prgSingle.Size = new System.Drawing.Size(137, 16);
            this.prgSingle.StateText = "";
            this.prgSingle.StateTextTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.prgSingle.TabIndex = 15;
            this.prgSingle.Text = "NdProgressBar1";
            this.prgSingle.Value = ((long)(0));
            // 
            // lbl_info
            // 
            this.lbl_info.AutoSize = true;
            this.lbl_info.BackColor = System.Drawing.Color.Transparent;
            this.lbl_info.Location = new System.Drawing.Point(5, 5);
            this.lbl_info.Name = "lbl_info";
            this.lbl_info.Size = new System.Drawing.Size(83, 12);
            this.lbl_info.TabIndex = 16;
            this.lbl_info.Text = "#正在连接网络";
            // 
            // imageListWallpaper
            // 
            this.imageListWallpaper.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListWallpaper.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListWallpaper.TransparentColor = System.Drawing.Color.White;
            // 
            // Wallpaper
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(931, 675);
            this.Controls.Add(this.btn_exit);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.PnlRandomPaper);
            this.Controls.Add(this.pnlBrowser);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btn_minimize);
            this.Controls.Add(this.btn_close);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "Wallpaper";
            this.ndGuiBackground = Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "#待机壁纸";
            this.pnlToolbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnGetRandom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnAdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSetWallpaper)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEdit)).EndInit();
            this.pnlWallpaper.ResumeLayout(false);
            this.pnlWallpaper.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDownload)).EndInit();
            this.PnlRandomPaper.ResumeLayout(false);
            this.PnlRandomPaperToolbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnClearRandom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRandomUpPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlBrowser.ResumeLayout(false);
            this.pnliPhonePaper.ResumeLayout(false);
            this.ndPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnPaste)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnReSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectNone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDelete)).EndInit();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.ResumeLayout(false);
        }

        private PriviZo.Windows.Controls.ndButton btn_exit;
        private PriviZo.Windows.Controls.ndButton btn_close;
        private PriviZo.Windows.Controls.ndButton btn_minimize;
        private PriviZo.Windows.Controls.ndPanel pnlWallpaper;
        internal System.Windows.Forms.PictureBox PictureBoxTop;
        internal PriviZo.Windows.Controls.ndPanel pnlToolbar;
        internal PriviZo.Windows.Controls.ndButton btnSetWallpaper;
        internal PriviZo.Windows.Controls.ndButton btnAdd;
        internal PriviZo.Windows.Controls.ndButton btnEdit;
        private PriviZo.Windows.Controls.ndButton btnDownload;
        private System.Windows.Forms.WebBrowser webBrowser;
        private PriviZo.Windows.Controls.TabPanel tabPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lbl_Title;
        private PriviZo.Windows.Controls.ndPanel pnlBrowser;
        internal PriviZo.Windows.Controls.ndPanel pnlProgress;
        internal PriviZo.Windows.Controls.ndProgressBar prgSingle;
        internal System.Windows.Forms.Label lbl_info;
        private PriviZo.Windows.Controls.ndPanel pnliPhonePaper;
        internal PriviZo.Windows.Controls.ndPanel ndPanel1;
        internal PriviZo.Windows.Controls.ndButton btnPaste;
        internal PriviZo.Windows.Controls.ndButton btnSelectAll;
        internal PriviZo.Windows.Controls.ndButton btnDelete;
        internal PriviZo.Windows.Controls.ndButton btnSelectNone;
        internal PriviZo.Windows.Controls.ndButton btnReSelect;
        private System.Windows.Forms.ListView lvwWallpaper;
        private System.Windows.Forms.ImageList imageListWallpaper;
        internal PriviZo.Windows.Controls.ndButton btnGetRandom;
        private PriviZo.Windows.Controls.ndPanel PnlRandomPaper;
        private System.Windows.Forms.ListView lvwRandomPaper;
        internal PriviZo.Windows.Controls.ndPanel PnlRandomPaperToolbar;
        internal PriviZo.Windows.Controls.ndButton btnRandomUpPhone;
        private PriviZo.Windows.Controls.ndLabel lblRandomTip;
        internal PriviZo.Windows.Controls.ndButton btnClearRandom;
    }
}
