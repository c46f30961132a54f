/*
 * Hosts a community website in an embedded browser and turns certain links it follows into local
 * actions for a connected phone. The Navigating and NewWindow handlers pass each address to
 * HandleUrl, which attaches the login cookie to the service object and matches "action=" markers
 * to image upload, wallpaper, picture copy, music play or download, novel download, calendar and
 * memo dialogs, and invitations; a true result cancels the browser's own navigation. Downloads go
 * through the shared Http object, whose progress events and the browser's both drive the same
 * progress bar. SwitchView toggles between the browser panel and a photo panel that hosts the
 * embedded upload form, and currentView records which one is shown. Other features are reached by
 * loading forms from assemblies in the Dlls folder and calling their members by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Web;
using System.Diagnostics;

using PriviZo.SDK.NetServices;
using PriviZo.SDK.Utility;
using PriviZo.Mobile.iPhone;
using PriviZo.Windows.Forms;
using PriviZo.Windows.Controls;

namespace PriviZo.Functions.NetCommunity
{
    public partial class NetCommunityForm : ndGuiBaseForm
    {
        /// <summary>
        /// Service, FTP and httpClass live for the whole form; Service and FTP are handed to each
        /// ImageCardListForm, so login state and the FTP connection made in InitControls are shared
        /// with it.
        /// </summary>
        private ServiceHelper Service = new ServiceHelper();
        private FtpHelper FTP = new FtpHelper();
        private Http httpClass = new Http();

        /// <summary>
        /// currentView stays -1 until the first SwitchView call; InvokeUploadImage treats only 0
        /// (browser shown) as ready, so a request before that shows the busy message.
        /// </summary>
        private iPhoneInterface ndMobile;
        private int currentView = -1;
        /// <summary>
        /// Replaced with a new instance on every GoToUrl call that reaches the network branch.
        /// </summary>
        BackgroundWorker worker = new BackgroundWorker();

        private delegate void ThreadInvokeDelegate();

        public NetCommunityForm(iPhoneInterface iPhone, ResourceInterface iResource)
        {
            // The phone and resource interfaces are stored before InitializeComponent, so every
            // later use of ndMobile and ndResource sees them.
            ndMobile = iPhone;
            ndResource = iResource;
            InitializeComponent();
        }

        public void InvokeUploadImage(List<string> imageFileList)
        {
            // A value of 1 means an upload form is already embedded, so a second batch is refused
            // with a message.
            if (currentView == 0)
            {
                // When already logged in, the upload form is shown at once.
                if (Service.IsLogin)
                {
                    PrepareUploadImage(imageFileList);
                }
                else
                {
                    // The pending list is parked in the browser's Tag; after the login page
                    // navigates on, HandleUrl sees Service.IsLogin with a non-null Tag and calls
                    // PrepareUploadImage, which clears the Tag again.
                    myBrowser.Tag = imageFileList;
                    // ReturnUrl is the escaped form of "../pic/list.aspx", so the site returns to
                    // the picture list after login.
                    myBrowser.Url = new Uri(NetUtility.GetQueryValue("BaseUrl")
                        + String.Format("Users/Login.aspx?MobileKey={0}&pn=iphone&pv={1}&lang={2}&91ver={3}&ReturnUrl=..%2fpic%2flist.aspx",
                        ndMobile.Serial, ndMobile.Version, ndResource.Language.CurrentLanguage,
                        FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion));
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("NetCommunity.Message.UploadingImage"),
                    ndResource.Language.GetString("Common.Message.Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        protected override void InitControls()
        {
            // The base form's setup runs first, then the FTP link is opened only if not already
            // connected, with the server, name and password read by NetUtility.GetQueryValue.
            base.InitControls();

            FTP.InitFtpComponent();
            if (!FTP.IsConnected)
            {
                FTP.Connect(NetUtility.GetQueryValue("FtpServer"), NetUtility.GetQueryValue("FtpName"), NetUtility.GetQueryValue("FtpPws"));
            }

            // Subscribed before the first navigation so downloads started by any later link update
            // the progress bar.
            httpClass.ProgressChanged += new Http.ProgressChangedEventHandler(httpClass_ProgressChanged);
            // The first page is the login page, tagged with the phone serial, phone version,
            // current language and this program's file version.
            GoToUrl(NetUtility.GetQueryValue("BaseUrl")
                + String.Format("Users/Login.aspx?MobileKey={0}&pn=iphone&pv={1}&lang={2}&91ver={3}",
                ndMobile.Serial, ndMobile.Version, ndResource.Language.CurrentLanguage,
                FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion));
        }

        protected override void SetInterface()
        {
            base.SetInterface();

            // Text
            Text = ndResource.Language.GetString("NetCommunity.Text");
            // The exit button's caption replaces the placeholder text set in the designer.
            btn_exit.ndText = ndResource.Language.GetString("Common.Button.Exit");
        }

        /// <summary>
        /// Http progress events may arrive on another thread; the check marshals the same update
        /// onto the UI thread with Invoke and returns, so the code after the if runs only when
        /// already on the UI thread.
        /// </summary>
        private void httpClass_ProgressChanged(object sender, DownLoadEventArgs e)
        {
            if (InvokeRequired)
            {
                ThreadInvokeDelegate UpdateContentDelegate = delegate()
                {
                    // While fewer bytes than the total have arrived the bar shows bytes received
                    // out of the total; once ReceiveLength reaches or passes Length, for example
                    // 5000 of 5000, the bar is hidden.
                    if (e.ReceiveLength < e.Length)
                    {
                        ndProgress.Visible = true;
                        ndProgress.Maximum = e.Length;
                        ndProgress.Value = e.ReceiveLength;
                    }
                    else
                    {
                        ndProgress.Visible = false;
                    }
                };
                Invoke(UpdateContentDelegate);
                return;
            }

            if (e.ReceiveLength < e.Length)
            {
                ndProgress.Visible = true;
                ndProgress.Maximum = e.Length;
                ndProgress.Value = e.ReceiveLength;
            }
            else
            {
                ndProgress.Visible = false;
            }
        }
        #region scenario functions
        
        public void OpenAlbum()
        {
            // Same login address as InvokeUploadImage, but with the language's LangName; it goes
            // straight to the browser without the checks done in GoToUrl.
            myBrowser.Url = new Uri(NetUtility.GetQueryValue("BaseUrl")
                + String.Format("Users/Login.aspx?MobileKey={0}&pn=iphone&pv={1}&lang={2}&91ver={3}&ReturnUrl=..%2fpic%2flist.aspx",
                ndMobile.Serial, ndMobile.Version, ndResource.Language.CurrentLanguage.LangName,
                FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion));
        }
        
        /// <summary>
        /// Lets the user pick several images; cancelling the dialog does nothing, and a confirmed
        /// pick is handed on as a list of full paths.
        /// </summary>
        private void DoUploadImage()
        {
            List<string> imageFileList = new List<string>();

            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The localized format string receives the extension list, which must keep the
            // "description|pattern" shape that the Filter property needs.
            openFileDialog.Filter = String.Format(ndResource.Language.GetString("Common.Type.SupportFileType"), "(*.jpg;*.bmp;*.gif;*.png)|*.jpg;*.bmp;*.gif;*.png");
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in openFileDialog.FileNames)
                    imageFileList.Add(fileName);

                PrepareUploadImage(imageFileList);
            }
        }

        /// <summary>
        /// Returns false and changes nothing for a null or empty list; otherwise swaps in the photo
        /// panel and embeds the upload form in it.
        /// </summary>
        private bool PrepareUploadImage(List<string> imageFileList)
        {
            if (imageFileList != null && imageFileList.Count > 0)
            {
                SwitchView(1);
                // The form gets the shared service and FTP objects plus UploadImageCompleted as
                // its callback, which is how control returns here when the upload ends.
                ImageCardListForm icardFrm = new ImageCardListForm(Service, FTP, new ImageCardListForm.UploadImageCallBack(UploadImageCompleted), ndMobile, ndResource);
                // TopLevel must be false before Parent is set, because a top-level form cannot be
                // a child control; its size is then copied from pnlPhoto, which SwitchView(1) has
                // just docked to fill.
                icardFrm.TopLevel = false;
                icardFrm.Parent = pnlPhoto;
                icardFrm.Location = new Point(0, 0);
                icardFrm.Size = icardFrm.Parent.Size;
                icardFrm.Show();
                icardFrm.LoadImage(imageFileList);
                // Clearing the Tag stops HandleUrl from starting the same pending upload again on
                // a later navigation.
                myBrowser.Tag = null;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Called back by the upload form when it ends; it closes that form, brings the browser
        /// back and calls the page's own "Go" script with a relative album address.
        /// </summary>
        private void UploadImageCompleted(ImageCardListForm icardFrm, bool success, string albumId)
        {
            icardFrm.Close();
            SwitchView(0);
            string url = "";
            if (success)
            {
                // On success the album id is included, for example aid=12, so the page opens that
                // album; on failure the album page opens without an id.
                url = "../Pic/Album.aspx?aid={0}&lang={1}&91ver={2}";
                url = String.Format(url, albumId, ndResource.Language.CurrentLanguage.LangName, FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion);
                myBrowser.Document.InvokeScript("Go", new object[] { url });
            }
            else
            {
                url = "../Pic/Album.aspx?lang={0}&91ver={1}";
                url = String.Format(url, ndResource.Language.CurrentLanguage.LangName, FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion);
                myBrowser.Document.InvokeScript("Go", new object[] { url });
            }
        }

        /// <summary>
        /// Does nothing for a null or empty source; otherwise downloads the image to a temp file
        /// named by the current time to the second and passes the image to the wallpaper module.
        /// </summary>
        private void SetWallPaper(string src)
        {
            if (!string.IsNullOrEmpty(src))
            {
                // The time stamp gives names such as 20240101120000.jpg, so two calls in the same
                // second share one path.
                string imagePath = Folder.TempFolder + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

                if (httpClass.DownLoadFile(src, imagePath))
                {
                    System.Drawing.Image picture = Common.GetImageFormFile(imagePath);

                    if (picture != null)
                    {
                        // The Wallpaper_Entry class is loaded from Dlls\Wallpaper.dll with the
                        // phone and resource objects, and its setWallpaper is called by name with
                        // this form and the image.
                        object ndWallpaper = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory
                                + "Dlls\\Wallpaper.dll", "Wallpaper_Entry",
                                new object[] { ndMobile, ndResource });

                        if (ndWallpaper != null)
                        {
                            Common2.ndCallByName(ndWallpaper, "setWallpaper",
                                    Common2.enmCallType.Method, new object[] {this, picture});
                        }
                    }
                }
                else
                {
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // DownLoadFile raised progress events that showed the bar; it is hidden here
                // whether the download worked or not.
                ndProgress.Visible = false;
            }
        }

        /// <summary>
        /// Downloads one picture and hands it to the photos module, which takes a list even for a
        /// single file.
        /// </summary>
        private void CopyToiPhone(string src)
        {
            if (!string.IsNullOrEmpty(src))
            {
                string tempSavePath = Folder.TempFolder + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

                if (httpClass.DownLoadFile(src, tempSavePath))
                {
                    List<string> filelist = new List<string>();
                    filelist.Add(tempSavePath);
                    object myWindow = null;
                    // An open PhotosForm is found by type name and activated, so a second window
                    // is not opened; only if none is open is one loaded from Dlls\Photos.dll and
                    // shown.
                    foreach (Form frm in Application.OpenForms)
                    {
                        if (frm.GetType().Name == "PhotosForm")
                        {
                            frm.Activate();
                            myWindow = frm;
                            break;
                        }
                    }

                    if (myWindow == null)
                    {
                        myWindow = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory
                                + "Dlls\\Photos.dll", "PhotosForm",
                                new object[] { ndMobile, ndResource });
                        Common2.ndCallByName(myWindow, "Show", Common2.enmCallType.Method, new object[] { });
                    }

                    // Checked again because loading the module may yield null, in which case the
                    // picture stays in the temp folder.
                    if (myWindow != null)
                    {
                        Common2.ndCallByName(myWindow, "UploadPhotos",
                                Common2.enmCallType.Method, new object[] { filelist });
                    }
                }
                else
                {
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                ndProgress.Visible = false;
            }
        }

        /// <summary>
        /// Plays a track without saving it by opening a MusicBox with the shared service and the
        /// track details.
        /// </summary>
        public void DoAudition(string src, string singer, string album, string title)
        {
            MusicBox mb = new MusicBox(ndMobile
                                        , ndResource
                                        , Service
                                        , src
                                        , singer
                                        , album
                                        , title);
            mb.Show();
        }
        private void DoDownLoadMusic(string src, string singer, string album, string title)
        {
            // The link from the page points to an HTML page, not the audio file; FetchUrl reads
            // the real address out of it and returns an empty string on any failure.
            string musicUrl = FetchUrl(src);
            if (musicUrl != string.Empty)
            {
                string tempSavePath = "";
                try
                {
                    // The temp name is the decoded file name of the music address, made legal for
                    // Windows; if that throws, a fresh temp file name with ".tmp" changed to
                    // ".mp3" is used instead.
                    tempSavePath = Path.GetTempPath() + Common.GetLegalWinPath(Path.GetFileName(HttpUtility.UrlDecode(musicUrl, Encoding.Default)));
                }
                catch
                {
                    tempSavePath = Path.GetTempFileName().Replace(".tmp", ".mp3");
                }

                if (httpClass.DownLoadFile(musicUrl, tempSavePath))
                {
                    // Phones with VersionNumber 300 or above get a save dialog; lower versions go
                    // to the iPod module.
                    if (ndMobile.VersionNumber >= 300)
                    {
                        //保存本地
                        SaveToLocal(tempSavePath, singer, album, title);
                    }
                    else
                    {
                        AddToiPod(tempSavePath, singer, album, title);
                    }
                }
                else
                {
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"),
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Builds "singer-title.ext" from the names and the temp file's extension, for example
        /// singer "A", title "B" and "x.mp3" give "A-B.mp3"; with no singer it is just "B.mp3".
        /// </summary>
        private string GetFileName(string tempSavePath, string singer, string title)
        {
            string filename = "";

            try
            {
                title = Common.GetLegalWinName(title);
                // The return value is unused; the call is there so that an exception moves to the
                // catch, which replaces the title with the bare name of a new temp file.
                Path.GetFileName(title);
            }
            catch
            {
                title = Path.GetFileNameWithoutExtension(Path.GetTempFileName());
            }
            
            if (!string.IsNullOrEmpty(singer))
            {
                try
                {
                    filename = Common.GetLegalWinName(singer) + "-" + title
                        + Path.GetExtension(tempSavePath);
                    // Same check for the combined name; on an exception the singer is dropped and
                    // only title plus extension is used.
                    Path.GetFileName(filename);
                }
                catch
                {
                    filename = title + Path.GetExtension(tempSavePath);
                }
            }
            else
            {
                filename = title + Path.GetExtension(tempSavePath);
            }
            return filename;
        }

        /// <summary>
        /// Offers the built name in a save dialog and moves the downloaded temp file to the chosen
        /// place.
        /// </summary>
        private void SaveToLocal(string tempSavePath, string singer, string album, string title)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "All Files(*.*)|*.*";
            
            sfd.FileName = GetFileName(tempSavePath, singer, title);
            
            if (DialogResult.OK == sfd.ShowDialog())
            {
                // An existing target is removed first because File.Copy without the overwrite flag
                // throws when the file exists; a failed delete is ignored and the copy then
                // reports the error.
                if (File.Exists(sfd.FileName))
                    try
                    {
                        File.Delete(sfd.FileName);
                    }
                    catch { }

                try
                {
                    File.Copy(tempSavePath, sfd.FileName);
                    // The temp file is deleted only after the copy succeeded; if the copy throws,
                    // the temp file stays and the message is shown.
                    File.Delete(tempSavePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Needs a connected phone below VersionNumber 300; otherwise it shows a not-connected or
        /// version message and returns.
        /// </summary>
        private void AddToiPod(string filePath, string singer, string album, string title)
        {

            if (ndMobile != null && ndMobile.IsConnected)
            {
                if (ndMobile.VersionNumber >= 300)
                {
                    MessageBox.Show(ndResource.Language.GetString("iPod.Message.Version"),
                                    ndResource.Language.GetString("Common.Message.Info"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                    return;
                }

                // Reuses an open iPodForm if one exists, else loads it from Dlls\iPod.dll and
                // shows it, as CopyToiPhone does for photos.
                object iPod = null;
                foreach (Form frm in Application.OpenForms)
                {
                    if (frm.GetType().Name == "iPodForm")
                    {
                        frm.Activate();
                        iPod = frm;
                        break;
                    }
                }

                if (iPod == null)
                {
                    iPod = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\iPod.dll",
                           "iPodForm", new object[] { ndMobile, ndResource });
                    Common2.ndCallByName(iPod, "Show", Common2.enmCallType.Method, new object[] { });
                }

                if (iPod != null)
                {
                    // The media is passed as one string with every field after a "?", for example
                    // "?url=C:\t\a.mp3?title=B?album=C?artist=A".
                    Common2.ndCallByName(iPod, "UploadMedia",
                                Common2.enmCallType.Method,
                                new object[] { string.Format("?url={0}?title={1}?album={2}?artist={3}", filePath, title, album, singer) });
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"),
                                ndResource.Language.GetString("Common.Message.Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Maps a character to a position from 1 to 62: 'a'-'z' give 1-26, '0'-'9' give 27-36 ('0'
        /// is 48, 48-21=27), 'A'-'Z' give 37-62 ('A' is 65, 65-28=37); any other character gives
        /// -1.
        /// </summary>
        private int GetCharCode(char ch)
        {
            int result = -1;
            if (ch >= 'a' && ch <= 'z')
            {
                result = ch - 96;
            }
            else if (ch >= '0' && ch <= '9')
            {
                result = ch - 21;
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
                result = ch - 28;
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Inverse of GetCharCode for positions 1 to 62; any other position, including 0 or 63,
        /// returns a space.
        /// </summary>
        private char GetChar(int pos)
        {
            char result = ' ';
            if (pos >= 1 && pos <= 26)
            {
                result = (char)(pos + 96);
            }
            else if (pos >= 27 && pos <= 36)
            {
                result = (char)(pos + 21);
            }
            else if (pos >= 37 && pos <= 62)
            {
                result = (char)(pos + 28);
            }
            return result;
        }

        /// <summary>
        /// Downloads the page at url, takes the text between the "var F=" and ",H=" markers, and
        /// shifts its letters and digits back to give the real address; returns an empty string if
        /// a marker is missing or anything throws.
        /// </summary>
        private string FetchUrl(string url)
        {
            string resultUrl = string.Empty;
            try
            {
                string html = "";
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.Default))
                {
                    html = sr.ReadToEnd();
                }

                // The begin offset skips the six marker characters plus one more, and end stops
                // one before ",H="; the bounds skip one character at each end of the value.
                int begin = html.IndexOf("var F=") + 7;
                int end = html.IndexOf(",H=", begin) - 1;
                // IndexOf returns -1 when a marker is missing, which makes begin 6 (-1+7) or end
                // -2 (-1-1); either case leaves the result empty.
                if (!(begin == 6 || end == -2))
                {
                    html = html.Substring(begin, end - begin);
                    StringBuilder temp = new StringBuilder();
                    // The shift is chosen so the first character becomes position 8, 'h'; for
                    // example a first character 'k' (11) gives t = 8-11 = -3.
                    int t2 = 8;
                    int t1 = GetCharCode(html[0]);
                    if (t1 != -1)
                    {
                        int t = t2 - t1;
                        int result = -1;
                        foreach (char ch in html.ToCharArray())
                        {
                            result = GetCharCode(ch);
                            if (result != -1)
                            {
                                // A negative position wraps around the 62 places: with t = -3, 'b'
                                // (2) gives -1, so 62-1 = 61, which is 'Y'; characters outside the
                                // table, such as ':' or '/', are copied unchanged.
                                if ((result + t) < 0)
                                {
                                    temp.Append(GetChar(62 + result + t));
                                }
                                else
                                {
                                    temp.Append(GetChar(result + t));
                                }
                            }
                            else
                            {
                                temp.Append(ch);
                            }
                        }
                        resultUrl = temp.ToString();
                    }
                }
            }
            catch { }
            return resultUrl;
        }

        /// <summary>
        /// Reads the sender name, the target mobile and a guid from the query of the clicked link
        /// and opens the SMS dialog with a localized message.
        /// </summary>
        private void DoInvitation(string url)
        {
            // Only the sender name is URL-decoded, using the system default encoding.
            string from = HttpUtility.UrlDecode(NetUtility.GetQueryValue(url, "fromname"), Encoding.Default);
            string to = NetUtility.GetQueryValue(url, "mobile");
            string guid = NetUtility.GetQueryValue(url, "guid");
            string msg = string.Format(ndResource.Language.GetString("WebSite.Message.SendMessage"), from);
            int id;
            if (DialogResult.OK == SendMSM.ShowDialog(ndMobile, ndResource, from, to, msg, out id))
            {
                // After the dialog returns OK with an id, a check code is made from a fixed key,
                // the id and the guid by NetUtility.MD5Encrypt and sent with the id to
                // Service.InviteStatic.
                string checkCode = NetUtility.MD5Encrypt("INVITATION-CHECK-KEY-PLACEHOLDER" + id + guid);
                Service.InviteStatic(id, checkCode);
            }
        }

        /// <summary>
        /// Downloads a book into the temp folder under its own name and opens the books module's
        /// AddForm with the saved path; an empty source does nothing.
        /// </summary>
        private void DoDownNovel(string src, long bookId, string bookName)
        {
            if (!string.IsNullOrEmpty(src))
            {
                string tempSavePath = Folder.TempFolder;

                if (!string.IsNullOrEmpty(bookName))
                {
                    try
                    {
                        // The name is made legal and cut to its file-name part; if that throws,
                        // the name is cleared and falls to the default below.
                        bookName = Path.GetFileName(Common.GetLegalWinName(bookName));
                    }
                    catch
                    {
                        bookName = string.Empty;
                    }
                }

                // Names that are empty or made only of dots and spaces, such as "..", become "No
                // Name".
                if (string.IsNullOrEmpty(bookName) || bookName.Trim('.', ' ').Length == 0)
                {
                    bookName = "No Name";
                }

                try
                {
                    // The extension comes from the source address, so "x" with src ending "a.txt"
                    // gives TempFolder + "x.txt"; ".txt" is used only if reading the extension
                    // throws.
                    tempSavePath = tempSavePath + bookName + Path.GetExtension(src);
                }
                catch
                {
                    tempSavePath = tempSavePath + bookName + ".txt";
                }

                if (httpClass.DownLoadFile(src, tempSavePath))
                {
                    // Recording the download history and opening the books form are each wrapped
                    // separately, so a failure in either is ignored and does not stop the other or
                    // the progress-bar reset.
                    try
                    {
                       Service.AddDownNovelHistory(bookId);
                    }
                    catch { }

                    try
                    {
                        object iBook = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory
                           + "Dlls\\Books.dll", "AddForm",
                           new object[] { ndMobile, ndResource, string.Empty, tempSavePath });

                        if (iBook != null)
                        {
                            Common2.ndCallByName(iBook, "Show",
                               Common2.enmCallType.Method, new object[] { });
                        }
                    }
                    catch { }

                }
                else
                {
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                ndProgress.Visible = false;
            }
        }

        /// <summary>
        /// Calls the public static CalendarListForm.ShowDialogForWeb from Dlls\Calendar.dll by
        /// reflection; the final true argument is what separates this from DoImportCalendar, which
        /// passes false.
        /// </summary>
        private void DoExportCalendar()
        {
            Assembly ass = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Calendar.dll");
            if (ass != null)
            {
                Type t = ass.GetType("PriviZo.Functions.Calendar.CalendarListForm");
                if (t != null)
                {
                    object ret = t.InvokeMember("ShowDialogForWeb",
                        BindingFlags.InvokeMethod |
                        BindingFlags.Public |
                        BindingFlags.Static,
                        null,
                        null,
                        new object[] { this,
                                        ndMobile,
                                        ndResource,
                                        Service,
                                        true});
                    // The cast sits inside the try because a null or non-DialogResult return would
                    // throw; that case, like any other error, is ignored.
                    try
                    {
                        if (DialogResult.OK == (DialogResult)ret)
                        {
                            MessageBox.Show(ndResource.Language.GetString("WebSite.Message.ExportComplete"), ndResource.Language.GetString("Common.Message.Info"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Same reflective call with false; on OK the page's "Go" script moves the browser to the
        /// calendar index so the imported entries are shown.
        /// </summary>
        private void DoImportCalendar()
        {
            Assembly ass = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Calendar.dll");
            if (ass != null)
            {
                Type t = ass.GetType("PriviZo.Functions.Calendar.CalendarListForm");
                if (t != null)
                {
                    object ret = t.InvokeMember("ShowDialogForWeb",
                        BindingFlags.InvokeMethod |
                        BindingFlags.Public |
                        BindingFlags.Static,
                        null,
                        null,
                        new object[] { this,
                                        ndMobile,
                                        ndResource,
                                        Service,
                                        false});
                    try
                    {
                        if (DialogResult.OK == (DialogResult)ret)
                        {
                            string url = "../Calendar/Index.aspx?lang={0}&91ver={1}";
                            url = String.Format(url, ndResource.Language.CurrentLanguage.LangName, FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion);
                            myBrowser.Document.InvokeScript("Go", new object[] { url });
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Calls NoteListForm.ShowDialog from Dlls\Notes.dll with true; nothing is done with an OK
        /// result.
        /// </summary>
        private void DoImportFlashMemo()
        {
            Assembly ass = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Notes.dll");
            if (ass != null)
            {
                Type t = ass.GetType("PriviZo.Functions.Notes.NoteListForm");
                if (t != null)
                {
                    object ret = t.InvokeMember("ShowDialog",
                        BindingFlags.InvokeMethod |
                        BindingFlags.Public |
                        BindingFlags.Static,
                        null,
                        null,
                        new object[] { this,
                                        ndMobile,
                                        ndResource,
                                        Service,
                                        true});
                    try
                    {
                        if (DialogResult.OK == (DialogResult)ret)
                        {

                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Calls NoteListForm.ShowDialog with false; on OK the browser is sent to the record page
        /// through the page's "Go" script.
        /// </summary>
        private void DoExportFlashMemo()
        {
            Assembly ass = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Notes.dll");
            if (ass != null)
            {
                Type t = ass.GetType("PriviZo.Functions.Notes.NoteListForm");
                if (t != null)
                {
                    object ret = t.InvokeMember("ShowDialog",
                        BindingFlags.InvokeMethod |
                        BindingFlags.Public |
                        BindingFlags.Static,
                        null,
                        null,
                        new object[] { this,
                                        ndMobile,
                                        ndResource,
                                        Service,
                                        false});
                    try
                    {
                        if (DialogResult.OK == (DialogResult)ret)
                        {
                            string url = "../record/Default.aspx?lang={0}&91ver={1}";
                            url = String.Format(url, ndResource.Language.CurrentLanguage.LangName, FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion);
                            myBrowser.Document.InvokeScript("Go", new object[] { url });
                        }
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region navigation functions

        /// <summary>
        /// Always shows the browser panel first; a missing phone connection gives a message, and a
        /// missing network writes a local HTML notice instead of loading the address.
        /// </summary>
        private void GoToUrl(string url)
        {
            SwitchView(0);
            if (ndMobile != null && ndMobile.IsConnected)
            {
                try
                {
                    if (!Common.NetworkIsAvailable())
                    {
                        myBrowser.Url = new System.Uri("about:blank");
                        // The blank page is loaded and a new document opened before DocumentText
                        // is set, so the notice replaces whatever was shown.
                        myBrowser.Document.OpenNew(false);
                        myBrowser.DocumentText = "<html><head></head><body bgcolor=#202020><br /><br /><div align=center style='color:white'>Cannot connect to our website.</div></body></html>";
                    }
                    else
                    {
                        // A running worker is asked to cancel and given a second before a new one
                        // is made.
                        if (worker.IsBusy)
                        {
                            worker.CancelAsync();
                            System.Threading.Thread.Sleep(1000);
                        }

                        // A new worker for each address, so the handlers of earlier ones do not run
                        // again; the browser is set on its own thread.
                        worker = new BackgroundWorker();
                        worker.DoWork += new DoWorkEventHandler(delegate(object sender, DoWorkEventArgs e)
                        {
                            try
                            {
                                // The Url is set inside myBrowser.Invoke, since the worker runs
                                // off the UI thread; failures there are swallowed.
                                myBrowser.Invoke(new MethodInvoker(delegate { myBrowser.Url = new System.Uri(url); }));
                            }
                            catch { }
                        });
                        worker.RunWorkerAsync();
                    }
                }
                catch { }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"),
                    ndResource.Language.GetString("Common.Message.Info"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Type 1 shows only the photo panel and any other value shows only the browser panel; each
        /// visible panel is docked to fill the container, and the raw type is saved in currentView.
        /// </summary>
        private void SwitchView(int type)
        {
            switch (type)
            {
                case 1:
                    {
                        ndPnlBrower.Visible = false;

                        pnlPhoto.Visible = true;
                        pnlPhoto.Dock = DockStyle.Fill;

                        break;
                    }
                case 0:
                default:
                    {
                        pnlPhoto.Visible = false;

                        ndPnlBrower.Visible = true;
                        ndPnlBrower.Dock = DockStyle.Fill;
                        break;
                    }
            }
            currentView = type;
        }

        /// <summary>
        /// Returns true only when the address was handled here, which makes the callers cancel the
        /// browser's navigation or new window; false lets the browser go on.
        /// </summary>
        private bool HandleUrl(string url)
        {
            bool ret = false;

            if (!string.IsNullOrEmpty(url))
            {
                // Markers are matched on a lower-cased copy, while values such as source addresses
                // are cut from the original so their case is kept; both have the same length, so
                // an index found in one fits the other.
                string curUrl = url.ToLower();
                // Login pages are left to the browser and do not attach the cookie.
                if (curUrl.IndexOf("login.aspx") != -1)
                {
                }
                else
                {
                    // The login cookie is handed to the service before each check, so IsLogin and
                    // later service calls reflect the page's current login.
                    Service.AttachCookie(GetCookie(), NetUtility.GetQueryValue("Domain"));

                    //logined
                    if (Service.IsLogin && myBrowser.Tag != null)
                    {
                        PrepareUploadImage(myBrowser.Tag as List<string>);
                    }
                    else if (curUrl.Contains("?action=uploadpic"))
                    {
                        DoUploadImage();
                        ret = true;
                    }
                    else if (curUrl.Contains("action=setphonebg"))
                    {
                        //handle wallpaper
                        string src = string.Empty;
                        try
                        {
                            src = url.Substring(curUrl.IndexOf("http://"));
                        }
                        catch { }
                        SetWallPaper(src);
                        ret = true;
                    }
                    else if (curUrl.Contains("action=downtophone"))
                    {
                        //handle Picture
                        string src = string.Empty;
                        try
                        {
                            src = url.Substring(curUrl.IndexOf("http://"));
                        }
                        catch { }
                        CopyToiPhone(src);
                        ret = true;
                    }
                    else if (curUrl.Contains("action=musicbox"))
                    {
                        //handl Music
                        string src = string.Empty;
                        string singer = "";
                        string album = "";
                        string title = "";

                        try
                        {
                            // Both copies are decoded before the index is taken, so the embedded
                            // address and the singer, album and title after the first "?" come out
                            // unescaped.
                            string tempUrl = HttpUtility.UrlDecode(url);
                            curUrl = HttpUtility.UrlDecode(curUrl);
                            src = tempUrl.Substring(curUrl.IndexOf("http://"));
                            tempUrl = tempUrl.Substring(tempUrl.IndexOf("?") + 1);
                            singer = NetUtility.GetQueryValue(tempUrl,
                            "singer");
                            album = NetUtility.GetQueryValue(tempUrl,
                            "album");
                            title = NetUtility.GetQueryValue(tempUrl,
                            "title");
                        }
                        catch { }

                        // "&download=1" chooses saving the track; without it the track is only
                        // played.
                        if (curUrl.Contains("&download=1"))
                        {
                            DoDownLoadMusic(src, singer, album, title);
                        }
                        else
                        {
                            DoAudition(src, singer, album, title);
                        }
                        ret = true;
                    }
                    else if (curUrl.Contains("action=downnovel"))
                    {
                        string src = string.Empty;
                        string strBookName = string.Empty;
                        long bookId = -1;
                        try
                        {
                            // The book name is read from the lower-cased, decoded address, so it
                            // arrives lower-cased.
                            curUrl = HttpUtility.UrlDecode(curUrl);

                            src = HttpUtility.UrlDecode(url).Substring(curUrl.IndexOf("http://"));

                            try
                            {
                                string strPara = curUrl.Substring(curUrl.IndexOf("bookid="));
                                // TryParse sets bookId to 0 when the value is not a number; it
                                // stays -1 only if an exception comes before this line.
                                long.TryParse(NetUtility.GetQueryValue(strPara, "bookid"), out bookId);
                                strBookName = NetUtility.GetQueryValue(strPara, "bookname");
                            }
                            catch { }
                        }
                        catch { }
                        DoDownNovel(src, bookId, strBookName);
                        ret = true;
                    }
                    else if (curUrl.Contains("action=calendarex"))
                    {
                        DoExportCalendar();
                        ret = true;
                    }
                    else if (curUrl.Contains("action=calendarim"))
                    {
                        DoImportCalendar();
                        ret = true;
                    }
                    else if (curUrl.Contains("action=recordex"))
                    {
                        // "recordex" calls DoImportFlashMemo and "recordim" calls
                        // DoExportFlashMemo, so each marker reaches the method with the opposite
                        // name.
                        DoImportFlashMemo();
                        ret = true;
                    }
                    else if (curUrl.Contains("action=recordim"))
                    {
                        DoExportFlashMemo();
                        ret = true;
                    }
                    else if (curUrl.Contains("action=invitation"))
                    {
                        DoInvitation(url);
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Takes the LoginInfo value from the browser's cookies and falls back to the cookie
        /// container for the base address; the result always starts with "LoginInfo=", even when
        /// the value is empty.
        /// </summary>
        private string GetCookie()
        {
            string cookie = string.Empty;
            try
            {
                cookie = Common.GetValue(myBrowser.Document.Cookie, "LoginInfo", ';');
            }
            catch{}
            if (string.IsNullOrEmpty(cookie))
            {
                cookie = Common.GetUriCookieContainer(new Uri(NetUtility.GetQueryValue("BaseUrl")), "LoginInfo");
            }
            return "LoginInfo=" + cookie;
        }

        #endregion

        #region web browser
        /// <summary>
        /// The bar is made visible only once the browser reports a non-zero maximum; DoEvents lets
        /// it repaint during loading.
        /// </summary>
        private void myBrowser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (!ndProgress.Visible && e.MaximumProgress != 0)
            {
                ndProgress.Visible = true;
            }
            ndProgress.Maximum = e.MaximumProgress;
            ndProgress.Value = e.CurrentProgress;
            Application.DoEvents();
        }

        private void myBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The bar is filled, painted once, then hidden and reset to 0 for the next page.
            ndProgress.Value = ndProgress.Maximum;
            Application.DoEvents();

            ndProgress.Visible = false;
            ndProgress.Value = 0;

            try
            {
                // On a login page with exactly one frame, the account from the outer page's
                // "accountbyimei" element is copied into the frame's "username" field; any missing
                // element throws and is ignored.
                if (myBrowser.Url.ToString().ToLower().IndexOf("login.aspx") != -1 && myBrowser.Document.Window.Frames.Count == 1)
                {
                    string account = myBrowser.Document.GetElementById("accountbyimei").GetAttribute("value");
                    HtmlDocument innerDoc = myBrowser.Document.Window.Frames[0].Document;
                    innerDoc.GetElementById("username").SetAttribute("value", account);
                }
            }
            catch { }
        }

        private void myBrowser_NewWindow(object sender, CancelEventArgs e)
        {
            string url = string.Empty;
            try
            {
                // The new window's address is taken from the href of the focused element; without
                // one, the window opens as usual.
                url = ((WebBrowser)sender).Document.ActiveElement.GetAttribute("href");
            }
            catch { }

            if (!string.IsNullOrEmpty(url))
            {
                e.Cancel = HandleUrl(url);
            }
        }

        private void myBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string curUrl = e.Url.PathAndQuery;

            e.Cancel = HandleUrl(curUrl);
        }
        #endregion

        #region form control

        #endregion
    }
}
