using System.Windows.Forms;
using System.Drawing;
using PriviZo.Windows.Controls;

namespace PriviZo.Functions.NetCommunity
{
    public partial class MusicBox
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MusicBox));
            this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.btn_exit = new PriviZo.Windows.Controls.ndButton();
            this.ndBtnDownload = new PriviZo.Windows.Controls.ndButton();
            this.ndBtnSetRing = new PriviZo.Windows.Controls.ndButton();
            this.myBrowser = new System.Windows.Forms.WebBrowser();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.webProgress = new PriviZo.Windows.Controls.ndProgressBar();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnDownload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnSetRing)).BeginInit();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_minimize
            // 
            this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
            this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.Location = new System.Drawing.Point(472, 8);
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
            this.btn_minimize.TabIndex = 9;
            this.btn_minimize.TabStop = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(496, 8);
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
            this.btn_close.TabIndex = 8;
            this.btn_close.TabStop = false;
            // 
            // btn_exit
            // 
            this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_exit.BackColor = System.Drawing.Color.Transparent;
            this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.Location = new System.Drawing.Point(436, 669);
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
            this.btn_exit.TabIndex = 7;
            this.btn_exit.TabStop = false;
            // 
            // ndBtnDownload
            // 
            this.ndBtnDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ndBtnDownload.BackColor = System.Drawing.Color.Transparent;
            this.ndBtnDownload.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnDownload.Location = new System.Drawing.Point(357, 669);
            this.ndBtnDownload.Name = "ndBtnDownload";
            this.ndBtnDownload.ndAutoSize = false;
            this.ndBtnDownload.ndIconHoldPlace = true;
            this.ndBtnDownload.ndIconImage = null;
            this.ndBtnDownload.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnDownload.ndIconMore = false;
            this.ndBtnDownload.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
            this.ndBtnDownload.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
            this.ndBtnDownload.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
            this.ndBtnDownload.ndShowToolTipOnButton = false;
            this.ndBtnDownload.ndSplit = "3,3,3,3";
            this.ndBtnDownload.ndText = "#下载";
            this.ndBtnDownload.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnDownload.ndTextColor = System.Drawing.Color.White;
            this.ndBtnDownload.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnDownload.ndToolTip = "";
            this.ndBtnDownload.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.ndBtnDownload.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.ndBtnDownload.Size = new System.Drawing.Size(73, 26);
            this.ndBtnDownload.TabIndex = 10;
            this.ndBtnDownload.TabStop = false;
            this.ndBtnDownload.Click += new System.EventHandler(this.ndBtnDownload_Click);
            // 
            // ndBtnSetRing
            // 
            this.ndBtnSetRing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ndBtnSetRing.BackColor = System.Drawing.Color.Transparent;
            this.ndBtnSetRing.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnSetRing.Location = new System.Drawing.Point(256, 669);
            this.ndBtnSetRing.Name = "ndBtnSetRing";
            this.ndBtnSetRing.ndAutoSize = false;
            this.ndBtnSetRing.ndIconHoldPlace = true;
            this.ndBtnSetRing.ndIconImage = null;
            this.ndBtnSetRing.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnSetRing.ndIconMore = false;
            this.ndBtnSetRing.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
            this.ndBtnSetRing.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
            this.ndBtnSetRing.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
            this.ndBtnSetRing.ndShowToolTipOnButton = false;
            this.ndBtnSetRing.ndSplit = "3,3,3,3";
            this.ndBtnSetRing.ndText = "#上传铃声";
            this.ndBtnSetRing.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnSetRing.ndTextColor = System.Drawing.Color.White;
            this.ndBtnSetRing.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnSetRing.ndToolTip = "";
            this.ndBtnSetRing.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.ndBtnSetRing.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.ndBtnSetRing.Size = new System.Drawing.Size(95, 26);
            this.ndBtnSetRing.TabIndex = 11;
            this.ndBtnSetRing.TabStop = false;
            this.ndBtnSetRing.Click += new System.EventHandler(this.ndBtnSetRing_Click);
            // 
            // myBrowser
            // 
            this.myBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myBrowser.Location = new System.Drawing.Point(0, 0);
            this.myBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.myBrowser.Name = "myBrowser";
            this.myBrowser.Size = new System.Drawing.Size(490, 574);
            this.myBrowser.TabIndex = 12;
            this.myBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.myBrowser_DocumentCompleted);
            // 
            // pnlContainer
            // 
            this.pnlContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContainer.BackColor = System.Drawing.Color.White;
            this.pnlContainer.Controls.Add(this.myBrowser);
            this.pnlContainer.Controls.Add(this.webProgress);
            this.pnlContainer.Location = new System.Drawing.Point(19, 58);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(490, 594);
            this.pnlContainer.TabIndex = 13;
            // 
            // webProgress
            // 
            this.webProgress.BackColor = System.Drawing.Color.Transparent;
            this.webProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.webProgress.Location = new System.Drawing.Point(0, 574);
            this.webProgress.Maximum = ((long)(100));
            this.webProgress.Minimum = ((long)(0));
            this.webProgress.Name = "webProgress";
            this.webProgress.Size = new System.Drawing.Size(490, 20);
            this.webProgress.StateText = "";
            this.webProgress.StateTextTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.webProgress.TabIndex = 13;
            this.webProgress.Value = ((long)(0));
            this.webProgress.Visible = false;
            // 
            // MusicBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(525, 705);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.ndBtnSetRing);
            this.Controls.Add(this.ndBtnDownload);
            this.Controls.Add(this.btn_minimize);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.btn_exit);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "MusicBox";
            this.ndGuiBackground = PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnDownload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnSetRing)).EndInit();
            this.pnlContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ndButton btn_minimize;
        private ndButton btn_close;
        private ndButton btn_exit;

        private ndButton ndBtnDownload;
        private ndButton ndBtnSetRing;
        private WebBrowser myBrowser;
        private Panel pnlContainer;
        private ndProgressBar webProgress;
        private PriviZo.Mobile.iPhone.iPhoneInterface ndMobile;
    }
}
