namespace PriviZo.Functions.CallerLocation
{
    partial class CallerLocationForm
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallerLocationForm));
            this.btn_exit = new PriviZo.Windows.Controls.ndButton();
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
            this.ndSearch = new PriviZo.Windows.Controls.ndSearch();
            this.lbl_TelNumber = new PriviZo.Windows.Controls.ndLabel();
            this.txt_Location = new PriviZo.Windows.Controls.ndTextc();
            this.lbl_Location = new PriviZo.Windows.Controls.ndLabel();
            this.lbl_Carriers = new PriviZo.Windows.Controls.ndLabel();
            this.txt_Carriers = new PriviZo.Windows.Controls.ndTextc();
            this.lbl_AreaCode = new PriviZo.Windows.Controls.ndLabel();
            this.txt_AreaCode = new PriviZo.Windows.Controls.ndTextc();
            this.lbl_ZipCode = new PriviZo.Windows.Controls.ndLabel();
            this.txt_ZipCode = new PriviZo.Windows.Controls.ndTextc();
            this.lbl_UpdateDate = new PriviZo.Windows.Controls.ndLabel();
            this.lbl_dbCount = new PriviZo.Windows.Controls.ndLabel();
            this.lbl_UpdateDateLabel = new PriviZo.Windows.Controls.ndLabel();
            this.lbl_DbCountLabel = new PriviZo.Windows.Controls.ndLabel();
            this.pnlDBInfo = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
            this.pnlDBInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_exit
            // 
            this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_exit.BackColor = System.Drawing.Color.Transparent;
            this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.Location = new System.Drawing.Point(329, 302);
            this.btn_exit.Name = "btn_exit";
            this.btn_exit.ndAutoSize = false;
            this.btn_exit.ndIconHoldPlace = true;
            this.btn_exit.ndIconImage = null;
            this.btn_exit.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_exit.ndIconMore = false;
            this.btn_exit.ndImageMouseDown = global::PriviZo.Functions.CallerLocation.Properties.Resources.button_d;
            this.btn_exit.ndImageMouseHover = global::PriviZo.Functions.CallerLocation.Properties.Resources.button_h;
            this.btn_exit.ndImageMouseLeave = global::PriviZo.Functions.CallerLocation.Properties.Resources.button;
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
            this.btn_exit.TabIndex = 89;
            this.btn_exit.TabStop = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(389, 8);
            this.btn_close.Name = "btn_close";
            this.btn_close.ndAutoSize = false;
            this.btn_close.ndIconHoldPlace = true;
            this.btn_close.ndIconImage = null;
            this.btn_close.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_close.ndIconMore = false;
            this.btn_close.ndImageMouseDown = global::PriviZo.Functions.CallerLocation.Properties.Resources.close_d;
            this.btn_close.ndImageMouseHover = global::PriviZo.Functions.CallerLocation.Properties.Resources.close_h;
            this.btn_close.ndImageMouseLeave = global::PriviZo.Functions.CallerLocation.Properties.Resources.close;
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
            this.btn_close.TabIndex = 90;
            this.btn_close.TabStop = false;
            // 
            // btn_minimize
            // 
            this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
            this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.Location = new System.Drawing.Point(365, 8);
            this.btn_minimize.Name = "btn_minimize";
            this.btn_minimize.ndAutoSize = false;
            this.btn_minimize.ndIconHoldPlace = true;
            this.btn_minimize.ndIconImage = null;
            this.btn_minimize.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_minimize.ndIconMore = false;
            this.btn_minimize.ndImageMouseDown = global::PriviZo.Functions.CallerLocation.Properties.Resources.minimize_d;
            this.btn_minimize.ndImageMouseHover = global::PriviZo.Functions.CallerLocation.Properties.Resources.minimize_d;
            this.btn_minimize.ndImageMouseLeave = global::PriviZo.Functions.CallerLocation.Properties.Resources.minimize;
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
            this.btn_minimize.TabIndex = 91;
            this.btn_minimize.TabStop = false;
            // 
            // ndSearch
            // 
            this.ndSearch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ndSearch.BackColor = System.Drawing.Color.Transparent;
            this.ndSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ndSearch.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.ndSearch.Location = new System.Drawing.Point(120, 75);
            this.ndSearch.Name = "ndSearch";
            this.ndSearch.SearchMore = false;
            this.ndSearch.SearchText = "";
            this.ndSearch.SearchTipText = "#请输入电话号码，查询归属地";
            this.ndSearch.Size = new System.Drawing.Size(247, 30);
            this.ndSearch.TabIndex = 92;
            this.ndSearch.Timer = true;
            this.ndSearch.TimerInterval = 0.5D;
            this.ndSearch.TextChangedByTimer += new PriviZo.Windows.Controls.ndSearch.TextChangedByTimerEventHandler(this.ndSearch_TextChangedByTimer);
            // 
            // lbl_TelNumber
            // 
            this.lbl_TelNumber.BackColor = System.Drawing.Color.Transparent;
            this.lbl_TelNumber.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_TelNumber.Location = new System.Drawing.Point(9, 86);
            this.lbl_TelNumber.Name = "lbl_TelNumber";
            this.lbl_TelNumber.ndAutoSize = false;
            this.lbl_TelNumber.ndHideImage = false;
            this.lbl_TelNumber.ndIconImage = null;
            this.lbl_TelNumber.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_TelNumber.ndShadow = false;
            this.lbl_TelNumber.Size = new System.Drawing.Size(115, 17);
            this.lbl_TelNumber.TabIndex = 93;
            this.lbl_TelNumber.Text = "#电话号码：";
            this.lbl_TelNumber.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txt_Location
            // 
            this.txt_Location.BackColor = System.Drawing.Color.Gainsboro;
            this.txt_Location.BorderStyle = PriviZo.Windows.Controls.ndTextc.ndBorderStyle.None;
            this.txt_Location.ForeColor = System.Drawing.Color.Black;
            this.txt_Location.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.txt_Location.Location = new System.Drawing.Point(132, 131);
            this.txt_Location.Name = "txt_Location";
            this.txt_Location.ndAutoTab = PriviZo.Windows.Controls.ndTextc.AutoTabType.Floating;
            this.txt_Location.ndButtonImg1 = null;
            this.txt_Location.ndButtonImg2 = null;
            this.txt_Location.ndButtonImg3 = null;
            this.txt_Location.ndMaxLength = 256;
            this.txt_Location.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            this.txt_Location.ndReadOnlyHideButton = true;
            this.txt_Location.ndSelMark = true;
            this.txt_Location.ndTextBind = "";
            this.txt_Location.ReadOnly = true;
            this.txt_Location.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txt_Location.Size = new System.Drawing.Size(233, 22);
            this.txt_Location.TabIndex = 98;
            this.txt_Location.TabStop = false;
            this.txt_Location.Tag = null;
            this.txt_Location.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // lbl_Location
            // 
            this.lbl_Location.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Location.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Location.Location = new System.Drawing.Point(12, 135);
            this.lbl_Location.Name = "lbl_Location";
            this.lbl_Location.ndAutoSize = false;
            this.lbl_Location.ndHideImage = false;
            this.lbl_Location.ndIconImage = null;
            this.lbl_Location.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_Location.ndShadow = false;
            this.lbl_Location.Size = new System.Drawing.Size(115, 17);
            this.lbl_Location.TabIndex = 93;
            this.lbl_Location.Text = "#归属地：";
            this.lbl_Location.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbl_Carriers
            // 
            this.lbl_Carriers.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Carriers.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_Carriers.Location = new System.Drawing.Point(12, 163);
            this.lbl_Carriers.Name = "lbl_Carriers";
            this.lbl_Carriers.ndAutoSize = false;
            this.lbl_Carriers.ndHideImage = false;
            this.lbl_Carriers.ndIconImage = null;
            this.lbl_Carriers.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_Carriers.ndShadow = false;
            this.lbl_Carriers.Size = new System.Drawing.Size(115, 17);
            this.lbl_Carriers.TabIndex = 93;
            this.lbl_Carriers.Text = "#运营商：";
            this.lbl_Carriers.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txt_Carriers
            // 
            this.txt_Carriers.BackColor = System.Drawing.Color.Gainsboro;
            this.txt_Carriers.BorderStyle = PriviZo.Windows.Controls.ndTextc.ndBorderStyle.None;
            this.txt_Carriers.ForeColor = System.Drawing.Color.Black;
            this.txt_Carriers.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.txt_Carriers.Location = new System.Drawing.Point(132, 159);
            this.txt_Carriers.Name = "txt_Carriers";
            this.txt_Carriers.ndAutoTab = PriviZo.Windows.Controls.ndTextc.AutoTabType.Floating;
            this.txt_Carriers.ndButtonImg1 = null;
            this.txt_Carriers.ndButtonImg2 = null;
            this.txt_Carriers.ndButtonImg3 = null;
            this.txt_Carriers.ndMaxLength = 256;
            this.txt_Carriers.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            this.txt_Carriers.ndReadOnlyHideButton = true;
            this.txt_Carriers.ndSelMark = true;
            this.txt_Carriers.ndTextBind = "";
            this.txt_Carriers.ReadOnly = true;
            this.txt_Carriers.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txt_Carriers.Size = new System.Drawing.Size(233, 22);
            this.txt_Carriers.TabIndex = 98;
            this.txt_Carriers.TabStop = false;
            this.txt_Carriers.Tag = null;
            this.txt_Carriers.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // lbl_AreaCode
            // 
            this.lbl_AreaCode.BackColor = System.Drawing.Color.Transparent;
            this.lbl_AreaCode.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_AreaCode.Location = new System.Drawing.Point(12, 191);
            this.lbl_AreaCode.Name = "lbl_AreaCode";
            this.lbl_AreaCode.ndAutoSize = false;
            this.lbl_AreaCode.ndHideImage = false;
            this.lbl_AreaCode.ndIconImage = null;
            this.lbl_AreaCode.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_AreaCode.ndShadow = false;
            this.lbl_AreaCode.Size = new System.Drawing.Size(115, 17);
            this.lbl_AreaCode.TabIndex = 93;
            this.lbl_AreaCode.Text = "#区号：";
            this.lbl_AreaCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txt_AreaCode
            // 
            this.txt_AreaCode.BackColor = System.Drawing.Color.Gainsboro;
            this.txt_AreaCode.BorderStyle = PriviZo.Windows.Controls.ndTextc.ndBorderStyle.None;
            this.txt_AreaCode.ForeColor = System.Drawing.Color.Black;
            this.txt_AreaCode.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.txt_AreaCode.Location = new System.Drawing.Point(132, 187);
            this.txt_AreaCode.Name = "txt_AreaCode";
            this.txt_AreaCode.ndAutoTab = PriviZo.Windows.Controls.ndTextc.AutoTabType.Floating;
            this.txt_AreaCode.ndButtonImg1 = null;
            this.txt_AreaCode.ndButtonImg2 = null;
            this.txt_AreaCode.ndButtonImg3 = null;
            this.txt_AreaCode.ndMaxLength = 256;
            this.txt_AreaCode.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            this.txt_AreaCode.ndReadOnlyHideButton = true;
            this.txt_AreaCode.ndSelMark = true;
            this.txt_AreaCode.ndTextBind = "";
            this.txt_AreaCode.ReadOnly = true;
            this.txt_AreaCode.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txt_AreaCode.Size = new System.Drawing.Size(233, 22);
            this.txt_AreaCode.TabIndex = 98;
            this.txt_AreaCode.TabStop = false;
            this.txt_AreaCode.Tag = null;
            this.txt_AreaCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // lbl_ZipCode
            // 
            this.lbl_ZipCode.BackColor = System.Drawing.Color.Transparent;
            this.lbl_ZipCode.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbl_ZipCode.Location = new System.Drawing.Point(12, 219);
            this.lbl_ZipCode.Name = "lbl_ZipCode";
            this.lbl_ZipCode.ndAutoSize = false;
            this.lbl_ZipCode.ndHideImage = false;
            this.lbl_ZipCode.ndIconImage = null;
            this.lbl_ZipCode.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_ZipCode.ndShadow = false;
            this.lbl_ZipCode.Size = new System.Drawing.Size(115, 17);
            this.lbl_ZipCode.TabIndex = 93;
            this.lbl_ZipCode.Text = "#邮编：";
            this.lbl_ZipCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txt_ZipCode
            // 
            this.txt_ZipCode.BackColor = System.Drawing.Color.Gainsboro;
            this.txt_ZipCode.BorderStyle = PriviZo.Windows.Controls.ndTextc.ndBorderStyle.None;
            this.txt_ZipCode.ForeColor = System.Drawing.Color.Black;
            this.txt_ZipCode.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.txt_ZipCode.Location = new System.Drawing.Point(132, 215);
            this.txt_ZipCode.Name = "txt_ZipCode";
            this.txt_ZipCode.ndAutoTab = PriviZo.Windows.Controls.ndTextc.AutoTabType.Floating;
            this.txt_ZipCode.ndButtonImg1 = null;
            this.txt_ZipCode.ndButtonImg2 = null;
            this.txt_ZipCode.ndButtonImg3 = null;
            this.txt_ZipCode.ndMaxLength = 256;
            this.txt_ZipCode.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            this.txt_ZipCode.ndReadOnlyHideButton = true;
            this.txt_ZipCode.ndSelMark = true;
            this.txt_ZipCode.ndTextBind = "";
            this.txt_ZipCode.ReadOnly = true;
            this.txt_ZipCode.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txt_ZipCode.Size = new System.Drawing.Size(233, 22);
            this.txt_ZipCode.TabIndex = 98;
            this.txt_ZipCode.TabStop = false;
            this.txt_ZipCode.Tag = null;
            this.txt_ZipCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // lbl_UpdateDate
            // 
            this.lbl_UpdateDate.BackColor = System.Drawing.Color.Transparent;
            this.lbl_UpdateDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.lbl_UpdateDate.Location = new System.Drawing.Point(285, 1);
            this.lbl_UpdateDate.Name = "lbl_UpdateDate";
            this.lbl_UpdateDate.ndAutoSize = false;
            this.lbl_UpdateDate.ndHideImage = false;
            this.lbl_UpdateDate.ndIconImage = null;
            this.lbl_UpdateDate.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_UpdateDate.ndShadow = false;
            this.lbl_UpdateDate.Size = new System.Drawing.Size(68, 17);
            this.lbl_UpdateDate.TabIndex = 103;
            this.lbl_UpdateDate.Text = "2009-02-12";
            this.lbl_UpdateDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_dbCount
            // 
            this.lbl_dbCount.BackColor = System.Drawing.Color.Transparent;
            this.lbl_dbCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.lbl_dbCount.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_dbCount.Location = new System.Drawing.Point(136, 1);
            this.lbl_dbCount.Name = "lbl_dbCount";
            this.lbl_dbCount.ndAutoSize = false;
            this.lbl_dbCount.ndHideImage = false;
            this.lbl_dbCount.ndIconImage = null;
            this.lbl_dbCount.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_dbCount.ndShadow = false;
            this.lbl_dbCount.Size = new System.Drawing.Size(43, 17);
            this.lbl_dbCount.TabIndex = 104;
            this.lbl_dbCount.Text = "162735";
            this.lbl_dbCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_UpdateDateLabel
            // 
            this.lbl_UpdateDateLabel.BackColor = System.Drawing.Color.Transparent;
            this.lbl_UpdateDateLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.lbl_UpdateDateLabel.Location = new System.Drawing.Point(176, 3);
            this.lbl_UpdateDateLabel.Name = "lbl_UpdateDateLabel";
            this.lbl_UpdateDateLabel.ndAutoSize = false;
            this.lbl_UpdateDateLabel.ndHideImage = false;
            this.lbl_UpdateDateLabel.ndIconImage = null;
            this.lbl_UpdateDateLabel.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_UpdateDateLabel.ndShadow = false;
            this.lbl_UpdateDateLabel.Size = new System.Drawing.Size(114, 17);
            this.lbl_UpdateDateLabel.TabIndex = 101;
            this.lbl_UpdateDateLabel.Text = "#数据库更新时间：";
            this.lbl_UpdateDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbl_DbCountLabel
            // 
            this.lbl_DbCountLabel.BackColor = System.Drawing.Color.Transparent;
            this.lbl_DbCountLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(117)))), ((int)(((byte)(117)))));
            this.lbl_DbCountLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_DbCountLabel.Location = new System.Drawing.Point(-2, 3);
            this.lbl_DbCountLabel.Name = "lbl_DbCountLabel";
            this.lbl_DbCountLabel.ndAutoSize = false;
            this.lbl_DbCountLabel.ndHideImage = false;
            this.lbl_DbCountLabel.ndIconImage = null;
            this.lbl_DbCountLabel.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbl_DbCountLabel.ndShadow = false;
            this.lbl_DbCountLabel.Size = new System.Drawing.Size(144, 17);
            this.lbl_DbCountLabel.TabIndex = 102;
            this.lbl_DbCountLabel.Text = "#数据库总数：";
            this.lbl_DbCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlDBInfo
            // 
            this.pnlDBInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDBInfo.BackColor = System.Drawing.Color.Transparent;
            this.pnlDBInfo.Controls.Add(this.lbl_UpdateDate);
            this.pnlDBInfo.Controls.Add(this.lbl_dbCount);
            this.pnlDBInfo.Controls.Add(this.lbl_DbCountLabel);
            this.pnlDBInfo.Controls.Add(this.lbl_UpdateDateLabel);
            this.pnlDBInfo.Location = new System.Drawing.Point(11, 260);
            this.pnlDBInfo.Name = "pnlDBInfo";
            this.pnlDBInfo.Size = new System.Drawing.Size(398, 28);
            this.pnlDBInfo.TabIndex = 105;
            // 
            // CallerLocationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(418, 338);
            this.Controls.Add(this.txt_ZipCode);
            this.Controls.Add(this.lbl_ZipCode);
            this.Controls.Add(this.txt_AreaCode);
            this.Controls.Add(this.lbl_AreaCode);
            this.Controls.Add(this.txt_Carriers);
            this.Controls.Add(this.lbl_Carriers);
            this.Controls.Add(this.txt_Location);
            this.Controls.Add(this.lbl_Location);
            this.Controls.Add(this.lbl_TelNumber);
            this.Controls.Add(this.ndSearch);
            this.Controls.Add(this.btn_exit);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.btn_minimize);
            this.Controls.Add(this.pnlDBInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "CallerLocationForm";
            this.ndGuiBackground = global::PriviZo.Functions.CallerLocation.Properties.Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CallerLocationForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
            this.pnlDBInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private PriviZo.Windows.Controls.ndButton btn_exit;
        private PriviZo.Windows.Controls.ndButton btn_close;
        private PriviZo.Windows.Controls.ndButton btn_minimize;
        private PriviZo.Windows.Controls.ndSearch ndSearch;
        private PriviZo.Windows.Controls.ndLabel lbl_TelNumber;
        private PriviZo.Windows.Controls.ndTextc txt_Location;
        private PriviZo.Windows.Controls.ndLabel lbl_Location;
        private PriviZo.Windows.Controls.ndLabel lbl_Carriers;
        private PriviZo.Windows.Controls.ndTextc txt_Carriers;
        private PriviZo.Windows.Controls.ndLabel lbl_AreaCode;
        private PriviZo.Windows.Controls.ndTextc txt_AreaCode;
        private PriviZo.Windows.Controls.ndLabel lbl_ZipCode;
        private PriviZo.Windows.Controls.ndTextc txt_ZipCode;
        private PriviZo.Windows.Controls.ndLabel lbl_UpdateDate;
        private PriviZo.Windows.Controls.ndLabel lbl_dbCount;
        private PriviZo.Windows.Controls.ndLabel lbl_UpdateDateLabel;
        private PriviZo.Windows.Controls.ndLabel lbl_DbCountLabel;
        private System.Windows.Forms.Panel pnlDBInfo;
    }
}
