/*
 * Shows a list of local image files as checkable cards and uploads the checked ones to a chosen
 * web album. InitControls connects the FTP helper, binds the album combo box from
 * ServiceHelper.GetPicAlbum and builds the cards from the file list given to the constructor. On
 * upload, DoUpload gathers the checked cards and UploadToServer sends each file over FTP to a
 * fresh remote name. It then passes the uploaded rows to Service.AddPic in one call. After a
 * successful upload, btn_OK_Click opens the album page in the browser, using the album id that
 * DoUpload stored in selectedId.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using PriviZo.SDK;
using PriviZo.SDK.NetServices;
using PriviZo.SDK.Utility;
using PriviZo.Windows.Forms;
using PriviZo.Mobile.iPhone;

namespace PriviZo.Functions.NetCommunity
{
    #region ==== ImageUploadListForm ====

    public class ImageUploadListForm : ndGuiBaseForm
    {
        /// <summary>
        /// Created in the constructor and connected in InitControls; UploadToServer sends every
        /// file through it, so InitControls must run before any upload.
        /// </summary>
        private FtpHelper FTP;
        /// <summary>
        /// Only the connection state of ndMobile is read, as a gate in DoUpload. selectedId is
        /// written after a successful upload and read into the album URL.
        /// </summary>
        private Mobile.iPhone.iPhoneInterface ndMobile; private string selectedId;
        /// <summary>
        /// The field initializer builds a helper, but the constructor replaces it with the one
        /// passed in.
        /// </summary>
        private ServiceHelper Service = new ServiceHelper();
        private List<string> fileList = new List<string>();


        public ImageUploadListForm(SDK.NetServices.ServiceHelper service,Mobile.iPhone.iPhoneInterface iPhone, ResourceInterface iResource
        , List<string> imageFileList)
            : base()
        {
            ndMobile = iPhone;
            ndResource = iResource;

            // The caller's service helper is used for all album and picture calls from here on.
            Service = service;
            FTP = new FtpHelper();
            fileList = imageFileList;
            InitializeComponent();
        }

        #region 界面状态

        /// <summary>
        /// Init and Uploading disable the same four buttons; any other state enables them again.
        /// </summary>
        private enum FormStates
        {
            Default,
            Init,
            Uploading
        }

        /// <summary>
        /// Stores the state and switches the window and exit buttons, the create-album button and
        /// the upload button together. btn_minimize is never touched.
        /// </summary>
        private void UpdateState(FormStates state)
        {
            this.state = state;
            switch (this.state)
            {
                case FormStates.Init:
                    this.btn_close.Enabled = false;
                    this.btn_exit.Enabled = false;
                    this.ndBtnCreateCategory.Enabled = false;
                    this.btn_Upload.Enabled = false;
                    break;
                case FormStates.Uploading:
                    this.btn_close.Enabled = false;
                    this.btn_exit.Enabled = false;
                    this.ndBtnCreateCategory.Enabled = false;
                    this.btn_Upload.Enabled = false;
                    break;
                default:
                    this.btn_close.Enabled = true;
                    this.btn_exit.Enabled = true;
                    this.ndBtnCreateCategory.Enabled = true;
                    this.btn_Upload.Enabled = true;
                    break;
            }
        }

        #endregion ==

        #region ==== 窗口事件处理 ====

        /// <summary>
        /// Order matters: buttons are disabled first, then FTP must be ready before albums and
        /// images load, and only then are the buttons enabled again.
        /// </summary>
        protected override void InitControls()
        {
            ndWaitForm waitForm = new ndWaitForm();
            waitForm.ShowAndSetText(ndResource.Language.GetString("WebSite.Message.Initialize"));


            //界面
            UpdateState(FormStates.Init);
            base.InitControls();

            //FTP初始化服务的组件
            if (!FTP.InitFtpComponent()) { waitForm.ndClose(); this.Close(); return; }
            // Connects only when not already connected, with the server, user and password read
            // through NetUtility.GetQueryValue.
            if (!FTP.IsConnected) { FTP.Connect(NetUtility.GetQueryValue("FtpServer"), NetUtility.GetQueryValue("FtpName"), NetUtility.GetQueryValue("FtpPws")); }

            //读取服务器上的相册列表
            waitForm.ShowAndSetText(ndResource.Language.GetString("WebSite.Message.ConnectServer"));
            LoadWebAlbum();
            //加载图片列表
            LoadImage(fileList);

            // Reached only after both loads, because LoadWebAlbum swallows its own errors.
            UpdateState(FormStates.Default);
            waitForm.ndClose();
        }

        /// <summary>
        /// Localizes the button and label texts, which replaces the "#"-prefixed placeholder texts
        /// that the designer sets.
        /// </summary>
        protected override void SetInterface()
        {
            base.SetInterface();

            btnSelectAll.ndText = ndResource.Language.GetString("Common.Button.SelectAll");
            btnSelectNone.ndText = ndResource.Language.GetString("Common.Button.SelectNone");
            btnReSelect.ndText = ndResource.Language.GetString("Common.Button.ReSelect");

            btn_exit.ndText = ndResource.Language.GetString("Common.Button.Exit");

            this.lblWebCategory.Text = ndResource.Language.GetString("Photos.Label.Category");
            this.ndBtnCreateCategory.ndText = ndResource.Language.GetString("Photos.Form.CreateWebAlbum");

            this.btn_Upload.ndText = ndResource.Language.GetString("Common.Button.Upload");

            this.Text = ndResource.Language.GetString("Common.Button.Upload");



            // Relabels any cards already present. The cast assumes every child of flp_Content is
            // an ImageCard, which holds because LoadImage adds nothing else.
            foreach (ImageCard card in flp_Content.Controls)
            {
                card.LabelName = ndResource.Language.GetString("Photos.Label.Name");
                card.LabelLocation = ndResource.Language.GetString("Photos.Label.Address");
                card.LabelInfo = ndResource.Language.GetString("Photos.Label.Label");
            }
        }

        protected override void BeforeFormClose(ref bool pblnCancelClose)
        {
            base.BeforeFormClose(ref pblnCancelClose);

        }

        #endregion ==



        /// <summary>
        /// Rebuilds the panel from scratch, so calling it again replaces the cards rather than
        /// adding to them.
        /// </summary>
        public void LoadImage(List<string> imageFileList)
        {
            ndWaitForm waitForm = new ndWaitForm();

            flp_Content.Controls.Clear();

            // A null or empty list leaves the panel empty and only opens and closes the wait form.
            if (imageFileList != null && imageFileList.Count > 0)
            {

                int total = imageFileList.Count;
                int index = 0;

                waitForm.ProgressMaxValue = total;
                ImageCard card;

                foreach (string str in imageFileList)
                {
                    card = new ImageCard();
                    // The 28-pixel margin keeps each card narrower than the panel so it fits
                    // beside the vertical scrollbar of the AutoScroll panel.
                    card.Width = flp_Content.Width - 28;

                    card.LabelName = ndResource.Language.GetString("Photos.Label.Name");
                    card.LabelLocation = ndResource.Language.GetString("Photos.Label.Address");
                    card.LabelInfo = ndResource.Language.GetString("Photos.Label.Label");

                    card.TextName = Path.GetFileNameWithoutExtension(str);
                    card.TextLocation = string.Empty;
                    card.TextInfo = string.Empty;
                    card.Image = Common.GetImageFormFile(str);
                    card.Name = str;
                    // The full path in Tag is what UploadToServer later reads as the local file to
                    // send.
                    card.Tag = str;
                    card.Checked = true;

                    // Files whose image cannot be loaded get no card, but they still advance the
                    // progress count. Example: with 3 paths and one unreadable file, 2 cards are
                    // shown and the progress still reaches 3/3.
                    if (card.Image != null)
                    {
                        flp_Content.Controls.Add(card);
                    }

                    index++;
                    waitForm.ShowAndSetText(ndResource.Language.GetString("Photos.Message.LoadAlbum") + String.Format("...\r\n{0}/{1}", index, total), index);
                }
            }


            waitForm.ndClose();
        }

        #region ==== 窗口按钮、菜单的Click ====


        private void LoadWebAlbum()
        {
            LoadWebAlbum(false);
        }

        /// <summary>
        /// Binds the album table to the combo box, showing Name and using AlbumId as the value. Any
        /// exception is swallowed, and a null table leaves the earlier binding in place.
        /// </summary>
        private void LoadWebAlbum(bool refresh)
        {
            try
            {
                DataTable table = Service.GetPicAlbum();
                if (table != null)
                {
                    cbbWebCategory.DataSource = table;
                    cbbWebCategory.DisplayMember = "Name";
                    cbbWebCategory.ValueMember = "AlbumId";

                    // After an album has been created, the last row of the table is selected.
                    if (refresh)
                    {
                        if (cbbWebCategory.Items.Count > 0)
                        {
                            cbbWebCategory.SelectedIndex = cbbWebCategory.Items.Count - 1;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 执行上传
        /// </summary>
        private bool DoUpload()
        {
            bool res = false;
            // Uploading needs a connected device; otherwise only a message is shown and false is
            // returned.
            if (ndMobile != null && ndMobile.IsConnected)
            {
                List<ImageCard> icList = new List<ImageCard>();

                //搜集要上传的照片
                ImageCard card;
                foreach (Control control in flp_Content.Controls)
                {
                    if (control is ImageCard)
                    {
                        card = control as ImageCard;
                        if (card != null && card.Checked)
                        {
                            icList.Add(card);
                        }
                    }
                }

                //上传
                if (icList.Count > 0)
                {
                    // The selected AlbumId value becomes the target album. It also feeds the
                    // remote folder path and the URL opened later.
                    int albumID = Convert.ToInt32(cbbWebCategory.SelectedValue);

                    UpdateState(FormStates.Uploading);

                    // Any exception from the upload is swallowed here, so it ends the same way as
                    // a false result: the buttons are re-enabled and the failure message is shown.
                    try
                    {
                        res = UploadToServer(icList, albumID);
                    }
                    catch { }
                    UpdateState(FormStates.Default);

                    if (!res)
                    {
                        MessageBox.Show(ndResource.Language.GetString("Photos.Message.UploadPhotoFail"),
                        ndResource.Language.GetString("Common.Message.Info"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1
                        );
                    }
                    else
                    {
                        // Stored only on success, for btn_OK_Click to build the album link.
                        selectedId = albumID.ToString();
                    }
                }
                else
                {
                    //提示请选择上传的照片
                    MessageBox.Show(ndResource.Language.GetString("Photos.Message.NoSelectUploadPhoto"),
                    ndResource.Language.GetString("Common.Message.Info"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1
                    );
                }
            }
            else
            {
                //提示iPhone 连接不上
                MessageBox.Show(ndResource.Language.GetString("Photos.Message.iPhoneDisconnect"),
                ndResource.Language.GetString("Common.Message.Info"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1
                );
            }
            return res;
        }

        /// <summary>
        /// Sends each card's file one at a time, recording one row per file that uploads
        /// successfully. All rows are then registered with the service in a single AddPic call. It
        /// returns true if at least one file was uploaded, even when others failed.
        /// </summary>
        private bool UploadToServer(List<ImageCard> icList, int albumid)
        {
            // Column names are what Service.AddPic receives; all values are stored as strings.
            System.Data.DataTable dt = new System.Data.DataTable("PhotoInfoTable");
            dt.Columns.Add("albumid", typeof(string));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("position", typeof(string));
            dt.Columns.Add("address", typeof(string));
            dt.Columns.Add("taglist", typeof(string));


            string remotePath = string.Empty;
            string localPath = string.Empty;

            // The first folder is the album's AddTime formatted as a date, or today's date when it
            // is not found.
            string dateFladr = GetAddTime((DataTable)cbbWebCategory.DataSource, albumid);
            // Integer division groups albums by hundreds. Example: album 1234 gives "12", so the
            // file goes under ".../12/1234/". Album ids below 100 give "0".
            string userFlder = (albumid/100).ToString();
            int count =icList.Count;
            int successCount=0;
            int failCount = 0;
            ndWaitForm waitForm = new ndWaitForm(count);
            waitForm.ShowAndSetText(ndResource.Language.GetString("Photos.Message.UploadingPhoto"), 0);

            try
            {
                for (int i = 0; i < icList.Count; i++)
                {
                    localPath = icList[i].Tag.ToString();
                    // A new Guid per file keeps remote names unique, while the local extension is
                    // kept.
                    remotePath = "upload/" + dateFladr + "/" + userFlder + "/" + albumid.ToString() + "/" + Guid.NewGuid().ToString() + Path.GetExtension(localPath);

                    // The result is checked at once, so each file's upload outcome is known before
                    // the next file starts.
                    UploadCode res= FTP.UploadAsync(localPath, remotePath );
                    if(res!=UploadCode.Success)
                    {
                        failCount++;
                    }
                    else
                    {
                        successCount++;

                    DataRow dr = dt.NewRow();
                    dr["albumid"] = albumid;
                    dr["name"] = icList[i].TextName;
                    dr["position"] = icList[i].TextLocation;
                    // The remote path, not the local one, is what the service stores as the
                    // picture address.
                    dr["address"] = remotePath;
                    dr["taglist"] = icList[i].TextInfo;
                    dt.Rows.Add(dr);
                    }

                // Progress counts both successes and failures, so it ends at the number of cards.
                waitForm.ShowAndSetText(ndResource.Language.GetString("Photos.Message.UploadingPhoto"), successCount+failCount);                
                }

                if (dt.Rows.Count > 0)
                {                
                    // The count returned by the service, not successCount, is shown in the success
                    // message.
                    int tipPicCount = Service.AddPic(dt);

                    // The wait form stays up for two seconds before it closes.
                    System.Threading.Thread.Sleep(2000);
                    waitForm.Close();

                    MessageBox.Show(String.Format(ndResource.Language.GetString("Photos.Message.UploadPhotoSuccess"),
                    tipPicCount),
                    ndResource.Language.GetString("Common.Message.Info"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1
                    );

                    return true;
                }
                else
                {
                    waitForm.Close();
                    return false;
                }
            }
            catch
            {
                // An error closes the wait form before it goes on to the caller.
                waitForm.Close();
                throw;
            }

            
        }
        
        /// <summary>
        /// Looks up the AddTime of the album whose AlbumID matches, formatted as yyyy-MM-dd. It
        /// falls back to today's date when the table is null or empty, has no match, or throws
        /// during conversion.
        /// </summary>
        private string GetAddTime(DataTable table, int albumid)
        {
            string res = DateTime.Today.ToString("yyyy-MM-dd");
            try
            {
                if (table != null && table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        if (Convert.ToInt32(dr["AlbumID"]) == albumid)
                        {
                            res = String.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(dr["AddTime"]));
                            break;
                        }
                    }
                }
            }
            catch { }
            return res;
        }

        /// <summary>
        /// 上传之前需要新建相册
        /// </summary>
        private void DoCreateWebAlbum()
        {
            //设置相册，添加
            String name;
            int type;

            // The dialog returns the name and type through out parameters; they are used only when
            // OK is returned.
            DialogResult dgRes = CreateWebAlbumForm.ShowDialog(this, ndResource, out name, out type);
            if (dgRes == DialogResult.OK)
            {
                //这里调用web服务在完成相册添加
                Service.AddPicAlbum(name, type);

                // Reloads with refresh set, so the last album in the reloaded table becomes
                // selected.
                LoadWebAlbum(true);
            }
        }

        /// <summary>
        /// Upload is only tried when at least one album exists; otherwise the user is asked to
        /// create one first.
        /// </summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            if (cbbWebCategory.Items.Count > 0)
            {
                if (DoUpload())
                {
                    // Opens the album page with the base URL from NetUtility, the uploaded album
                    // id and the current language name, through Process.Start.
                    Process.Start(string.Format("{0}/Pic/Album.aspx?aid={1}&lang={2}", NetUtility.GetQueryValue("BaseUrl"), this.selectedId, this.ndResource.Language.CurrentLanguage.LangName));
                }
            }
            else
            {
                //请先创建相册
                MessageBox.Show(ndResource.Language.GetString("Photos.Message.CreateAnAlbum"),
                ndResource.Language.GetString("Common.Message.Info"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1
                );
            }
        }

        private void ndBtnCreateCategory_Click(object sender, EventArgs e)
        {
            DoCreateWebAlbum();
        }


        #endregion ==


        /// <summary>
        /// Checks every card in the panel.
        /// </summary>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            ImageCard card;
            foreach (Control control in flp_Content.Controls)
            {
                if (control is ImageCard)
                {
                    card = control as ImageCard;
                    card.Checked = true;
                }
            }
        }

        /// <summary>
        /// Unchecks every card in the panel.
        /// </summary>
        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            ImageCard card;
            foreach (Control control in flp_Content.Controls)
            {
                if (control is ImageCard)
                {
                    card = control as ImageCard;
                    card.Checked = false;
                }
            }
        }

        /// <summary>
        /// Inverts the checked state of each card.
        /// </summary>
        private void btnReSelect_Click(object sender, EventArgs e)
        {
            ImageCard card;
            foreach (Control control in flp_Content.Controls)
            {
                if (control is ImageCard)
                {
                    card = control as ImageCard;
                    card.Checked = !card.Checked;
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Designer-created controls. flp_Content holds the image cards, and cbbWebCategory holds
        /// the album list bound by LoadWebAlbum.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flp_Content;
        internal PriviZo.Windows.Controls.ndButton btnSelectAll;
        internal PriviZo.Windows.Controls.ndButton btnSelectNone;
        internal PriviZo.Windows.Controls.ndButton btnReSelect;
        private System.Windows.Forms.Label lblWebCategory;
        private System.Windows.Forms.ComboBox cbbWebCategory;
        private PriviZo.Windows.Controls.ndButton ndBtnCreateCategory;
        private PriviZo.Windows.Controls.ndPanel nd_pnl_Bottom;
        private System.Windows.Forms.Panel panel1;
        private PriviZo.Windows.Controls.ndButton btn_minimize;
        private PriviZo.Windows.Controls.ndButton btn_close;
        private PriviZo.Windows.Controls.ndButton btn_exit;
        private PriviZo.Windows.Controls.ndButton btn_Upload;

        /// <summary>
        /// Places panel1 in the window. panel1 holds the scrolling card panel and a bottom bar with
        /// the album selector, the create-album button and the three selection buttons. The upload
        /// and exit buttons sit at the lower right. Click handlers are wired here only for the
        /// selection, create-album and upload buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageUploadListForm));
            this.flp_Content = new System.Windows.Forms.FlowLayoutPanel();
            this.nd_pnl_Bottom = new PriviZo.Windows.Controls.ndPanel();
            this.cbbWebCategory = new System.Windows.Forms.ComboBox();
            this.btnSelectAll = new PriviZo.Windows.Controls.ndButton();
            this.ndBtnCreateCategory = new PriviZo.Windows.Controls.ndButton();
            this.btnSelectNone = new PriviZo.Windows.Controls.ndButton();
            this.btnReSelect = new PriviZo.Windows.Controls.ndButton();
            this.lblWebCategory = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btn_minimize = new PriviZo.Windows.Controls.ndButton();
            this.btn_close = new PriviZo.Windows.Controls.ndButton();
            this.btn_exit = new PriviZo.Windows.Controls.ndButton();
            this.btn_Upload = new PriviZo.Windows.Controls.ndButton();
            this.nd_pnl_Bottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnCreateCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectNone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnReSelect)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Upload)).BeginInit();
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
            this.flp_Content.Size = new System.Drawing.Size(770, 439);
            this.flp_Content.TabIndex = 108;
            // 
            // nd_pnl_Bottom
            // 
            this.nd_pnl_Bottom.BackColor = System.Drawing.Color.White;
            this.nd_pnl_Bottom.Controls.Add(this.cbbWebCategory);
            this.nd_pnl_Bottom.Controls.Add(this.btnSelectAll);
            this.nd_pnl_Bottom.Controls.Add(this.ndBtnCreateCategory);
            this.nd_pnl_Bottom.Controls.Add(this.btnSelectNone);
            this.nd_pnl_Bottom.Controls.Add(this.btnReSelect);
            this.nd_pnl_Bottom.Controls.Add(this.lblWebCategory);
            this.nd_pnl_Bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.nd_pnl_Bottom.Location = new System.Drawing.Point(0, 439);
            this.nd_pnl_Bottom.Name = "nd_pnl_Bottom";
            this.nd_pnl_Bottom.ndBackgroundImage = global::PriviZo.Functions.NetCommunity.Properties.Resources.BottomPanel_Background;
            this.nd_pnl_Bottom.ndSplit = "1,5,1,1";
            this.nd_pnl_Bottom.Size = new System.Drawing.Size(770, 49);
            this.nd_pnl_Bottom.SizeMode = PriviZo.Windows.Controls.ndPanel.ndSizeMode.Stretch;
            this.nd_pnl_Bottom.TabIndex = 115;
            // 
            // cbbWebCategory
            // 
            this.cbbWebCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbbWebCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbWebCategory.FormattingEnabled = true;
            this.cbbWebCategory.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            this.cbbWebCategory.Location = new System.Drawing.Point(75, 10);
            this.cbbWebCategory.Name = "cbbWebCategory";
            this.cbbWebCategory.Size = new System.Drawing.Size(119, 20);
            this.cbbWebCategory.TabIndex = 113;
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectAll.BackColor = System.Drawing.Color.Transparent;
            this.btnSelectAll.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSelectAll.Location = new System.Drawing.Point(550, 8);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.ndAutoSize = false;
            this.btnSelectAll.ndIconHoldPlace = true;
            this.btnSelectAll.ndIconImage = ((System.Drawing.Image)(resources.GetObject("btnSelectAll.ndIconImage")));
            this.btnSelectAll.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSelectAll.ndIconMore = false;
            this.btnSelectAll.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.Item_Selected;
            this.btnSelectAll.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.Item_Selected;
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
            this.btnSelectAll.Size = new System.Drawing.Size(68, 24);
            this.btnSelectAll.TabIndex = 109;
            this.btnSelectAll.TabStop = false;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // ndBtnCreateCategory
            // 
            this.ndBtnCreateCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ndBtnCreateCategory.BackColor = System.Drawing.Color.Transparent;
            this.ndBtnCreateCategory.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnCreateCategory.Location = new System.Drawing.Point(200, 8);
            this.ndBtnCreateCategory.Name = "ndBtnCreateCategory";
            this.ndBtnCreateCategory.ndAutoSize = false;
            this.ndBtnCreateCategory.ndIconHoldPlace = true;
            this.ndBtnCreateCategory.ndIconImage = null;
            this.ndBtnCreateCategory.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnCreateCategory.ndIconMore = false;
            this.ndBtnCreateCategory.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.button2_d;
            this.ndBtnCreateCategory.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.button2_h;
            this.ndBtnCreateCategory.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.button2;
            this.ndBtnCreateCategory.ndShowToolTipOnButton = false;
            this.ndBtnCreateCategory.ndSplit = "3,3,3,3";
            this.ndBtnCreateCategory.ndText = "#创建相册";
            this.ndBtnCreateCategory.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ndBtnCreateCategory.ndTextColor = System.Drawing.Color.Black;
            this.ndBtnCreateCategory.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ndBtnCreateCategory.ndToolTip = "";
            this.ndBtnCreateCategory.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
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
            this.btnSelectNone.Location = new System.Drawing.Point(619, 8);
            this.btnSelectNone.Name = "btnSelectNone";
            this.btnSelectNone.ndAutoSize = false;
            this.btnSelectNone.ndIconHoldPlace = true;
            this.btnSelectNone.ndIconImage = global::PriviZo.Functions.NetCommunity.Properties.Resources.SelectNone;
            this.btnSelectNone.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSelectNone.ndIconMore = false;
            this.btnSelectNone.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.Item_Selected;
            this.btnSelectNone.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.Item_Selected;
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
            this.btnReSelect.Location = new System.Drawing.Point(688, 8);
            this.btnReSelect.Name = "btnReSelect";
            this.btnReSelect.ndAutoSize = false;
            this.btnReSelect.ndIconHoldPlace = true;
            this.btnReSelect.ndIconImage = global::PriviZo.Functions.NetCommunity.Properties.Resources.SelectInv;
            this.btnReSelect.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnReSelect.ndIconMore = false;
            this.btnReSelect.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.Item_Selected;
            this.btnReSelect.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.Item_Selected;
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
            this.btnReSelect.Size = new System.Drawing.Size(68, 24);
            this.btnReSelect.TabIndex = 111;
            this.btnReSelect.TabStop = false;
            this.btnReSelect.Click += new System.EventHandler(this.btnReSelect_Click);
            // 
            // lblWebCategory
            // 
            this.lblWebCategory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblWebCategory.BackColor = System.Drawing.Color.Transparent;
            this.lblWebCategory.Location = new System.Drawing.Point(6, 13);
            this.lblWebCategory.Name = "lblWebCategory";
            this.lblWebCategory.Size = new System.Drawing.Size(64, 19);
            this.lblWebCategory.TabIndex = 112;
            this.lblWebCategory.Text = "#分类：";
            this.lblWebCategory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.flp_Content);
            this.panel1.Controls.Add(this.nd_pnl_Bottom);
            this.panel1.Location = new System.Drawing.Point(15, 59);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(770, 488);
            this.panel1.TabIndex = 116;
            // 
            // btn_minimize
            // 
            this.btn_minimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_minimize.BackColor = System.Drawing.Color.Transparent;
            this.btn_minimize.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_minimize.Location = new System.Drawing.Point(747, 8);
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
            this.btn_minimize.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_minimize.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_minimize.Size = new System.Drawing.Size(21, 21);
            this.btn_minimize.TabIndex = 118;
            this.btn_minimize.TabStop = false;
            // 
            // btn_close
            // 
            this.btn_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_close.BackColor = System.Drawing.Color.Transparent;
            this.btn_close.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_close.Location = new System.Drawing.Point(771, 8);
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
            this.btn_close.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_close.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_close.Size = new System.Drawing.Size(21, 21);
            this.btn_close.TabIndex = 117;
            this.btn_close.TabStop = false;
            // 
            // btn_exit
            // 
            this.btn_exit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_exit.BackColor = System.Drawing.Color.Transparent;
            this.btn_exit.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_exit.Location = new System.Drawing.Point(711, 564);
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
            this.btn_exit.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_exit.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_exit.Size = new System.Drawing.Size(73, 26);
            this.btn_exit.TabIndex = 119;
            this.btn_exit.TabStop = false;
            // 
            // btn_Upload
            // 
            this.btn_Upload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Upload.BackColor = System.Drawing.Color.Transparent;
            this.btn_Upload.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Upload.Location = new System.Drawing.Point(634, 562);
            this.btn_Upload.Name = "btn_Upload";
            this.btn_Upload.ndAutoSize = false;
            this.btn_Upload.ndIconHoldPlace = true;
            this.btn_Upload.ndIconImage = null;
            this.btn_Upload.ndIconImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Upload.ndIconMore = false;
            this.btn_Upload.ndImageMouseDown = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_d;
            this.btn_Upload.ndImageMouseHover = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn_h;
            this.btn_Upload.ndImageMouseLeave = global::PriviZo.Functions.NetCommunity.Properties.Resources.btn;
            this.btn_Upload.ndShowToolTipOnButton = false;
            this.btn_Upload.ndSplit = "3,3,3,3";
            this.btn_Upload.ndText = "#上传";
            this.btn_Upload.ndTextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_Upload.ndTextColor = System.Drawing.Color.White;
            this.btn_Upload.ndTextFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btn_Upload.ndToolTip = "";
            this.btn_Upload.ndToolTipColor = System.Drawing.Color.FromArgb(122, 117, 117);
            this.btn_Upload.ndToolTipFont = new System.Drawing.Font("宋体", 9F);
            this.btn_Upload.Size = new System.Drawing.Size(73, 26);
            this.btn_Upload.TabIndex = 120;
            this.btn_Upload.TabStop = false;
            this.btn_Upload.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // ImageUploadListForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.btn_Upload);
            this.Controls.Add(this.btn_exit);
            this.Controls.Add(this.btn_minimize);
            this.Controls.Add(this.btn_close);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(160, 115);
            this.Name = "ImageUploadListForm";
            this.ndGuiBackground = global::PriviZo.Functions.NetCommunity.Properties.Resources.background_white;
            this.ndSplit = "140,60,20,55";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.nd_pnl_Bottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ndBtnCreateCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSelectNone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnReSelect)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btn_minimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_exit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btn_Upload)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        #endregion

        #region ==== 界面状态 ====
        /// <summary>
        /// Holds the last value passed to UpdateState; until the first call it is
        /// FormStates.Default.
        /// </summary>
        FormStates state;

        #endregion
    }
}
