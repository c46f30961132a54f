/*
 * Shows a music web page in a borderless window and pulls one download link out of a known element
 * once the page loads; until that link is found, the download and ringtone buttons stay disabled.
 * Both buttons share one temporary file path. On the first click a name in the temp folder is
 * chosen, any old file there is deleted, the file is downloaded with progress shown in
 * webProgress, the download is logged through the service, and the file is renamed after the
 * singer and title. Later clicks reuse that file while it still exists. The download button then
 * passes the file to a save dialog or a device upload form, and the ringtone button passes it to a
 * ringtone component loaded at run time.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.IO;
using PriviZo.SDK.Utility;

namespace PriviZo.Functions.NetCommunity
{
    public partial class MusicBox : PriviZo.Windows.Forms.ndGuiBaseForm
    {
        /// <summary>
        /// One client is shared by every download; its progress handler is attached in
        /// InitControls.
        /// </summary>
        private Http httpClass = new Http();

        string Url = string.Empty;
        /// <summary>
        /// Set only by myBrowser_DocumentCompleted, so it stays empty until the page's link has
        /// been found.
        /// </summary>
        string mp3url = string.Empty;
        /// <summary>
        /// Empty means no download has been tried yet or the last one failed; after a success it
        /// holds the renamed file's path.
        /// </summary>
        string tempSavePath = string.Empty;
        PriviZo.SDK.NetServices.ServiceHelper Service;
        string Singer = "";
        string Album = "";
        string Title = "";

        /// <summary>
        /// ndMobile is declared in the designer part; the fields are set before InitializeComponent
        /// builds the controls.
        /// </summary>
        public MusicBox(PriviZo.Mobile.iPhone.iPhoneInterface iPhone, PriviZo.Windows.Forms.ResourceInterface iResource, PriviZo.SDK.NetServices.ServiceHelper service, string url, string singer, string album, string title)
        {
            this.ndMobile = iPhone;
            this.ndResource = iResource;
            this.Service = service;

            Url = url;
            Singer = singer;
            Album = album;
            Title = title;
            InitializeComponent();
        }
        protected override void InitControls()
        {
            base.InitControls();

            // Re-enabled only when myBrowser_DocumentCompleted extracts a link.
            ndBtnSetRing.Enabled = false;
            ndBtnDownload.Enabled = false;

            httpClass.ProgressChanged += new PriviZo.SDK.Utility.Http.ProgressChangedEventHandler(httpClass_ProgressChanged);

            if (string.IsNullOrEmpty(Url))
            {
                myBrowser.Url = new Uri("about:blank");
            }
            else
            {
                // A malformed URL throws from the Uri constructor; it is ignored, so no page loads
                // and both buttons stay disabled.
                try
                {
                    myBrowser.Url = new Uri(Url);
                }
                catch
                {
                }
            }

        }
        protected override void SetInterface()
        {
            base.SetInterface();

            // Replaces the "#…" placeholder texts set in the designer with localized strings.
            this.Text = ndResource.Language.GetString("NetCommunity.MusicBox.Text");

            ndBtnSetRing.ndText = ndResource.Language.GetString("NetCommunity.Button.DownloadRingtone");
            ndBtnDownload.ndText = ndResource.Language.GetString("Common.MenuItem.Download");
            btn_exit.ndText= ndResource.Language.GetString("Common.Button.Exit");
        }
        private bool Download(string src, string savePath)
        {
            ndBtnSetRing.Enabled = false;
            ndBtnDownload.Enabled = false;
            webProgress.Visible = true;
            System.Windows.Forms.ProgressBar pb = null;
            // The call blocks the UI thread until it ends; pb is null, so progress reaches
            // webProgress only through the ProgressChanged event.
            bool boo = httpClass.DownLoadFile(src, savePath, pb, false);

            webProgress.Visible = false;
            ndBtnSetRing.Enabled = true;
            ndBtnDownload.Enabled = true;

            // A failure while logging the history is swallowed and does not change the returned
            // result.
            try
            {
                if (boo)
                {
                    Service.AddDownMusicHistory(Title, Singer, Album);
                }
            }
            catch
            {

            }
           
            return boo;

        }
        void httpClass_ProgressChanged(object sender, DownLoadEventArgs e)
        {
            webProgress.Maximum = e.Length;
            webProgress.Value = e.ReceiveLength;

            // If the form has been closed during the download, this asks the client to cancel the
            // transfer.
            e.Cancel = this.IsDisposed;
        }
        private void SetRing(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
            {
                // The component is loaded by reflection on every call and receives the device and
                // resource interfaces; if loading returns null, nothing happens.
                object RingtoneMaker = Common2.LoadClass(PriviZo.SDK.Utility.Folder.DllsFolder + "RingtoneMaker.dll", "RingtoneMaker_Entry", new object[] { this.ndMobile,this.ndResource});

                if (RingtoneMaker != null)
                {
                    // The button is disabled while OpenRing runs, and errors from the call are
                    // ignored.
                    ndBtnSetRing.Enabled = false;
                    try
                    {
                        Common2.ndCallByName(RingtoneMaker, "OpenRing", PriviZo.SDK.Utility.Common2.enmCallType.Method, new object[] { filePath });

                    }
                    catch
                    {
                    }
                    ndBtnSetRing.Enabled = true;
                }
            }
        }
        private void AddToiPod(string filePath)
        {

            if (this.ndMobile != null && ndMobile.IsConnected)
            {
                // Devices with a version number of 300 or higher get a save-to-disk dialog instead
                // of an upload.
                if (ndMobile.VersionNumber >= 300)
                {
                    this.SaveToLocal(filePath, Singer, Album, Title);
                    return;
                }
                object frmDev = null;
                FormCollection openForms = Application.OpenForms;

                // An open upload form is found by its type name and brought to the front, so a
                // second copy is not created.
                foreach (Form f in openForms)
                {
                    if (f.GetType().Name == "iPodForm")
                    {
                        f.Activate();
                        frmDev = f;
                        break;
                    }
                }
                if (frmDev == null)
                {
                   frmDev= Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\iPod.dll", "iPodForm", new object[] {this.ndMobile, this.ndResource });
                    Common2.ndCallByName(frmDev, "Show", Common2.enmCallType.Method, new object[] { });
                }

                if (frmDev != null)
                {
                    // All the fields are joined with '?', for example
                    // "?url=C:\t\B.mp3?title=B?album=X?artist=A".
                    Common2.ndCallByName(frmDev, "UploadMedia", Common2.enmCallType.Method, new object[] { string.Format("?url={0}?title={1}?album={2}?artist={3}", filePath, Title, Album, Singer) });
                }

            }
            else
            {
                MessageBox.Show(this.ndResource.Language.GetString("Common.Message.NotConnect"),this.ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        private void SaveToLocal(string tempSavePath,string singer, string album, string title)
        {
            try
            {
                string fileName = "";
                // For example, singer "A", title "B" and path "x.mp3" give "A-B.mp3"; with no
                // singer the name is "B.mp3". The tempSavePath parameter hides the field of the
                // same name.
                if (!string.IsNullOrEmpty(singer))
                {
                    fileName = singer + "-";
                }
                fileName += title + Path.GetExtension(tempSavePath);

                SaveFileDialog sd = new SaveFileDialog();
                sd.Filter = "All Files(*.*)|*.*";
                sd.FileName = fileName;
                if (DialogResult.OK == sd.ShowDialog())
                {
                    // An existing file at the chosen location is overwritten. Dialog and copy
                    // errors are swallowed.
                    File.Copy(tempSavePath, sd.FileName, true);
                }
            }
            catch
            {
            }
        }

        private void ndBtnSetRing_Click(object sender, EventArgs e)
        {
            // Without a connected device the click does nothing, and nothing is downloaded.
            if (this.ndMobile == null || !this.ndMobile.IsConnected)
            {
                return;
            }

            if (string.IsNullOrEmpty(tempSavePath))
            {
                try
                {
                    // Path.GetFileName throws on illegal path characters in the URL. In that case
                    // a random temp name with ".mp3" is used instead.
                    tempSavePath = Folder.TempFolder + Path.GetFileName(mp3url);
                }
                catch
                {
                    tempSavePath = Folder.TempFolder + Path.GetFileName(Path.GetTempFileName().Replace(".tmp", ".mp3"));
                }

                try
                {
                    // The old file is deleted so that the File.Exists check below leads to a new
                    // download.
                    if (System.IO.File.Exists(tempSavePath))
                    {
                        System.IO.File.Delete(tempSavePath);
                    }
                }
                catch
                {
                }

            }
            if (!System.IO.File.Exists(tempSavePath))
            {
                if (Download(mp3url, tempSavePath))
                {
                    tempSavePath=this.Rename(tempSavePath);
                    SetRing(tempSavePath);
                }
                else
                {
                    // Clearing the path makes the next click choose a fresh name and download
                    // again.
                    tempSavePath = string.Empty;

                    System.Windows.Forms.MessageBox.Show(this.ndResource.Language.GetString("Common.Message.LoadFail"), this.ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                SetRing(tempSavePath);
            }

        }
        /// <summary>
        /// For example, Singer "A", Title "B" and path "t\s.mp3" give "t\A_B.mp3". If Title is
        /// empty, TrimEnd turns "A_" into "A". Only names that include a singer pass through
        /// GetLegalWinName. If both Singer and Title are empty, or the move fails, the original
        /// path is returned.
        /// </summary>
        private string Rename(string path)
        {
            string newPath = path;
            try
            {
                string oldFileName = System.IO.Path.GetFileNameWithoutExtension(path);
                string newFileName = Title;
                if (!string.IsNullOrEmpty(Singer))
                {
                    newFileName = Singer + "_" + newFileName;
                    newFileName = newFileName.TrimEnd('_');
                    newFileName = PriviZo.SDK.Utility.Common.GetLegalWinName(newFileName);
                }
                
                if (!string.IsNullOrEmpty(newFileName))
                {
                    newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), newFileName + System.IO.Path.GetExtension(path));
                    try
                    {
                        string newFileName2 = System.IO.Path.GetFileName(newPath);
                        System.IO.File.Move(path, newPath);

                        // A move that leaves no file at the new path falls back to the old path.
                        if (!System.IO.File.Exists(newPath))
                        {
                            newPath = path;
                        }
                        
                    }
                    catch
                    {
                        newPath = path;
                        
                    }

                }
            }
            catch{}
            return newPath;

        }


        /// <summary>
        /// Unlike the ringtone button, this click does not check the device first; AddToiPod shows
        /// the "not connected" message only after the download has finished.
        /// </summary>
        private void ndBtnDownload_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tempSavePath))
            {
                

                try
                {
                    tempSavePath = Folder.TempFolder + Path.GetFileName(mp3url);
                }
                catch
                {
                    tempSavePath = Folder.TempFolder + Path.GetFileName(Path.GetTempFileName().Replace(".tmp", ".mp3"));
                }

                try
                {
                    if (System.IO.File.Exists(tempSavePath))
                    {
                        System.IO.File.Delete(tempSavePath);
                    }
                }
                catch
                {
                }

            }
            if (!System.IO.File.Exists(tempSavePath))
            {
                if (Download(mp3url, tempSavePath))
                {
                    tempSavePath = this.Rename(tempSavePath);
                    AddToiPod(tempSavePath);
                }
                else
                {
                    tempSavePath = string.Empty;

                    System.Windows.Forms.MessageBox.Show(this.ndResource.Language.GetString("Common.Message.LoadFail"), this.ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                AddToiPod(tempSavePath);
            }
        }

        private void myBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // DocumentCompleted can fire more than once, so the handler is removed before it
                // is added to keep a single subscription.
                this.myBrowser.Document.Window.Error -= new HtmlElementErrorEventHandler(Window_Error);
                this.myBrowser.Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);
                HtmlElement he = this.myBrowser.Document.GetElementById("musicbox_link_div");
                if (he != null)
                {
                    // The element is checked up to three times, pumping messages between tries,
                    // until it has exactly one child.
                    for (int i = 0; i < 3; i++)
                    {
                        if (he.Children.Count == 1)
                        {

                            // Lower-casing is used only to find the position, so the link keeps
                            // its original casing. For example, '<A HREF="s.mp3">' yields "s.mp3".
                            int beg = he.InnerHtml.ToLower().IndexOf("href=\"");

                            beg = beg + ("href=\"").Length;

                            int end = he.InnerHtml.IndexOf("\"", beg);

                            mp3url = he.InnerHtml.Substring(beg, end - beg);

                            ndBtnSetRing.Enabled = true;
                            ndBtnDownload.Enabled = true;

                            break;
                        }
                        Application.DoEvents();
                    }

                }
            }
            catch
            {
            }
        }

        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Marking script errors as handled keeps the browser from showing its own error
            // dialog.
            e.Handled = true;
        }

    }
}
