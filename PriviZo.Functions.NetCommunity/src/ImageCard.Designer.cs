namespace PriviZo.Functions.NetCommunity
{
    partial class ImageCard
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.tlp_Container = new System.Windows.Forms.TableLayoutPanel();
            this.m_lblName = new System.Windows.Forms.Label();
            this.m_lblLocation = new System.Windows.Forms.Label();
            this.m_lblInfo = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.m_txtInfo = new System.Windows.Forms.TextBox();
            this.m_pnlImage = new System.Windows.Forms.Panel();
            this.m_checkBox = new System.Windows.Forms.CheckBox();
            this.tlp_Container.SuspendLayout();
            this.m_pnlImage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlp_Container
            // 
            this.tlp_Container.BackColor = System.Drawing.Color.White;
            this.tlp_Container.ColumnCount = 6;
            this.tlp_Container.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlp_Container.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tlp_Container.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlp_Container.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlp_Container.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_Container.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlp_Container.Controls.Add(this.m_lblName, 3, 1);
            this.tlp_Container.Controls.Add(this.m_lblLocation, 3, 2);
            this.tlp_Container.Controls.Add(this.m_lblInfo, 3, 3);
            this.tlp_Container.Controls.Add(this.m_txtName, 4, 1);
            this.tlp_Container.Controls.Add(this.m_txtLocation, 4, 2);
            this.tlp_Container.Controls.Add(this.m_txtInfo, 4, 3);
            this.tlp_Container.Controls.Add(this.m_pnlImage, 1, 1);
            this.tlp_Container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_Container.Location = new System.Drawing.Point(0, 0);
            this.tlp_Container.Margin = new System.Windows.Forms.Padding(0);
            this.tlp_Container.Name = "tlp_Container";
            this.tlp_Container.RowCount = 5;
            this.tlp_Container.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlp_Container.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlp_Container.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlp_Container.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tlp_Container.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlp_Container.Size = new System.Drawing.Size(370, 110);
            this.tlp_Container.TabIndex = 0;
            // 
            // m_lblName
            // 
            this.m_lblName.AutoEllipsis = true;
            this.m_lblName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblName.Location = new System.Drawing.Point(113, 10);
            this.m_lblName.Name = "m_lblName";
            this.m_lblName.Size = new System.Drawing.Size(74, 29);
            this.m_lblName.TabIndex = 1;
            this.m_lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblLocation
            // 
            this.m_lblLocation.AutoEllipsis = true;
            this.m_lblLocation.Location = new System.Drawing.Point(113, 39);
            this.m_lblLocation.Name = "m_lblLocation";
            this.m_lblLocation.Size = new System.Drawing.Size(74, 30);
            this.m_lblLocation.TabIndex = 2;
            this.m_lblLocation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblInfo
            // 
            this.m_lblInfo.AutoEllipsis = true;
            this.m_lblInfo.Location = new System.Drawing.Point(113, 69);
            this.m_lblInfo.Name = "m_lblInfo";
            this.m_lblInfo.Size = new System.Drawing.Size(74, 30);
            this.m_lblInfo.TabIndex = 3;
            this.m_lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_txtName
            // 
            this.m_txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtName.ImeMode = System.Windows.Forms.ImeMode.On;
            this.m_txtName.Location = new System.Drawing.Point(190, 14);
            this.m_txtName.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(170, 21);
            this.m_txtName.TabIndex = 4;
            // 
            // m_txtLocation
            // 
            this.m_txtLocation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtLocation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtLocation.ImeMode = System.Windows.Forms.ImeMode.On;
            this.m_txtLocation.Location = new System.Drawing.Point(190, 43);
            this.m_txtLocation.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.m_txtLocation.Name = "m_txtLocation";
            this.m_txtLocation.Size = new System.Drawing.Size(170, 21);
            this.m_txtLocation.TabIndex = 5;
            // 
            // m_txtInfo
            // 
            this.m_txtInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_txtInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_txtInfo.ImeMode = System.Windows.Forms.ImeMode.On;
            this.m_txtInfo.Location = new System.Drawing.Point(190, 73);
            this.m_txtInfo.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this.m_txtInfo.Name = "m_txtInfo";
            this.m_txtInfo.Size = new System.Drawing.Size(170, 21);
            this.m_txtInfo.TabIndex = 6;
            // 
            // m_pnlImage
            // 
            this.m_pnlImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_pnlImage.Controls.Add(this.m_checkBox);
            this.m_pnlImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlImage.Location = new System.Drawing.Point(10, 10);
            this.m_pnlImage.Margin = new System.Windows.Forms.Padding(0);
            this.m_pnlImage.Name = "m_pnlImage";
            this.tlp_Container.SetRowSpan(this.m_pnlImage, 3);
            this.m_pnlImage.Size = new System.Drawing.Size(90, 89);
            this.m_pnlImage.TabIndex = 7;
            // 
            // m_checkBox
            // 
            this.m_checkBox.AutoSize = true;
            this.m_checkBox.Location = new System.Drawing.Point(0, 0);
            this.m_checkBox.Name = "m_checkBox";
            this.m_checkBox.Size = new System.Drawing.Size(15, 14);
            this.m_checkBox.TabIndex = 0;
            this.m_checkBox.UseVisualStyleBackColor = true;
            // 
            // ImageCard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tlp_Container);
            this.Name = "ImageCard";
            this.Size = new System.Drawing.Size(370, 110);
            this.tlp_Container.ResumeLayout(false);
            this.tlp_Container.PerformLayout();
            this.m_pnlImage.ResumeLayout(false);
            this.m_pnlImage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlp_Container;
        private System.Windows.Forms.Label m_lblName;
        private System.Windows.Forms.Label m_lblLocation;
        private System.Windows.Forms.Label m_lblInfo;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.TextBox m_txtInfo;
        private System.Windows.Forms.Panel m_pnlImage;
        private System.Windows.Forms.CheckBox m_checkBox;
        private System.Drawing.Image m_Image;
    }
}
