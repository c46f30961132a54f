namespace PriviZo.Functions.NetCommunity
{
    partial class CreateWebAlbumForm
    {
        /// <summary>
        /// 必需的設計器變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計器產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateWebAlbumForm));
            this.lblName = new System.Windows.Forms.Label();
            this.txtAlbumName = new System.Windows.Forms.TextBox();
            this.gboxSetting = new System.Windows.Forms.GroupBox();
            this.rBtn3 = new System.Windows.Forms.RadioButton();
            this.rBtn2 = new System.Windows.Forms.RadioButton();
            this.rBtn1 = new System.Windows.Forms.RadioButton();
            this.btn_exit = new PriviZo.Windows.Controls.ndButton();
            this.btn_Ok = new PriviZo.Windows.Controls.ndButton();
            this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.gboxSetting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Ok)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.White;
            this.lblName.Location = new System.Drawing.Point(32, 71);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(101, 12);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "#请输入相册名称:";
            // 
            // txtAlbumName
            // 
            this.txtAlbumName.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.txtAlbumName.Location = new System.Drawing.Point(34, 90);
            this.txtAlbumName.Name = "txtAlbumName";
            this.txtAlbumName.Size = new System.Drawing.Size(341, 21);
            this.txtAlbumName.TabIndex = 1;
            // 
            // gboxSetting
            // 
            this.gboxSetting.BackColor = System.Drawing.Color.White;
            this.gboxSetting.Controls.Add(this.rBtn3);
            this.gboxSetting.Controls.Add(this.rBtn2);
            this.gboxSetting.Controls.Add(this.rBtn1);
            this.gboxSetting.ForeColor = System.Drawing.Color.Black;
            this.gboxSetting.Location = new System.Drawing.Point(34, 126);
            this.gboxSetting.Name = "gboxSetting";
            this.gboxSetting.Size = new System.Drawing.Size(341, 83);
            this.gboxSetting.TabIndex = 2;
            this.gboxSetting.TabStop = false;
            this.gboxSetting.Text = "#请设置相册访问权限";
            // 
            // rBtn3
            // 
            this.rBtn3.AutoSize = true;
            this.rBtn3.Checked = true;
            this.rBtn3.Location = new System.Drawing.Point(235, 35);
            this.rBtn3.Name = "rBtn3";
            this.rBtn3.Size = new System.Drawing.Size(53, 16);
            this.rBtn3.TabIndex = 2;
            this.rBtn3.TabStop = true;
            this.rBtn3.Text = "#隐藏";
            this.rBtn3.UseVisualStyleBackColor = true;
            // 
            // rBtn2
            // 
            this.rBtn2.AutoSize = true;
            this.rBtn2.Location = new System.Drawing.Point(125, 35);
            this.rBtn2.Name = "rBtn2";
            this.rBtn2.Size = new System.Drawing.Size(65, 16);
            this.rBtn2.TabIndex = 1;
            this.rBtn2.Text = "#仅好友";
            this.rBtn2.UseVisualStyleBackColor = true;
            // 
            // rBtn1
            // 
            this.rBtn1.AutoSize = true;
            this.rBtn1.Location = new System.Drawing.Point(15, 35);
            this.rBtn1.Name = "rBtn1";
            this.rBtn1.Size = new System.Drawing.Size(65, 16);
            this.rBtn1.TabIndex = 0;
            this.rBtn1.Text = "#所有人";
            this.rBtn1.UseVisualStyleBackColor = true;
            // 
            // btn_exit
            // 
            this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_exit.BackColor = System.Drawing.Color.Transparent;
            this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.Location = new System.Drawing.Point(318, 238);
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
            this.btn_exit.ndText = "#取消";
            this.btn_exit.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_exit.ndTextColor = System.Drawing.Color.White;
            this.btn_exit.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.ndToolTip = "";
            this.btn_exit.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_exit.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_exit.Size = new System.Drawing.Size(73, 26);
            this.btn_exit.TabIndex = 107;
            this.btn_exit.TabStop = false;
            // 
            // btn_Ok
            // 
            this.btn_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Ok.BackColor = System.Drawing.Color.Transparent;
            this.btn_Ok.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Ok.Location = new System.Drawing.Point(239, 238);
            this.btn_Ok.Name = "btn_Ok";
            this.btn_Ok.ndAutoSize = false;
            this.btn_Ok.ndIconHoldPlace = true;
            this.btn_Ok.ndIconImage = null;
            this.btn_Ok.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Ok.ndIconMore = false;
            this.btn_Ok.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
            this.btn_Ok.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
            this.btn_Ok.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
            this.btn_Ok.ndShowToolTipOnButton = false;
            this.btn_Ok.ndSplit = "3,3,3,3";
            this.btn_Ok.ndText = "#确定";
            this.btn_Ok.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Ok.ndTextColor = System.Drawing.Color.White;
            this.btn_Ok.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Ok.ndToolTip = "";
            this.btn_Ok.ndToolTipColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.btn_Ok.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_Ok.Size = new System.Drawing.Size(73, 26);
            this.btn_Ok.TabIndex = 108;
            this.btn_Ok.TabStop = false;
            this.btn_Ok.Click += new System.EventHandler(this.btn_Ok_Click);
            // 
            // btn_minimize
            // 
            this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
            this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.Location = new System.Drawing.Point(354, 8);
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
            this.btn_minimize.TabIndex = 110;
            this.btn_minimize.TabStop = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(378, 8);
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
            this.btn_close.TabIndex = 109;
            this.btn_close.TabStop = false;
            // 
            // CreateWebAlbumForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(407, 274);
            this.Controls.Add(this.btn_minimize);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.btn_Ok);
            this.Controls.Add(this.btn_exit);
            this.Controls.Add(this.gboxSetting);
            this.Controls.Add(this.txtAlbumName);
            this.Controls.Add(this.lblName);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "CreateWebAlbumForm";
            this.ndGuiBackground = global::PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.gboxSetting.ResumeLayout(false);
            this.gboxSetting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Ok)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtAlbumName;
        private System.Windows.Forms.GroupBox gboxSetting;
        private System.Windows.Forms.RadioButton rBtn3;
        private System.Windows.Forms.RadioButton rBtn2;
        private System.Windows.Forms.RadioButton rBtn1;
        private PriviZo.Windows.Controls.ndButton btn_exit;
        private PriviZo.Windows.Controls.ndButton btn_Ok;
        private PriviZo.Windows.Controls.ndButton btn_minimize;
        private PriviZo.Windows.Controls.ndButton btn_close;

    }
}
