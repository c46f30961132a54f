/*
 * Lists local image files as checkable cards, uploads the checked ones over FTP into a web album
 * picked from a combo box, and then registers them with the service. The constructor stores the
 * services, the FTP helper, the device interface and the callback. InitControls fills the album
 * combo, and LoadImage fills flp_Content with cards. The upload button runs DoUpload, then
 * UploadToServer, which does FTP first and then Service.AddPic. The combo's DataSource table is
 * shared: DoUpload reads its selected value and GetAddTime scans its rows. The result goes back
 * through the callback, and selectedId carries the album id from DoUpload to the click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data;
using PriviZo.Mobile.iPhone;
using PriviZo.SDK.NetServices;
using PriviZo.SDK.Utility;
using PriviZo.Functions.NetCommunity.Properties;
using PriviZo.Windows.Forms;

namespace PriviZo.Functions.NetCommunity
{
    public partial class ImageCardListForm : ndGuiBaseForm
    {
        /// <summary>
        /// Callers get the form, a success flag and an album id: upload passes the chosen album id
        /// as text, and cancel passes false and "-1".
        /// </summary>
        public delegate void UploadImageCallBack(ImageCardListForm sender,bool success,string albumId);
        private FtpHelper FTP = null;
        private iPhoneInterface ndMobile = null;
        /// <summary>
        /// The instance created here is replaced by the constructor argument, so Service is
        /// whatever the caller supplied.
        /// </summary>
        private ServiceHelper Service = new ServiceHelper();
        /// <summary>
        /// Set only after a successful upload, and read by btn_OK_Click when it invokes the
        /// callback.
        /// </summary>
        private string selectedId;
        private UploadImageCallBack callback;
        /// <summary>
        /// The dependencies are stored before InitializeComponent; ndResource supplies every
        /// localized string used by SetInterface, LoadImage and the message boxes.
        /// </summary>
        public ImageCardListForm(ServiceHelper service, FtpHelper ftp, UploadImageCallBack callback, iPhoneInterface iPhone, ResourceInterface iResource)
        {
            this.Service = service;
            this.FTP = ftp;
            this.ndMobile = iPhone;
            this.ndResource = iResource;
            this.callback = callback;
            InitializeComponent();
        }

        protected override void InitControls()
        {
            base.InitControls();
            // The album list must be loaded here, because the upload button refuses to proceed
            // while the combo is empty.
            LoadWebAlbum();
        }
        protected override void SetInterface()
        {
            base.SetInterface();
            this.btnSelectAll.ndText  = ndResource.Language.GetString("Common.Button.SelectAll");
            this.btnSelectNone.ndText = ndResource.Language.GetString("Common.Button.SelectNone");
            this.btnReSelect.ndText   = ndResource.Language.GetString("Common.Button.ReSelect");
            this.lblWebCategory.Text = ndResource.Language.GetString("Photos.Label.Category");
            this.ndBtnCreateCategory.ndText = ndResource.Language.GetString("Photos.Form.CreateWebAlbum");
            this.btn_Upload.ndText   = ndResource.Language.GetString("Common.Button.Upload");
            this.ndBtnCancel.ndText  = ndResource.Language.GetString("Common.Button.Cancel");
            // The cast treats every child of flp_Content as an ImageCard; LoadImage is the only
            // method here that adds children, and it adds only ImageCards.
            foreach (ImageCard imageCard in flp_Content.Controls)
            {
                imageCard.LabelName = ndResource.Language.GetString("Photos.Label.Name");
                imageCard.LabelLocation = ndResource.Language.GetString("Photos.Label.Address");
                imageCard.LabelInfo = ndResource.Language.GetString("Photos.Label.Label");
            }
        }

        #region Public Function
        /// <summary>
        /// Replaces any existing cards with one checked card per file. The name is the file name
        /// without its extension, location and info start empty, and Name and Tag hold the full
        /// path that UploadToServer later reads as the source file. A null or empty list just
        /// clears the panel and closes the wait form. With 3 files, the progress text reads 1/3,
        /// 2/3, 3/3.
        /// </summary>
        public void LoadImage(List<string> imageFileList)
        {
            ndWaitForm wait = new ndWaitForm();
            flp_Content.Controls.Clear();
            if (imageFileList != null && imageFileList.Count > 0)
            {
                int m = imageFileList.Count;
                int n = 0;
                wait.ProgressMaxValue = m;
                foreach (string file in imageFileList)
                {
                    ImageCard imageCard = new ImageCard();
                    // The card is 28 pixels narrower than the panel, so an 800-wide panel gives
                    // 772-wide cards.
                    imageCard.Width = flp_Content.Width - 28;
                    imageCard.LabelName = ndResource.Language.GetString("Photos.Label.Name");
                    imageCard.LabelLocation = ndResource.Language.GetString("Photos.Label.Address");
                    imageCard.LabelInfo = ndResource.Language.GetString("Photos.Label.Label");
                    imageCard.TextName = Path.GetFileNameWithoutExtension(file);
                    imageCard.TextLocation  = string.Empty;
                    imageCard.TextInfo = string.Empty;
                    imageCard.Image = Common.GetImageFormFile(file);
                    imageCard.Name = file;
                    imageCard.Tag = file;
                    // Every image starts selected, so uploading without touching the selection
                    // buttons sends them all.
                    imageCard.Checked = true;
                    
                    flp_Content.Controls.Add(imageCard);
                    n++;
                    wait.ShowAndSetText(ndResource.Language.GetString("Photos.Message.LoadAlbum") + string.Format("...\r\n{0}/{1}", n, m), n);
                }
            }
            wait.ndClose();
        }
        #endregion

        #region Private Function
        private void LoadWebAlbum()
        {
            LoadWebAlbum(false);
        }
        /// <summary>
        /// Any exception is swallowed and a null table leaves the combo as it was. When refresh is
        /// true the last row is selected, so after DoCreateWebAlbum reloads the list the combo
        /// lands on the table's final entry.
        /// </summary>
        private void LoadWebAlbum(bool refresh)
        {
            try
            {
                DataTable table = null;
                table = Service.GetPicAlbum();
                if (table != null)
                {
                    this.cbbWebCategory.DataSource = table;
                    this.cbbWebCategory.DisplayMember = "Name";
                    // AlbumId becomes SelectedValue, which DoUpload converts to the int album id.
                    this.cbbWebCategory.ValueMember = "AlbumId";
                    if (refresh && this.cbbWebCategory.Items.Count > 0)
                    {
                        this.cbbWebCategory.SelectedIndex = cbbWebCategory.Items.Count - 1;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// The device must be connected before anything is collected. Checked cards are gathered in
        /// panel order, and if none are checked the user is told and nothing is sent. Any exception
        /// from UploadToServer is swallowed and reported as an upload failure. Only success records
        /// the album id in selectedId and returns true.
        /// </summary>
        private bool DoUpload()
        {
            bool success = false;
            if (ndMobile != null && ndMobile.IsConnected)
            {
                List<ImageCard> icList = new List<ImageCard>();
                ImageCard imageCard;
                foreach (Control control in flp_Content.Controls)
                {
                    if (control is ImageCard)
                    {
                        imageCard = control as ImageCard;
                        if (imageCard != null && imageCard.Checked)
                        {
                            icList.Add(imageCard);
                        }
                    }
                }
                if (icList.Count > 0)
                {
                    int albumid = Convert.ToInt32(cbbWebCategory.SelectedValue);
                    try
                    {
                        success = UploadToServer(icList, albumid);
                    }
                    catch { }
                    if (!success)
                    {
                        MessageBox.Show(ndResource.Language.GetString("Photos.Message.UploadPhotoFail"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        selectedId = albumid.ToString();
                    }
                }
                else
                {
                    MessageBox.Show(ndResource.Language.GetString("Photos.Message.NoSelectUploadPhoto"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Photos.Message.iPhoneDisconnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            return success;
        }
        /// <summary>
        /// Builds one PhotoInfoTable row per file whose FTP upload succeeded, then sends the whole
        /// table to Service.AddPic in one call. A file that fails is counted and skipped, and the
        /// loop moves on. It returns true if at least one file reached the server, even when others
        /// failed, and false when none did. An exception closes the wait form and is rethrown to
        /// DoUpload.
        /// </summary>
        private bool UploadToServer(List<ImageCard> icList, int albumid)
        {
            DataTable addTable = new DataTable("PhotoInfoTable");
            addTable.Columns.Add("albumid", typeof(string));
            addTable.Columns.Add("name", typeof(string));
            addTable.Columns.Add("position", typeof(string));
            addTable.Columns.Add("address", typeof(string));
            addTable.Columns.Add("taglist", typeof(string));
            string fileName = string.Empty;
            string file = string.Empty;
            string addTime = GetAddTime((DataTable)cbbWebCategory.DataSource, albumid);
            // Integer division groups albums by hundreds: album 1234 gives "12", and album 99
            // gives "0".
            string filePath = (albumid / 100).ToString();
            int icCount = icList.Count;
            int successCount = 0;
            int failCount = 0;
            ndWaitForm wait = new ndWaitForm(icCount);
            wait.ShowAndSetText(ndResource.Language.GetString("Photos.Message.UploadingPhoto"), 0);
            try
            {
                for (int i = 0; i < icList.Count; i++)
                {
                    file = icList[i].Tag.ToString();
                    // A unique remote name keeps the local extension. For album 1234 and a .jpg it
                    // reads upload/<addTime>/12/1234/<guid>.jpg, and that same path is stored in
                    // the row's address column.
                    fileName = "upload/" + addTime + "/" + filePath + "/" + albumid.ToString() + "/" + Guid.NewGuid().ToString() + Path.GetExtension(file);
                    UploadCode uResult = FTP.UploadAsync(file, fileName);
                    if (uResult != UploadCode.Success)
                    {
                        failCount++;
                    }
                    else
                    {
                        successCount++;
                        DataRow row = addTable.NewRow();
                        row["albumid"] = albumid;
                        row["name"] = icList[i].TextName;
                        row["position"] = icList[i].TextLocation;
                        row["address"] = fileName;
                        row["taglist"] = icList[i].TextInfo;
                        addTable.Rows.Add(row);
                    }
                    // Progress counts both outcomes, so the bar reaches icCount even when uploads
                    // fail.
                    wait.ShowAndSetText(ndResource.Language.GetString("Photos.Message.UploadingPhoto"), successCount + failCount);
                }
                int count = 0;
                if (addTable.Rows.Count > 0)
                {
                    // The success message shows the number AddPic returns rather than
                    // successCount.
                    count = Service.AddPic(addTable);
                    // The wait form stays up for two seconds after AddPic before it is closed.
                    System.Threading.Thread.Sleep(2000);
                    wait.Close();
                    MessageBox.Show(
                                string.Format(ndResource.Language.GetString("Photos.Message.UploadPhotoSuccess"), count),
                                ndResource.Language.GetString("Common.Message.Info")
                                , MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    return true;
                }
                wait.Close();
                return false;
            }
            catch
            {
                // An error closes the wait form before it goes on to the caller.
                wait.Close();
                throw;
            }
        }
        /// <summary>
        /// Defaults to today's date as yyyy-MM-dd. If a row's AlbumID equals albumid, that row's
        /// AddTime in the same format is used instead. No match, an empty or null table, or a
        /// conversion error all leave today's date.
        /// </summary>
        private string GetAddTime(DataTable table, int albumid)
        {
            string addTime = DateTime.Today.ToString("yyyy-MM-dd");
            try
            {
                if (table != null && table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (Convert.ToInt32(row["AlbumID"]) == albumid)
                        {
                            addTime = string.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(row["AddTime"]));
                            break;
                        }
                    }
                }
            }
            catch { }
            return addTime;
        }
        /// <summary>
        /// Nothing happens unless the dialog returns OK. The new album is added, and the list is
        /// then reloaded with refresh so the combo selects its last row.
        /// </summary>
        private void DoCreateWebAlbum()
        {
            string albumName;
            int rating;
            if (CreateWebAlbumForm.ShowDialog(this, ndResource, out albumName, out rating) == DialogResult.OK)
            {
                Service.AddPicAlbum(albumName, rating);
                LoadWebAlbum(true);
            }
        }
        #endregion

        /// <summary>
        /// An empty album combo blocks the upload and asks the user to create an album first. The
        /// callback fires only after a successful upload; on failure the form stays open and the
        /// callback is not called.
        /// </summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            if (cbbWebCategory.Items.Count > 0)
            {
                if (DoUpload())
                {
                    if (callback != null)
                    {
                        callback.Invoke(this, true, selectedId);
                    }
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Photos.Message.CreateAnAlbum")
                            , ndResource.Language.GetString("Common.Message.Info")
                            , MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }
        private void ndBtnCreateCategory_Click(object sender, EventArgs e)
        {
            DoCreateWebAlbum();
        }
        /// <summary>
        /// Reports a cancel through the callback with false and "-1"; this handler does not close
        /// the form itself.
        /// </summary>
        private void ndBtnCancel_Click(object sender, EventArgs e)
        {
            if (callback != null)
            {
                callback.Invoke(this, false, "-1");
            }
        }
        /// <summary>
        /// Select all, select none and invert each walk flp_Content and change only ImageCard
        /// children, leaving any other control untouched.
        /// </summary>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            ImageCard imageCard;
            foreach (Control control in flp_Content.Controls)
            {
                if (control is ImageCard)
                {
                    imageCard = control as ImageCard;
                    imageCard.Checked = true;
                }
            }
        }
        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            ImageCard imageCard;
            foreach (Control control in flp_Content.Controls)
            {
                if (control is ImageCard)
                {
                    imageCard = control as ImageCard;
                    imageCard.Checked = false;
                }
            }
        }
        /// <summary>
        /// Flips each card's state, so with two of five cards checked, the other three end up
        /// checked.
        /// </summary>
        private void btnReSelect_Click(object sender, EventArgs e)
        {
            ImageCard imageCard;
            foreach (Control control in flp_Content.Controls)
            {
                if (control is ImageCard)
                {
                    imageCard = control as ImageCard;
                    imageCard.Checked = !imageCard.Checked;
                }
            }
        }
    }
}
