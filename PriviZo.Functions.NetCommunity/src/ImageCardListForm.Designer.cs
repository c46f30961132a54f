using System.Drawing;
using PriviZo.Functions.NetCommunity.Properties;
namespace PriviZo.Functions.NetCommunity
{
    partial class ImageCardListForm
    {
        private System.ComponentModel.IContainer components = null;
        private PriviZo.Windows.Controls.ndButton btn_Upload;
        private System.Windows.Forms.FlowLayoutPanel flp_Content;
        internal PriviZo.Windows.Controls.ndButton btnSelectAll;
        internal PriviZo.Windows.Controls.ndButton btnSelectNone;
        internal PriviZo.Windows.Controls.ndButton btnReSelect;
        private System.Windows.Forms.Label lblWebCategory;
        private System.Windows.Forms.ComboBox cbbWebCategory;
        private PriviZo.Windows.Controls.ndButton ndBtnCreateCategory;
        private PriviZo.Windows.Controls.ndPanel nd_pnl_Bottom;
        private PriviZo.Windows.Controls.ndButton ndBtnCancel;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageCardListForm));
            this.flp_Content = new System.Windows.Forms.FlowLayoutPanel();
            this.nd_pnl_Bottom = new PriviZo.Windows.Controls.ndPanel();
            this.ndBtnCancel = new PriviZo.Windows.Controls.ndButton();
            this.cbbWebCategory = new System.Windows.Forms.ComboBox();
            this.btnSelectAll = new PriviZo.Windows.Controls.ndButton();
            this.btn_Upload = new PriviZo.Windows.Controls.ndButton();
            this.ndBtnCreateCategory = new PriviZo.Windows.Controls.ndButton();
            this.btnSelectNone = new PriviZo.Windows.Controls.ndButton();
            this.btnReSelect = new PriviZo.Windows.Controls.ndButton();
            this.lblWebCategory = new System.Windows.Forms.Label();
            this.nd_pnl_Bottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Upload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnCreateCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectNone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnReSelect)).BeginInit();
            this.SuspendLayout();
            // 
            // flp_Content
            // 
            this.flp_Content.AutoScroll = true;
            this.flp_Content.BackColor = System.Drawing.Color.White;
            this.flp_Content.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flp_Content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flp_Content.Location = new System.Drawing.Point(0, 0);
            this.flp_Content.Name = "flp_Content";
            this.flp_Content.Size = new System.Drawing.Size(800, 539);
            this.flp_Content.TabIndex = 108;
            // 
            // nd_pnl_Bottom
            // 
            this.nd_pnl_Bottom.BackColor = System.Drawing.Color.White;
            this.nd_pnl_Bottom.Controls.Add(this.ndBtnCancel);
            this.nd_pnl_Bottom.Controls.Add(this.cbbWebCategory);
            this.nd_pnl_Bottom.Controls.Add(this.btnSelectAll);
            this.nd_pnl_Bottom.Controls.Add(this.btn_Upload);
            this.nd_pnl_Bottom.Controls.Add(this.ndBtnCreateCategory);
            this.nd_pnl_Bottom.Controls.Add(this.btnSelectNone);
            this.nd_pnl_Bottom.Controls.Add(this.btnReSelect);
            this.nd_pnl_Bottom.Controls.Add(this.lblWebCategory);
            this.nd_pnl_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.nd_pnl_Bottom.Location = new System.Drawing.Point(0, 539);
            this.nd_pnl_Bottom.Name = "nd_pnl_Bottom";
            this.nd_pnl_Bottom.ndBackgroundImage = Resources.BottomPanel_Background;
            this.nd_pnl_Bottom.ndSplit = "1,5,1,1";
            this.nd_pnl_Bottom.Size = new System.Drawing.Size(800, 61);
            this.nd_pnl_Bottom.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Repeat;
            this.nd_pnl_Bottom.TabIndex = 115;
            // 
            // ndBtnCancel
            // 
            this.ndBtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ndBtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.ndBtnCancel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnCancel.Location = new System.Drawing.Point(386, 20);
            this.ndBtnCancel.Name = "ndBtnCancel";
            this.ndBtnCancel.ndAutoSize = false;
            this.ndBtnCancel.ndIconHoldPlace = true;
            this.ndBtnCancel.ndIconImage = null;
            this.ndBtnCancel.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnCancel.ndIconMore = false;
            this.ndBtnCancel.ndImageMouseDown = Resources.button2_d;
            this.ndBtnCancel.ndImageMouseHover = Resources.button2_h;
            this.ndBtnCancel.ndImageMouseLeave = Resources.button2;
            this.ndBtnCancel.ndShowToolTipOnButton = false;
            this.ndBtnCancel.ndSplit = "3,3,3,3";
            this.ndBtnCancel.ndText = "#取消";
            this.ndBtnCancel.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnCancel.ndTextColor = System.Drawing.Color.Black;
            this.ndBtnCancel.ndTextFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnCancel.ndToolTip = "";
            this.ndBtnCancel.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.ndBtnCancel.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.ndBtnCancel.Size = new System.Drawing.Size(73, 23);
            this.ndBtnCancel.TabIndex = 115;
            this.ndBtnCancel.TabStop = false;
            this.ndBtnCancel.Click += new System.EventHandler(this.ndBtnCancel_Click);
            // 
            // cbbWebCategory
            // 
            this.cbbWebCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbbWebCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbWebCategory.FormattingEnabled = true;
            this.cbbWebCategory.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.cbbWebCategory.Location = new System.Drawing.Point(75, 22);
            this.cbbWebCategory.Name = "cbbWebCategory";
            this.cbbWebCategory.Size = new System.Drawing.Size(149, 20);
            this.cbbWebCategory.TabIndex = 113;
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAll.BackColor = System.Drawing.Color.Transparent;
            this.btnSelectAll.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectAll.Location = new System.Drawing.Point(580, 20);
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
            this.btnSelectAll.ndTextFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectAll.ndToolTip = "";
            this.btnSelectAll.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btnSelectAll.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnSelectAll.Size = new System.Drawing.Size(68, 24);
            this.btnSelectAll.TabIndex = 109;
            this.btnSelectAll.TabStop = false;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btn_Upload
            // 
            this.btn_Upload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Upload.BackColor = System.Drawing.Color.Transparent;
            this.btn_Upload.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Upload.Location = new System.Drawing.Point(307, 20);
            this.btn_Upload.Name = "btn_Upload";
            this.btn_Upload.ndAutoSize = false;
            this.btn_Upload.ndIconHoldPlace = true;
            this.btn_Upload.ndIconImage = null;
            this.btn_Upload.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Upload.ndIconMore = false;
            this.btn_Upload.ndImageMouseDown = Resources.button2_d;
            this.btn_Upload.ndImageMouseHover = Resources.button2_h;
            this.btn_Upload.ndImageMouseLeave = Resources.button2;
            this.btn_Upload.ndShowToolTipOnButton = false;
            this.btn_Upload.ndSplit = "3,3,3,3";
            this.btn_Upload.ndText = "#上传";
            this.btn_Upload.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Upload.ndTextColor = System.Drawing.Color.Black;
            this.btn_Upload.ndTextFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Upload.ndToolTip = "";
            this.btn_Upload.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_Upload.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_Upload.Size = new System.Drawing.Size(73, 23);
            this.btn_Upload.TabIndex = 107;
            this.btn_Upload.TabStop = false;
            this.btn_Upload.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // ndBtnCreateCategory
            // 
            this.ndBtnCreateCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ndBtnCreateCategory.BackColor = System.Drawing.Color.Transparent;
            this.ndBtnCreateCategory.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnCreateCategory.Location = new System.Drawing.Point(230, 20);
            this.ndBtnCreateCategory.Name = "ndBtnCreateCategory";
            this.ndBtnCreateCategory.ndAutoSize = false;
            this.ndBtnCreateCategory.ndIconHoldPlace = true;
            this.ndBtnCreateCategory.ndIconImage = null;
            this.ndBtnCreateCategory.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnCreateCategory.ndIconMore = false;
            this.ndBtnCreateCategory.ndImageMouseDown = Resources.button2_d;
            this.ndBtnCreateCategory.ndImageMouseHover = Resources.button2_h;
            this.ndBtnCreateCategory.ndImageMouseLeave = Resources.button2;
            this.ndBtnCreateCategory.ndShowToolTipOnButton = false;
            this.ndBtnCreateCategory.ndSplit = "3,3,3,3";
            this.ndBtnCreateCategory.ndText = "#创建相册";
            this.ndBtnCreateCategory.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnCreateCategory.ndTextColor = System.Drawing.Color.Black;
            this.ndBtnCreateCategory.ndTextFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnCreateCategory.ndToolTip = "";
            this.ndBtnCreateCategory.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.ndBtnCreateCategory.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.ndBtnCreateCategory.Size = new System.Drawing.Size(71, 23);
            this.ndBtnCreateCategory.TabIndex = 114;
            this.ndBtnCreateCategory.TabStop = false;
            this.ndBtnCreateCategory.Click += new System.EventHandler(this.ndBtnCreateCategory_Click);
            // 
            // btnSelectNone
            // 
            this.btnSelectNone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectNone.BackColor = System.Drawing.Color.Transparent;
            this.btnSelectNone.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectNone.Location = new System.Drawing.Point(649, 20);
            this.btnSelectNone.Name = "btnSelectNone";
            this.btnSelectNone.ndAutoSize = false;
            this.btnSelectNone.ndIconHoldPlace = true;
            this.btnSelectNone.ndIconImage = PriviZo.Functions.NetCommunity.Properties.Resources.SelectNone;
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
            this.btnSelectNone.ndTextFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectNone.ndToolTip = "";
            this.btnSelectNone.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btnSelectNone.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnSelectNone.Size = new System.Drawing.Size(68, 24);
            this.btnSelectNone.TabIndex = 110;
            this.btnSelectNone.TabStop = false;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
            // 
            // btnReSelect
            // 
            this.btnReSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReSelect.BackColor = System.Drawing.Color.Transparent;
            this.btnReSelect.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnReSelect.Location = new System.Drawing.Point(718, 20);
            this.btnReSelect.Name = "btnReSelect";
            this.btnReSelect.ndAutoSize = false;
            this.btnReSelect.ndIconHoldPlace = true;
            this.btnReSelect.ndIconImage = PriviZo.Functions.NetCommunity.Properties.Resources.SelectInv;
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
            this.btnReSelect.ndTextFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnReSelect.ndToolTip = "";
            this.btnReSelect.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btnReSelect.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btnReSelect.Size = new System.Drawing.Size(68, 24);
            this.btnReSelect.TabIndex = 111;
            this.btnReSelect.TabStop = false;
            this.btnReSelect.Click += new System.EventHandler(this.btnReSelect_Click);
            // 
            // lblWebCategory
            // 
            this.lblWebCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblWebCategory.BackColor = System.Drawing.Color.Transparent;
            this.lblWebCategory.Location = new System.Drawing.Point(6, 25);
            this.lblWebCategory.Name = "lblWebCategory";
            this.lblWebCategory.Size = new System.Drawing.Size(64, 19);
            this.lblWebCategory.TabIndex = 112;
            this.lblWebCategory.Text = "#分类：";
            this.lblWebCategory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ImageCardListForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.flp_Content);
            this.Controls.Add(this.nd_pnl_Bottom);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "ImageCardListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.nd_pnl_Bottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Upload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnCreateCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectNone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnReSelect)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
