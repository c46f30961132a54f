namespace PriviZo.Functions.NetCommunity
{
    partial class NetCommunityForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetCommunityForm));
            this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.btn_exit = new PriviZo.Windows.Controls.ndButton();
            this.btn_normal = new PriviZo.Windows.Controls.ndButton();
            this.ndPnlBrower = new PriviZo.Windows.Controls.ndPanel();
            this.myBrowser = new System.Windows.Forms.WebBrowser();
            this.ndProgress = new PriviZo.Windows.Controls.ndProgressBar();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlPhoto = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_normal)).BeginInit();
            this.ndPnlBrower.SuspendLayout();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_minimize
            // 
            this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
            this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.Location = new System.Drawing.Point(783, 8);
            this.btn_minimize.Name = "btn_minimize";
            this.btn_minimize.ndAutoSize = false;
            this.btn_minimize.ndIconHoldPlace = true;
            this.btn_minimize.ndIconImage = null;
            this.btn_minimize.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_minimize.ndIconMore = false;
            this.btn_minimize.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.minimize_d;
            this.btn_minimize.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.minimize_h;
            this.btn_minimize.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.minimize;
            this.btn_minimize.ndShowToolTipOnButton = false;
            this.btn_minimize.ndSplit = "3,3,3,3";
            this.btn_minimize.ndText = "";
            this.btn_minimize.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_minimize.ndTextColor = System.Drawing.Color.White;
            this.btn_minimize.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.ndToolTip = "";
            this.btn_minimize.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_minimize.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_minimize.Size = new System.Drawing.Size(21, 21);
            this.btn_minimize.TabIndex = 6;
            this.btn_minimize.TabStop = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(831, 8);
            this.btn_close.Name = "btn_close";
            this.btn_close.ndAutoSize = false;
            this.btn_close.ndIconHoldPlace = true;
            this.btn_close.ndIconImage = null;
            this.btn_close.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndIconMore = false;
            this.btn_close.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.close_d;
            this.btn_close.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.close_h;
            this.btn_close.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.close;
            this.btn_close.ndShowToolTipOnButton = false;
            this.btn_close.ndSplit = "3,3,3,3";
            this.btn_close.ndText = "";
            this.btn_close.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndTextColor = System.Drawing.Color.White;
            this.btn_close.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.ndToolTip = "";
            this.btn_close.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_close.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_close.Size = new System.Drawing.Size(21, 21);
            this.btn_close.TabIndex = 5;
            this.btn_close.TabStop = false;
            // 
            // btn_exit
            // 
            this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_exit.BackColor = System.Drawing.Color.Transparent;
            this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.Location = new System.Drawing.Point(771, 677);
            this.btn_exit.Name = "btn_exit";
            this.btn_exit.ndAutoSize = false;
            this.btn_exit.ndIconHoldPlace = true;
            this.btn_exit.ndIconImage = null;
            this.btn_exit.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_exit.ndIconMore = false;
            this.btn_exit.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
            this.btn_exit.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
            this.btn_exit.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
            this.btn_exit.ndShowToolTipOnButton = false;
            this.btn_exit.ndSplit = "3,3,3,3";
            this.btn_exit.ndText = "#关闭";
            this.btn_exit.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_exit.ndTextColor = System.Drawing.Color.White;
            this.btn_exit.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.ndToolTip = "";
            this.btn_exit.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_exit.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_exit.Size = new System.Drawing.Size(73, 26);
            this.btn_exit.TabIndex = 4;
            this.btn_exit.TabStop = false;
            // 
            // btn_normal
            // 
            this.btn_normal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_normal.BackColor = System.Drawing.Color.Transparent;
            this.btn_normal.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_normal.Location = new System.Drawing.Point(807, 8);
            this.btn_normal.Name = "btn_normal";
            this.btn_normal.ndAutoSize = false;
            this.btn_normal.ndIconHoldPlace = true;
            this.btn_normal.ndIconImage = null;
            this.btn_normal.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_normal.ndIconMore = false;
            this.btn_normal.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.maximize_d;
            this.btn_normal.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.maximize_h;
            this.btn_normal.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.maximize;
            this.btn_normal.ndShowToolTipOnButton = false;
            this.btn_normal.ndSplit = "3,3,3,3";
            this.btn_normal.ndText = "";
            this.btn_normal.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_normal.ndTextColor = System.Drawing.Color.White;
            this.btn_normal.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_normal.ndToolTip = "";
            this.btn_normal.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_normal.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_normal.Size = new System.Drawing.Size(21, 21);
            this.btn_normal.TabIndex = 28;
            this.btn_normal.TabStop = false;
            // 
            // ndPnlBrower
            // 
            this.ndPnlBrower.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ndPnlBrower.BackColor = System.Drawing.Color.White;
            this.ndPnlBrower.Controls.Add(this.myBrowser);
            this.ndPnlBrower.Controls.Add(this.ndProgress);
            this.ndPnlBrower.Location = new System.Drawing.Point(16, 18);
            this.ndPnlBrower.Name = "ndPnlBrower";
            this.ndPnlBrower.ndBackgroundImage = null;
            this.ndPnlBrower.ndSplit = "0,0,0,0";
            this.ndPnlBrower.Size = new System.Drawing.Size(784, 198);
            this.ndPnlBrower.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.ndPnlBrower.TabIndex = 29;
            // 
            // myBrowser
            // 
            this.myBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myBrowser.IsWebBrowserContextMenuEnabled = false;
            this.myBrowser.Location = new System.Drawing.Point(0, 0);
            this.myBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.myBrowser.Name = "myBrowser";
            this.myBrowser.Size = new System.Drawing.Size(784, 180);
            this.myBrowser.TabIndex = 1;
            this.myBrowser.ProgressChanged += new System.Windows.Forms.WebBrowserProgressChangedEventHandler(this.myBrowser_ProgressChanged);
            this.myBrowser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.myBrowser_Navigating);
            this.myBrowser.NewWindow += new System.ComponentModel.CancelEventHandler(this.myBrowser_NewWindow);
            this.myBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.myBrowser_DocumentCompleted);
            // 
            // ndProgress
            // 
            this.ndProgress.BackColor = System.Drawing.Color.Transparent;
            this.ndProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ndProgress.Location = new System.Drawing.Point(0, 180);
            this.ndProgress.Maximum = ((long)(100));
            this.ndProgress.Minimum = ((long)(0));
            this.ndProgress.Name = "ndProgress";
            this.ndProgress.Size = new System.Drawing.Size(784, 18);
            this.ndProgress.StateText = "";
            this.ndProgress.StateTextTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndProgress.TabIndex = 0;
            this.ndProgress.Value = ((long)(0));
            this.ndProgress.Visible = false;
            // 
            // pnlContainer
            // 
            this.pnlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContainer.BackColor = System.Drawing.Color.White;
            this.pnlContainer.Controls.Add(this.pnlPhoto);
            this.pnlContainer.Controls.Add(this.ndPnlBrower);
            this.pnlContainer.Location = new System.Drawing.Point(19, 61);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(824, 600);
            this.pnlContainer.TabIndex = 2;
            // 
            // pnlPhoto
            // 
            this.pnlPhoto.Location = new System.Drawing.Point(16, 256);
            this.pnlPhoto.Name = "pnlPhoto";
            this.pnlPhoto.Size = new System.Drawing.Size(760, 198);
            this.pnlPhoto.TabIndex = 30;
            // 
            // NetCommunityForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(860, 713);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btn_normal);
            this.Controls.Add(this.btn_minimize);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.btn_exit);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "NetCommunityForm";
            this.ndGuiBackground = global::PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_normal)).EndInit();
            this.ndPnlBrower.ResumeLayout(false);
            this.pnlContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private PriviZo.Windows.Controls.ndButton btn_minimize;
        private PriviZo.Windows.Controls.ndButton btn_close;
        private PriviZo.Windows.Controls.ndButton btn_exit;
        private PriviZo.Windows.Controls.ndButton btn_normal;
        private PriviZo.Windows.Controls.ndPanel ndPnlBrower;
        private PriviZo.Windows.Controls.ndProgressBar ndProgress;
        private System.Windows.Forms.WebBrowser myBrowser;
        private System.Windows.Forms.Panel pnlContainer;
        private System.Windows.Forms.Panel pnlPhoto;
    }
}
