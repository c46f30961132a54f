/*
 * Looks up details for a typed phone number through a CallerLocation object and shows them in four
 * read-only fields. InitControls creates that object and reads a '|' separated database summary
 * into the count and update-date labels while a wait form is shown. SetInterface replaces the
 * designer's placeholder text with localized strings from ndResource. The search control's timed
 * text-change event runs each lookup, and FormClosing disposes the lookup object, so
 * callerLocation must be created before either handler runs.
 */
using System;
using System.Windows.Forms;
using PriviZo.Windows.Forms;
using PriviZo.SDK.Utility;
using PriviZo.Mobile.iPhone;
using PriviZo.Functions.CallerLocation.Properties;

namespace PriviZo.Functions.CallerLocation
{
    public partial class CallerLocationForm : ndGuiBaseForm
    {
        protected iPhoneInterface ndMobile;
        private CallerLocation callerLocation;

        /// <summary>
        /// Keeps the given resource interface in ndResource, which InitControls and SetInterface
        /// read for every localized string.
        /// </summary>
        public CallerLocationForm(iPhoneInterface Mobile, ResourceInterface iResource)
        {
            InitializeComponent();

            ndMobile = Mobile;
            ndResource = iResource;

            //检测文件夹
            Folder.CheckFolder();
        }

        #region 初始化参数
        protected override void InitControls()
        {
            base.InitControls();
            ndWaitForm waitForm = new ndWaitForm();

            //窗体显示
            waitForm.ShowAndSetText(String.Format(this.ndResource.Language.GetString("Common.Message.WaitConnect"), this.ndResource.Language.GetString("CallerLocation.Text")));

            // The designer already marks these fields read-only; here they also get white
            // backgrounds and blue text in place of the designer's gray and black.
            txt_AreaCode.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            txt_Carriers.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            txt_Location.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;
            txt_ZipCode.ndReadOnly = PriviZo.Windows.Controls.ndTextc.ReadOnlyType.ReadOnly;

            txt_AreaCode.BackColor = System.Drawing.Color.White;
            txt_AreaCode.ForeColor = System.Drawing.Color.Blue;

            txt_Carriers.BackColor = System.Drawing.Color.White;
            txt_Carriers.ForeColor = System.Drawing.Color.Blue;

            txt_Location.BackColor = System.Drawing.Color.White;
            txt_Location.ForeColor = System.Drawing.Color.Blue;

            txt_ZipCode.BackColor = System.Drawing.Color.White;
            txt_ZipCode.ForeColor = System.Drawing.Color.Blue;

            callerLocation = new CallerLocation();

            //读取数据库信息
            string _dbInfo = callerLocation.GetDataBaseInfo();

            // An empty summary leaves the designer's placeholder count and date in place;
            // otherwise the first two '|' fields are the count and the date, so "100|2010-01-01"
            // shows 100 and 2010-01-01.
            if (_dbInfo != String.Empty)
            {
                string[] _info = _dbInfo.Split('|');
                lbl_dbCount.Text = _info[0];
                lbl_UpdateDate.Text = _info[1];
            }

            waitForm.ndClose();
        }

        protected override void SetInterface()
        {
            base.SetInterface();

            //窗体标题  
            this.Text = this.ndResource.Language.GetString("CallerLocation.Text");

            this.btn_exit.ndText = this.ndResource.Language.GetString("Common.Button.Exit");

            this.lbl_TelNumber.Text = this.ndResource.Language.GetString("CallerLocation.Label.TelNumber");
            this.lbl_Location.Text = this.ndResource.Language.GetString("CallerLocation.Label.Location");
            this.lbl_Carriers.Text = this.ndResource.Language.GetString("CallerLocation.Label.Carriers");
            this.lbl_AreaCode.Text = this.ndResource.Language.GetString("CallerLocation.Label.AreaCode");
            this.lbl_ZipCode.Text = this.ndResource.Language.GetString("CallerLocation.Label.ZipCode");

            this.ndSearch.SearchTipText = this.ndResource.Language.GetString("CallerLocation.Tip.Info");

            this.lbl_DbCountLabel.Text = this.ndResource.Language.GetString("CallerLocation.Label.DatabaseCount");
            this.lbl_UpdateDateLabel.Text = this.ndResource.Language.GetString("CallerLocation.Label.DatabaseUpdate");
        }
        #endregion

        #region 手机输入查询
        /// <summary>
        /// Raised by the search control's timer, set to 0.5 in the designer. The four fields are
        /// cleared first, so a number with no match leaves them empty instead of showing the
        /// previous result.
        /// </summary>
        private void ndSearch_TextChangedByTimer(object sender, EventArgs e)
        {
            this.txt_Location.Text = String.Empty;
            this.txt_Carriers.Text = String.Empty;
            this.txt_AreaCode.Text = String.Empty;
            this.txt_ZipCode.Text = String.Empty;

            string _locationinfo = callerLocation.GetLocationInfo(this.ndSearch.Text);

            if (_locationinfo != String.Empty)
            {
                // Fields come in the order location, carrier, area code, zip code, so "A|B|C|D"
                // puts A in txt_Location and D in txt_ZipCode.
                string[] _info = _locationinfo.Split('|');
                this.txt_Location.Text = _info[0];
                this.txt_Carriers.Text = _info[1];
                this.txt_AreaCode.Text = _info[2];
                this.txt_ZipCode.Text = _info[3];
            }
        }
        #endregion

        /// <summary>
        /// Releases the lookup object created in InitControls when the window closes.
        /// </summary>
        private void CallerLocationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            callerLocation.Dispose();
        }
    }
}
