/*
 * Runs the wallpaper window for a connected iPhone, which has a web tab, a phone tab and an
 * optional random tab. On start, InitControls empties two temp folders and copies the phone's
 * wallpaper thumbnails, plus the big pictures that lack one or are system pictures, into them. It
 * then starts PaperBackgroundLoad to fetch the remaining big files on a worker thread, and lists
 * each thumbnail with its big file name as the item Tag. Pictures added from files, the clipboard,
 * the web page or the random list all go through addNewImg or btnMoveToiPhone_Click, which write a
 * big PNG and a thumbnail locally and copy both to the phone. Browser navigations are intercepted
 * by URL marker to preview, download or send an SMS, and currentImagePath, currentNetworkImagePath
 * and currentImageUrl carry the chosen picture between those handlers and the Set button, which
 * uploads it as the lock background, updates a settings file on the phone and restarts it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Web;

using PriviZo.Mobile.iPhone;
using PriviZo.Windows.Forms;
using PriviZo.Windows.Controls;
using PriviZo.Functions.Wallpaper.Properties;
using PriviZo.Functions.ImageEdit;
using PriviZo.SDK.Utility;
using PriviZo.SDK.NetServices;


namespace PriviZo.Functions.Wallpaper
{
    public partial class Wallpaper : ndGuiBaseForm
    {
        /// <summary>
        /// 浏览器请求类型标识
        /// </summary>
        private const string IDENTIFY_DOWNLOAD = "action=readfile";
        /// <summary>
        /// Both markers are matched as substrings of the lowercased navigation URL in
        /// webBrowser_Navigating, so they must stay lowercase to match at all; a URL holding both
        /// runs both branches.
        /// </summary>
        private const string IDENTIFY_PREVIEW = "action=preview";
        /// <summary>
        /// This is the Win32 list-view message that sets the spacing between icons in large-icon
        /// view; InitControls sends it to both lists.
        /// </summary>
        private const int LVM_SETICONSPACING  = 0x1035;
        /// <summary>
        /// This is the side length in pixels of every thumbnail: the shared image list, the
        /// thumbnails made for both lists and the thumbnail files saved next to each big picture
        /// all use it.
        /// </summary>
        private const int IMAGESIZE           = 75;

        /// <summary>
        /// This is a direct user32 SendMessage import; this form uses it to send LVM_SETICONSPACING
        /// to the two list views' window handles.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// This is the phone connection; every read, write and delete on the phone's wallpaper and
        /// lock-background folders goes through it.
        /// </summary>
        private iPhoneInterface ndMobile;
        /// <summary>
        /// The timer polls the clipboard so btnPaste is enabled only while it holds an image.
        /// InitControls replaces it once loading ends, and OnFormClosed disposes whichever one is
        /// current.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// This is set when the Set button asks the web page to start a download.
        /// webBrowser_Navigating sees it on the next download URL, clears it and finishes setting
        /// the wallpaper instead of adding a new picture.
        /// </summary>
        private bool triggedBySetWallPaper;

        /// <summary>
        /// The table maps file names to known sizes and is filled by initPicInfo. checkPicSize
        /// compares the phone's file size with the matching entry to tell whether a numbered file
        /// is a system picture.
        /// </summary>
        private Dictionary<string, long> systemPicInfo = new Dictionary<string, long>();
        /// <summary>
        /// This is the local folder for thumbnail files with names ending in ".thumbnail.png";
        /// DisplayPhoto builds the phone tab from its contents alone.
        /// </summary>
        private string smallWallpaperPath              = Folder.TempFolder + "smallWallpaper" + Path.DirectorySeparatorChar;
        /// <summary>
        /// This is the local folder for full-size pictures, named by the big name each phone-tab
        /// item holds in its Tag. PaperBackgroundLoad writes here from a worker thread while the UI
        /// thread reads and writes it too.
        /// </summary>
        private string bigWallpaperPath                = Folder.TempFolder + "bigWallpaper" + Path.DirectorySeparatorChar;
        /// <summary>
        /// This is the path of the picture in the preview panel. For phone-tab items it is
        /// bigWallpaperPath plus the Tag; for random items it is the Tag itself, which is already a
        /// full path.
        /// </summary>
        private string currentImagePath                = string.Empty;
        private Size thumbnailSize                     = new Size(IMAGESIZE, IMAGESIZE);
        /// <summary>
        /// The flag selects between the two download branches in lvwWallpaper_Click; InitControls
        /// clears it only around the first automatic click.
        /// </summary>
        private bool isShowPreviewWaitForm             = true;
        /// <summary>
        /// This stays true while InitControls runs, so EnableControls does not auto-click the first
        /// item before loading has finished.
        /// </summary>
        private bool isInitControl                     = true;
        private string strRingWallerSettingPath        = "/var/mobile/Library/Preferences/RingWallerSetting.ini";
        /// <summary>
        /// This is the URL of the last previewed web picture. While it is non-empty on the web tab,
        /// Set hands the download to the page instead of using the local file.
        /// </summary>
        private string currentImageUrl                 = string.Empty;
        /// <summary>
        /// The list holds the URLs whose navigation is being handled now. webBrowser_Navigating
        /// calls Application.DoEvents, so the browser can raise the same navigation again before
        /// the first call finishes; a URL already in the list is cancelled.
        /// </summary>
        private List<string> listLink                  = new List<string>();
        /// <summary>
        /// This guards listLink; every add and remove happens under it.
        /// </summary>
        private object lockListLink                    = new object();
        /// <summary>
        /// This delegate wraps the lambdas passed to Invoke in ndMobile_ConnectEvent.
        /// </summary>
        public delegate void ThreadInvoke();
        /// <summary>
        /// This is the random-picture service address; {0} takes the cid value read from the
        /// browser's current URL.
        /// </summary>
        private string mGetRandomUrl                   = "http://wallpaper.example/pic/all/Controller.ashx?Action=random&resolution=320x480&&cid={0}";
        /// <summary>
        /// The table maps each saved random picture path to the URL it came from. It is static, so
        /// every Wallpaper window in the process shares it. Only loadImages with blnRandomPreview
        /// set adds entries, so files listed at startup are absent until fetched again;
        /// GetRandomWallpaper uses it to spot repeats and btnClearRandom_Click empties it.
        /// </summary>
        private static Hashtable mRandomRecord = new Hashtable();
        /// <summary>
        /// This is the folder of fetched random pictures, assigned in InitControls; loadImages and
        /// GetRandomSavePath build every random file path from it.
        /// </summary>
        string mRandomFolder = "";

        /// <summary>
        /// The constructor only wires the window buttons; the work with the phone is done in
        /// InitControls.
        /// </summary>
        public Wallpaper(iPhoneInterface Mobile, Windows.Forms.ResourceInterface iResource)
        {
            InitializeComponent();
            ndMobile = Mobile;
            // ndResource supplies every localized string this form looks up.
            ndResource = iResource;
            btn_close.Click += delegate { this.Close(); };
            btn_minimize.Click += delegate { this.WindowState = FormWindowState.Minimized; };
        }

        /// <summary>
        /// This runs for each connection change on the phone. Invoke marshals the call to the UI
        /// thread and blocks the raising thread until UpdateUI returns. Any message other than
        /// Connected counts as a disconnect.
        /// </summary>
        void ndMobile_ConnectEvent(object sender, NotificationMessage args)
        {
            if (args.Message == ConnectNotificationMessage.Connected)
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ThreadInvoke(() => { UpdateUI(true); }));
                }
                else
                {
                    UpdateUI(true);
                }
            }
            else
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ThreadInvoke(() => { UpdateUI(false); }));
                }
                else
                {
                    UpdateUI(false);
                }
            }
        }

        /// <summary>
        /// The toolbar, the layout panel and the export button are enabled or disabled together;
        /// the other buttons keep their own state.
        /// </summary>
        private void UpdateUI(bool isConnected)
        {
            pnlToolbar.Enabled       = isConnected;
            tableLayoutPanel1.Enabled = isConnected;
            btnDownload.Enabled      = isConnected;
        }

        /// <summary>
        /// The order matters here: initPicInfo fills systemPicInfo before DownloadAllPicture
        /// classifies files. It uses Dictionary.Add, so running this twice on one instance would
        /// throw on the repeated keys.
        /// </summary>
        protected override void InitControls() 
        {
            base.InitControls();
            initPicInfo();
            isInitControl = true;

            // The handler is subscribed here and removed in OnFormClosed with an equal delegate,
            // which delegate removal matches by target and method.
            ndMobile.ConnectEvent += new iPhoneConnectEventHandler(ndMobile_ConnectEvent);

            tabPanel1.ShowCloseButton = false;
            // The page order fixes the indexes used throughout: 0 is the web tab and 1 the phone
            // tab; the random tab, when added later, becomes 2.
            tabPanel1.Pages.Add(new TabPanelPage(pnlBrowser, "WebWallpaper"));
            tabPanel1.Pages.Add(new TabPanelPage(pnliPhonePaper, "iPhoneWallpaper"));
            
            //该Tab页默认是隐藏的，当且仅当日志目录有图片时显示
            PnlRandomPaper.Visible = false; 

            // A local nd.ini overrides the start page, and its Wallpaper/Url value is posted
            // instead of the built-in address. With neither the file nor a network connection, the
            // browser shows the network error page.
            if (System.IO.File.Exists(Folder.AppFolder + "nd.ini"))
            {
                PostInfomation(IniClass.GetIniSectionKey("Wallpaper", "Url", Folder.AppFolder + "nd.ini"));
            }
            else if (Http.IsConnected)
            {
                string strWallpaper = "http://wallpaper.example/Pic/All/index.aspx?platform=IPhone";
                PostInfomation(strWallpaper);
            }
            else
            {
                webBrowser.Navigate(Folder.NetworkErrorHtml);
            }

            pnlWallpaper.BackgroundImageLayout = ImageLayout.None;

            // This wait form also carries the progress shown by DownloadAllPicture, and it is
            // closed near the end of this method.
            ndWaitForm fmWait = new ndWaitForm();
            fmWait.ShowAndSetText(string.Format(ndResource.Language.GetString("Common.Message.WaitConnect"), ndResource.Language.GetString("Wallpaper.Text")));

            // The first timer ticks every second during loading and is replaced further down.
            timer = new Timer();
            timer.Enabled = true;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = 1000;

            // Both lists share imageListWallpaper, so every thumbnail added for either list takes
            // the next index in the same image list.
            imageListWallpaper.ImageSize = new Size(IMAGESIZE, IMAGESIZE);
            imageListWallpaper.Images.Clear();

            lvwWallpaper.MultiSelect = true;
            lvwWallpaper.Dock = DockStyle.Fill;
            lvwWallpaper.View = View.LargeIcon;
            lvwWallpaper.LargeImageList = imageListWallpaper;
            lvwWallpaper.Items.Clear();
            // lvwWallpaper_Click is also called directly with a ListViewItem as sender; the
            // handler tells the two cases apart by the sender's type.
            lvwWallpaper.Click += new EventHandler(lvwWallpaper_Click);

            lvwRandomPaper.MultiSelect = true;
            lvwRandomPaper.View = View.LargeIcon;
            lvwRandomPaper.LargeImageList = imageListWallpaper;
            lvwRandomPaper.Items.Clear();
            // AddImageToLvwRandom inserts each new random picture at index 0.
            lvwRandomPaper.Sorting = SortOrder.Descending;
            lvwRandomPaper.Click += new EventHandler(lvwRandomPaper_Click);

            // The lParam carries both spacing values in the packed form that LVM_SETICONSPACING
            // defines; the same spacing is applied to both lists.
            SendMessage(lvwWallpaper.Handle, LVM_SETICONSPACING, 0, 5898330);
            SendMessage(lvwRandomPaper.Handle, LVM_SETICONSPACING, 0, 5898330);

            // This block fills the local folders from the phone, starts the background fetch of
            // big pictures and then lists the thumbnails. Any exception here is swallowed, so the
            // form still opens, possibly with a partly filled list.
            try
            {
                DownloadAllPicture(fmWait);
                // The background fetch starts after DownloadAllPicture because that call empties
                // both local folders first; started earlier, the worker's files could be deleted
                // under it.
                PaperBackgroundLoad download = new PaperBackgroundLoad(bigWallpaperPath, ndMobile);
                download.beginDownload();
                DisplayPhoto();

                // The first item is shown with isShowPreviewWaitForm cleared, and the flag is
                // restored for later clicks.
                if (lvwWallpaper.Items.Count > 0)
                {
                    isShowPreviewWaitForm = false;
                    lvwWallpaper_Click(lvwWallpaper.Items[0], EventArgs.Empty);
                    isShowPreviewWaitForm = true;
                }
            }
            catch { }

            // EnableControls runs while isInitControl is still true, so it does not click the
            // first item a second time.
            EnableControls();
            // The phone's current lock background becomes the web tab's preview.
            loadCurrentWallpaper();

            // The loading timer is replaced by one that polls every 1.5 seconds for the rest of
            // the form's life.
            timer.Dispose();
            timer = new Timer();
            timer.Enabled = true;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = 1500;

            fmWait.ndClose();
            // The flag is cleared only now, so later EnableControls calls may auto-select the
            // first item.
            isInitControl = false;
            webBrowser.ScriptErrorsSuppressed = true;

            //加载日志目录图片
            mRandomFolder = Folder.TempFolder+"wallpaperRandom" + Path.DirectorySeparatorChar;
            // The random folder is created if missing, and a failure to create it is ignored here.
            try
            {
                if (!Directory.Exists(mRandomFolder))
                {
                    Directory.CreateDirectory(mRandomFolder);
                }
            }
            catch (Exception e)
            {
            }
            // Every file already in the random folder is listed. Each one is inserted at the top,
            // so the list shows them in reverse of GetFiles order, and the random tab appears only
            // when at least one file exists.
            int nRandomCount = 0;
            string[] paths = Directory.GetFiles(mRandomFolder);
            foreach (string path in paths)
            {
                nRandomCount++;
                AddImageToLvwRandom(path);
            }

            if (nRandomCount > 0)
            {
                // The page is added third, at index 2, which tabPanel1_SelectedPageChanged and
                // GetRandomWallpaper expect.
                tabPanel1.Pages.Add(new TabPanelPage(PnlRandomPaper, ndResource.Language.GetString("Wallpaper.Button.Getrandom")));
                PnlRandomPaper.Visible = true; 
            }

            #region 壁纸测试
            // When a file named debug.dll exists in the app folder, the start time is appended to
            // testWallpaper.txt; any error is ignored.
            try
            {
                if (File.Exists(Folder.AppFolder + "debug.dll"))
                {
                    using (StreamWriter mStreamWriter = new StreamWriter(Folder.AppFolder.TrimEnd('\\') + "\\testWallpaper.txt", true))
                    {
                        mStreamWriter.WriteLine(System.DateTime.Now.ToString());
                    }
                }
            }
            catch (Exception e) { }
            #endregion
        }

        /// <summary>
        /// This fills every caption from the language resource. It indexes Pages[0] and Pages[1],
        /// so the two fixed pages must exist when it runs.
        /// </summary>
        protected override void SetInterface()
        {
            base.SetInterface();
			btn_exit.ndText                 = ndResource.Language.GetString("Common.Button.Exit");
            btnDownload.ndText              = ndResource.Language.GetString("Common.Button.Export");
            btnDelete.ndText                = ndResource.Language.GetString("Common.Button.Del");
            btnReSelect.Text                = ndResource.Language.GetString("Common.Button.ReSelect");
            btnSelectNone.Text              = ndResource.Language.GetString("Common.Button.SelectNone");
            btnSelectAll.Text               = ndResource.Language.GetString("Common.Button.SelectAll");
            btnPaste.Text                   = ndResource.Language.GetString("Wallpaper.Button.PasteFromClipBoard");
            btnAdd.ndText                   = ndResource.Language.GetString("Wallpaper.Button.Add");
            btnEdit.ndText                  = ndResource.Language.GetString("Common.Button.Edit");
            btnSetWallpaper.ndText          = ndResource.Language.GetString("Wallpaper.Button.SetWallPaper");
            lbl_Title.Text                  = ndResource.Language.GetString("Wallpaper.Label.Preview");
            this.Text                       = ndResource.Language.GetString("Wallpaper.Text");
            tabPanel1.Pages[0].Text         = ndResource.Language.GetString("Wallpaper.TabPage.WebWallpaper");
            tabPanel1.Pages[1].Text         = ndResource.Language.GetString("Wallpaper.TabPage.iPhoneWallpaper");
            btnRandomUpPhone.Text           = ndResource.Language.GetString("Wallpaper.Button.DownloadToPhone");
            lblRandomTip.Text               = ndResource.Language.GetString("Wallpaper.Label.RandomTip");
            btnGetRandom.ndText             = ndResource.Language.GetString("Wallpaper.Button.Getrandom");
            btnClearRandom.ndText           = ndResource.Language.GetString("Wallpaper.Button.Clear");
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The phone outlives the window, so its handler goes; the clipboard timer stops.
            ndMobile.ConnectEvent -= new iPhoneConnectEventHandler(ndMobile_ConnectEvent);
            timer.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// When debug.dll exists, mClickRandomTime is appended to the same log file, and then the
        /// base decides whether closing goes ahead.
        /// </summary>
        protected override void BeforeFormClose(ref bool pblnCancelClose)
        {
            #region 日志随机点击壁纸的次数
            try
            {
                if (File.Exists(Folder.AppFolder + "debug.dll"))
                {
                    using (StreamWriter mStreamWriter = new StreamWriter(Folder.AppFolder.TrimEnd('\\') + "\\testWallpaper.txt", true))
                    {
                        mStreamWriter.WriteLine(mClickRandomTime);
                    }
                }
            }
            catch (Exception e)
            {
            }
            #endregion

            base.BeforeFormClose(ref pblnCancelClose);
        }

        /// <summary>
        /// The phone list is rebuilt from the thumbnail folder only, so a big picture with no local
        /// thumbnail gets no item.
        /// </summary>
        private void DisplayPhoto()
        {
            lvwWallpaper.Items.Clear();
            string[] files = Directory.GetFiles(smallWallpaperPath);
            for (int i = 0; i < files.Length; i++)
            {
                PanelAddPicture(files[i], false);
            }
        }

        /// <summary>
        /// The thumbnail file is loaded, shrunk to IMAGESIZE and added to the shared image list.
        /// The new item's Tag is the big file name, so "abc.thumbnail.png" gives the Tag "abc.png".
        /// If no thumbnail image comes out, no item is added.
        /// </summary>
        private void PanelAddPicture(string filePath, bool isSelect)
        {
            int index = -1;

            Image img       = null;
            Image largeimg  = null;
            largeimg        = Common.GetImageFormFile(filePath);
            img             = Common.MakeiPhoneThumbnail(largeimg, IMAGESIZE, IMAGESIZE);

            if (img != null)
            {
                index = imageListWallpaper.Images.Add(img, System.Drawing.Color.White);
            }

            if (index > -1 && index < imageListWallpaper.Images.Count)
            {
                ListViewItem lvwItem = new ListViewItem(string.Empty, index);
                lvwItem.Tag = getBigImageName(Path.GetFileName(filePath));
                lvwWallpaper.Items.Add(lvwItem);
                // Item 0 is kept selected. When the new item is that first item it is also shown
                // in the preview; otherwise adding an item leaves the preview unchanged.
                if (lvwWallpaper.Items.Count > 0 && !lvwWallpaper.Items[0].Selected)
                {
                    lvwWallpaper.Items[0].Selected = true;
                }
                if (lvwItem.Selected)
                {
                    lvwWallpaper_Click(lvwItem, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The tab indexes are 0 for web, 1 for phone and 2 for random. Export is visible only on
        /// the phone tab.
        /// </summary>
        private void tabPanel1_SelectedPageChanged(object sender, EventArgs e)
        {
            if (tabPanel1.SelectedIndex == 0)
            {
                btnDownload.Visible = false;
                SelectNetworkTab();
            }
            else if (tabPanel1.SelectedIndex == 1)
            {
                btnDownload.Visible = true;
                SelectLocalTab();
            }
            else if (tabPanel1.SelectedIndex == 2)
            {
                btnDownload.Visible = false;
                SelectRandomTab();
            }
        }

        /// <summary>
        /// The last web or lock-background picture is shown, and currentImagePath is left as it
        /// was.
        /// </summary>
        private void SelectNetworkTab()
        {
            setPnlWallpaperImage(currentNetworkImagePath);
        }

        /// <summary>
        /// The preview is cleared and EnableControls decides what comes next; with items present
        /// and loading over, it clicks item 0.
        /// </summary>
        private void SelectLocalTab()
        {
            this.ActiveControl = lvwWallpaper;
            setPnlWallpaperImage("");
            EnableControls();
        }

        /// <summary>
        /// Only the first random item is selected and previewed, and any other selection is
        /// cleared; with no items the preview is emptied.
        /// </summary>
        private void SelectRandomTab()
        {
            this.ActiveControl = lvwRandomPaper;
            //若有，则默认显示第0张；若无则不显示
            if (lvwRandomPaper.Items.Count > 0)
            {
                foreach (ListViewItem lvi in lvwRandomPaper.Items)
                {
                    lvi.Selected = false;
                }
                lvwRandomPaper.Items[0].Selected = true;

                currentImagePath = lvwRandomPaper.Items[0].Tag as string;
                setPnlWallpaperImage(currentImagePath);
            }
            else
            {
                setPnlWallpaperImage("");
            }
            this.PnlRandomPaperToolbar.Refresh();
        }

        /// <summary>
        /// This starts false and is set once DownloadAllPicture handles a big picture; from then on
        /// its progress text switches to the first-run message.
        /// </summary>
        private bool isFirstLoad = false;
        /// <summary>
        /// Clipboard access can throw while another process holds the clipboard; that tick is then
        /// skipped and the button keeps its state.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (Clipboard.ContainsImage())
                {
                    btnPaste.Enabled = true;
                }
                else
                {
                    btnPaste.Enabled = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// The phone's wallpaper folder is copied into the two local folders in two passes. The
        /// first pass blanks names that need no copy and counts the rest for the progress maximum,
        /// and the second copies each remaining name. It returns false only when the phone is not
        /// connected.
        /// </summary>
        private bool DownloadAllPicture(ndWaitForm frmWait)
        {
            if (ndMobile.IsConnected)
            {
                // DeleteLocalAllPhoto returns true in every case, so this condition just empties
                // or creates both folders before the copying starts.
                if (DeleteLocalAllPhoto(smallWallpaperPath) && DeleteLocalAllPhoto(bigWallpaperPath))
                {
                    string[] listWallpaper = ndMobile.GetFiles(ndMobile.CommonPath.Wallpaper_Folder);
                    int nAllPictures = 0;
                    int nIndex = 0;
                    for (int i = 0; i < listWallpaper.Length; i++)
                    {
                        //缩略图
                        if (listWallpaper[i].EndsWith("poster.png") || listWallpaper[i] == "poster.thumbnail.png")
                        {
                            // Poster files and the poster thumbnail are never copied.
                            listWallpaper[i] = string.Empty;
                        }
                        else if (IsBigPicture(listWallpaper[i]))
                        {
                            // A big picture is skipped when its thumbnail is also listed and it is
                            // not a system picture. For example, with "a.png" and
                            // "a.thumbnail.png" both present, only the thumbnail is copied here
                            // and the big file is fetched later.
                            if (IsExistImgName(listWallpaper, getSmallImageName(listWallpaper[i])) && !IsSystemPicture(listWallpaper[i]))
                            {
                                listWallpaper[i] = string.Empty;
                            }
                            else
                            {
                                // The big picture is counted when the phone has no thumbnail for
                                // it or it is a system picture; the second pass then makes its
                                // thumbnail locally.
                                nAllPictures++;
                            }
                        }
                        else if (IsSystemPicture(listWallpaper[i]))
                        {
                            // A thumbnail that IsSystemPicture matches is skipped, because the
                            // second pass regenerates system thumbnails from the big file.
                            listWallpaper[i] = string.Empty;
                        }
                        else
                        {
                            nAllPictures++;
                        }
                    }
                    // The bar's maximum is the number of names counted above, and nIndex advances
                    // once per copied name.
                    frmWait.ProgressMaxValue = nAllPictures;
                    for (int i = 0; i < listWallpaper.Length; i++)
                    {
                        if (listWallpaper[i] != string.Empty)
                        {
                            if (!isFirstLoad)
                            {
                                frmWait.ShowAndSetText(string.Format(ndResource.Language.GetString("Common.Message.WaitConnect"), ndResource.Language.GetString("Wallpaper.Text")) + "\n" + ndResource.Language.GetString("Common.Message.GettingInfo") + "  " + nIndex + "/" + nAllPictures, nIndex);
                            }
                            else
                            {
                                frmWait.ShowAndSetText(ndResource.Language.GetString("Wallpaper.Message.FirstRun") + "\r\n" + nIndex + "/" + nAllPictures, nIndex);
                            }
                            // A thumbnail goes straight to the small folder.
                            if (!IsBigPicture(listWallpaper[i]))
                            {
                                ndMobile.DownFromPhone(ndMobile.CommonPath.Wallpaper_Folder + "/" + listWallpaper[i], smallWallpaperPath + listWallpaper[i]);
                            }
                            else
                            {
                                isFirstLoad = true;
                                if (!IsSystemPicture(listWallpaper[i]))
                                {
                                    // A non-system big picture is copied to the big folder. On
                                    // success a thumbnail is made locally and also copied to the
                                    // phone, so the next run finds it there.
                                    if (ndMobile.DownFromPhone(ndMobile.CommonPath.Wallpaper_Folder + "/" + listWallpaper[i], bigWallpaperPath + listWallpaper[i]))
                                    {
                                        Common2.GetThumbnail(bigWallpaperPath + listWallpaper[i], thumbnailSize, smallWallpaperPath + getSmallImageName(listWallpaper[i]));
                                        ndMobile.CopyToPhone(smallWallpaperPath + getSmallImageName(listWallpaper[i]), ndMobile.CommonPath.Wallpaper_Folder + "/" + getSmallImageName(listWallpaper[i]));
                                    }
                                }
                                else
                                {
                                    // A system picture is read through iPhonePNG.ImageFromFile and
                                    // re-saved with Image.Save into the big folder. It gets a new
                                    // thumbnail, and both files are copied back over the phone's
                                    // originals. If it cannot be read, nothing is kept.
                                    ndMobile.DownFromPhone(ndMobile.CommonPath.Wallpaper_Folder + "/" + listWallpaper[i], Folder.TempFolder + listWallpaper[i]);
                                    Image imgSys = iPhonePNG.ImageFromFile(Folder.TempFolder + listWallpaper[i]);
                                    if (imgSys != null)
                                    {
                                        string fileName = listWallpaper[i];
                                        imgSys.Save(bigWallpaperPath + fileName);
                                        imgSys.Dispose();
                                        Common2.GetThumbnail(bigWallpaperPath + fileName, thumbnailSize, smallWallpaperPath + getSmallImageName(fileName));
                                        ndMobile.CopyToPhone(bigWallpaperPath + fileName, ndMobile.CommonPath.Wallpaper_Folder + "/" + fileName);
                                        ndMobile.CopyToPhone(smallWallpaperPath + getSmallImageName(fileName), ndMobile.CommonPath.Wallpaper_Folder + "/" + getSmallImageName(fileName));
                                    }
                                }
                            }
                            // DoEvents keeps the window and the wait form painting during this
                            // synchronous copy loop, which runs on the UI thread.
                            Application.DoEvents();
                            nIndex++;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every file in the folder is deleted in up to two attempts: if any delete throws, the
        /// method pumps messages and starts over once. A missing folder is created instead. The
        /// result is true whether or not the files went.
        /// </summary>
        private bool DeleteLocalAllPhoto(string directory)
        {
            if (Directory.Exists(directory))
            {
                int nIndex = 0;
                int nCount = 2;
                while (nIndex < nCount)
                {
                    try
                    {
                        string[] files = Directory.GetFiles(directory);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                        nIndex = nCount;
                    }
                    catch
                    {
                        Application.DoEvents();
                        nIndex++;
                    }
                }
            }
            else
            {
                Directory.CreateDirectory(directory);
            }
            return true;
        }

        /// <summary>
        /// The match is exact and case-sensitive against the listing, including blanked entries.
        /// </summary>
        private bool IsExistImgName(string[] names, string name)
        {
            foreach (string item in names)
            {
                if (item == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The decision goes by name and size. A name containing "_ipod" is system; otherwise the
        /// part before the first dot must parse as an integer. "101.png" parses to 101, below 200,
        /// so checkPicSize decides. "150.png" has no table entry, so checkPicSize throws and the
        /// catch returns false. "250.png" is false and "250.jpg" true. "abc.png" is false, and a
        /// name with no dot throws in Substring and is false.
        /// </summary>
        private bool IsSystemPicture(string filename)
        {
            if (filename.ToLower().Contains("_ipod"))
            {
                return true;
            }
            try
            {
                string number = filename.Substring(0, filename.IndexOf('.'));
                int index = -1;
                if (int.TryParse(number, out index))
                {
                    if (index < 200)
                    {
                        return this.checkPicSize(filename);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            if (!filename.ToLower().Trim().EndsWith(".png"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any name not ending in ".thumbnail.png" counts as big; the test is case-sensitive.
        /// </summary>
        private bool IsBigPicture(string filename)
        {
            if (filename.EndsWith(".thumbnail.png"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The last extension is replaced, so "abc.png" and "abc.jpg" both give
        /// "abc.thumbnail.png". A name with no dot makes Remove(-1) throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string getSmallImageName(string bigImgName)
        {
            return bigImgName.Remove(bigImgName.LastIndexOf('.')) + ".thumbnail.png";
        }

        /// <summary>
        /// Every ".thumbnail" in the name is removed, so "abc.thumbnail.png" gives "abc.png".
        /// </summary>
        private string getBigImageName(string smallImgName)
        {
            return smallImgName.Replace(".thumbnail", "");
        }

        /// <summary>
        /// This throws KeyNotFoundException for a name missing from systemPicInfo; IsSystemPicture
        /// calls it inside its try, so that case ends as false. Each call asks the phone for the
        /// file's size.
        /// </summary>
        private bool checkPicSize(string picName)
        {
            if (systemPicInfo[picName] == ndMobile.FileSize(ndMobile.CommonPath.Wallpaper_Folder + "/" + picName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every file in the phone's wallpaper folder is deleted, thumbnails included.
        /// </summary>
        private void DeletePhoneWallpaper()
        {
            string[] files = ndMobile.GetFiles(ndMobile.CommonPath.Wallpaper_Folder);
            for (int i = 0; i < files.Length; i++)
            {
                ndMobile.DeleteFile(ndMobile.CommonPath.Wallpaper_Folder + "/" + files[i]);
            }
        }

        /// <summary>
        /// A big picture and its thumbnail are pushed from the local folders to the phone, each
        /// only if it exists locally. It returns false without doing anything when disconnected,
        /// and otherwise true whether or not the copies worked.
        /// </summary>
        private bool UpdateToiPhone(string bigFileName, bool showWaitForm)
        {
            if (ndMobile.IsConnected)
            {
                ndWaitForm fmWait = null;
                if (showWaitForm)
                {
                    fmWait = new ndWaitForm();
                    fmWait.ShowAndSetText(ndResource.Language.GetString("Wallpaper.Message.UploadWallpaper")); 
                    System.Windows.Forms.Application.DoEvents();
                }
                if (File.Exists(bigWallpaperPath + bigFileName))
                {
                    ndMobile.CopyToPhone(bigWallpaperPath + bigFileName, ndMobile.CommonPath.Wallpaper_Folder + "/" + bigFileName);
                }
                if (File.Exists(smallWallpaperPath + getSmallImageName(bigFileName)))
                {
                    ndMobile.CopyToPhone(smallWallpaperPath + getSmallImageName(bigFileName), ndMobile.CommonPath.Wallpaper_Folder + "/" + getSmallImageName(bigFileName));
                }
                if (showWaitForm)
                {
                    fmWait.Close();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// This must run once per instance, because Dictionary.Add throws on a repeated key.
        /// checkPicSize compares these sizes exactly with the phone's files.
        /// </summary>
        private void initPicInfo()
        {
            systemPicInfo.Add("100.png", 228537);
            systemPicInfo.Add("100.thumbnail.png", 12792);
            systemPicInfo.Add("101.png", 150732);
            systemPicInfo.Add("101.thumbnail.png", 9897);
            systemPicInfo.Add("102.png", 500167);
            systemPicInfo.Add("102.thumbnail.png", 16601);
            systemPicInfo.Add("103.png", 300240);
            systemPicInfo.Add("103.thumbnail.png", 15665);
            systemPicInfo.Add("104.png", 427874);
            systemPicInfo.Add("104.thumbnail.png", 18376);
            systemPicInfo.Add("105.png", 258293);
            systemPicInfo.Add("105.thumbnail.png", 14330);
            systemPicInfo.Add("106.png", 347596);
            systemPicInfo.Add("106.thumbnail.png", 16848);
            systemPicInfo.Add("107.png", 410472);
            systemPicInfo.Add("107.thumbnail.png", 16966);
            systemPicInfo.Add("108.png", 255621);
            systemPicInfo.Add("108.thumbnail.png", 15449);
            systemPicInfo.Add("109.png", 347682);
            systemPicInfo.Add("109.thumbnail.png", 16357);
            systemPicInfo.Add("110.png", 289890);
            systemPicInfo.Add("110.thumbnail.png", 12336);
            systemPicInfo.Add("111.png", 267183);
            systemPicInfo.Add("111.thumbnail.png", 12440);
            systemPicInfo.Add("112.png", 308386);
            systemPicInfo.Add("112.thumbnail.png", 14639);
            systemPicInfo.Add("113.png", 417814);
            systemPicInfo.Add("113.thumbnail.png", 16943);
            systemPicInfo.Add("114.png", 374599);
            systemPicInfo.Add("114.thumbnail.png", 16010);
            systemPicInfo.Add("115.png", 372935);
            systemPicInfo.Add("115.thumbnail.png", 16183);
            systemPicInfo.Add("116.png", 47335);
            systemPicInfo.Add("116.thumbnail.png", 7725);
            systemPicInfo.Add("117.png", 264902);
            systemPicInfo.Add("117.thumbnail.png", 14610);
            systemPicInfo.Add("118.png", 363814);
            systemPicInfo.Add("118.thumbnail.png", 15506);
        }

        /// <summary>
        /// This restores the normal button state after a busy phase. Delete and export follow the
        /// selection through lvwWallpaper_SelectedIndexChanged, and the rest follow whether the
        /// phone list has items.
        /// </summary>
        public void EnableControls()
        {
            btnAdd.Enabled = true;
            btn_exit.Enabled = true;
            lvwWallpaper_SelectedIndexChanged(null, EventArgs.Empty);
            if (lvwWallpaper.Items.Count == 0)
            {
                btnEdit.Enabled = false;
                btnReSelect.Enabled = false;
                btnSelectAll.Enabled = false;
                btnSelectNone.Enabled = false;
                btnSetWallpaper.Enabled = false;
                currentImagePath = string.Empty;
                setPnlWallpaperImage(currentImagePath);
            }
            else
            {
                btnEdit.Enabled = true;
                btnReSelect.Enabled = true;
                btnSelectAll.Enabled = true;
                btnSelectNone.Enabled = true;
                btnSetWallpaper.Enabled = true;
                // Item 0 is shown automatically only when nothing is previewed and InitControls
                // has finished.
                if (pnlWallpaper.ndBackgroundImage == null && lvwWallpaper.Items.Count > 0 && !isInitControl)
                {
                    lvwWallpaper_Click(lvwWallpaper.Items[0], System.EventArgs.Empty);
                }
            }
            this.ndPanel1.Refresh();
            this.pnlToolbar.Refresh();
        }

        /// <summary>
        /// This is the busy state, and it disables every action button. Callers pass an empty
        /// string to pick this overload and call the parameterless EnableControls when done.
        /// </summary>
        public void EnableControls(string loading)
        {
            btnAdd.Enabled     = false;
            btn_exit.Enabled   = false;
            btnDelete.Enabled  = false;
            btnDownload.Enabled = false;
            btnEdit.Enabled    = false;
            btnReSelect.Enabled = false;
            btnSelectAll.Enabled = false;
            btnSelectNone.Enabled = false;
            btnSetWallpaper.Enabled = false;
        }

        /// <summary>
        /// 得到Get方式的请求值
        /// </summary>
        /// <param name="url">原始url</param>
        /// <param name="param">参数名</param>
        /// <returns>返回参数值，url解码</returns>
        private string GetRequestValue(string url, string param)
        {
            // For url "h?Cid=7&x=1" and param "cid", the name becomes "cid=", the query lowercases
            // to "cid=7&x=1", and the value is "7". The whole query is lowercased, so the value
            // comes back lowercased too, and the name is found by plain substring search. A '?' at
            // index 0 or a missing name gives an empty result.
            string value = string.Empty;

            if (!string.IsNullOrEmpty(param))
            {
                param = param.EndsWith("=")
                    ? param
                    : param + "=";
                if (url.IndexOf("?") > 0)
                {
                    url = url.Substring(url.IndexOf("?") + 1).ToLower();
                    if (url.IndexOf(param) >= 0)
                    {
                        url = url.Substring(url.IndexOf(param) + param.Length);
                        if (url.IndexOf("&") >= 0)
                        {
                            value = url.Substring(0, url.IndexOf("&"));
                        }
                        else
                        {
                            value = url;
                        }
                    }
                }
            }
            return HttpUtility.UrlDecode(value);
        }

        /// <summary>
        /// This is used for random fetches: loadImages runs with blnRandomPreview true, so the
        /// picture also joins the random list and mRandomRecord. Both current paths then point at
        /// the saved file, and currentImageUrl is set.
        /// </summary>
        private void PreviewPicture(string strUrl)
        {
            ndWaitForm fmWait = new ndWaitForm();
            fmWait.ShowAndSetText(ndResource.Language.GetString("Common.Message.PreviewData"));
            Application.DoEvents();
            currentNetworkImagePath = loadImages(strUrl, fmWait,true);
            currentImagePath = currentNetworkImagePath;
            setPnlWallpaperImage(currentNetworkImagePath);
            fmWait.ndClose();
            currentImageUrl = strUrl.ToString();
        }

        #region ======= 按钮事件 =======
        /// <summary>
        /// After everything is selected, the first selected item is previewed.
        /// </summary>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvwWallpaper.Items)
            {
                item.Selected = true;
            }
            if (lvwWallpaper.SelectedItems.Count > 0)
            {
                lvwWallpaper_Click(lvwWallpaper.SelectedItems[0], EventArgs.Empty);
            }
        }

        /// <summary>
        /// After clearing, nothing is selected, so the preview stays as it was.
        /// </summary>
        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvwWallpaper.Items)
            {
                item.Selected = false;
            }
            if (lvwWallpaper.SelectedItems.Count > 0)
            {
                lvwWallpaper_Click(lvwWallpaper.SelectedItems[0], EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each item's selection is inverted, and then the first selected item, if any, is
        /// previewed.
        /// </summary>
        private void btnReSelect_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvwWallpaper.Items)
            {
                item.Selected = !item.Selected;
            }
            if (lvwWallpaper.SelectedItems.Count > 0)
            {
                lvwWallpaper_Click(lvwWallpaper.SelectedItems[0], EventArgs.Empty);
            }
        }

        /// <summary>
        /// Delete and export need at least one selected phone item.
        /// </summary>
        private void lvwWallpaper_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvwWallpaper.SelectedItems.Count > 0)
            {
                btnDownload.Enabled = true;
                btnDelete.Enabled = true;
            }
            else
            {
                btnDelete.Enabled = false;
                btnDownload.Enabled = false;
            }
        }

        /// <summary>
        /// This holds the last item clicked in either list; btnEdit_Click edits this item rather
        /// than the current selection.
        /// </summary>
        private ListViewItem mCurrentLvwItem;
        /// <summary>
        /// The handler covers both real clicks and direct calls. A ListView sender means the item
        /// is hit-tested at the cursor, and a ListViewItem sender is used as it is; any other
        /// sender is ignored. A hit test that misses falls back to the first selected item.
        /// </summary>
        private void lvwWallpaper_Click(object sender, EventArgs e)
        {
            ListViewItem item = null;

            if (sender.GetType().Name == typeof(ListView).Name)
            {
                Point mp = lvwWallpaper.PointToClient(Control.MousePosition);
                item = lvwWallpaper.GetItemAt(mp.X, mp.Y);
            }
            else if (sender.GetType().Name == typeof(ListViewItem).Name)
            {
                item = sender as ListViewItem;
            }
            else
            {
                return;
            }

            try
            {
                if (item == null && lvwWallpaper.SelectedItems.Count > 0)
                {
                    item = lvwWallpaper.SelectedItems[0];
                }
                if (item != null)
                {
                    // Other selected items stay selected, since MultiSelect is on.
                    item.Selected = true;
                    // The Tag holds the big file name. If the background loader has not fetched
                    // that file yet, it is copied from the phone now.
                    currentImagePath = bigWallpaperPath + item.Tag.ToString();
                    if (!File.Exists(currentImagePath))
                    {
                        FileInfo file = new FileInfo(currentImagePath);
                        if (isShowPreviewWaitForm)
                        {
                            ndMobile.DownFromPhone(ndMobile.CommonPath.Wallpaper_Folder + "/" + file.Name, bigWallpaperPath + file.Name);
                        }
                        else
                        {
                            ndMobile.DownFromPhone(ndMobile.CommonPath.Wallpaper_Folder + "/" + file.Name, bigWallpaperPath + file.Name);
                        }
                    }
                    setPnlWallpaperImage(currentImagePath);
                    lvwWallpaper.EnsureVisible(item.Index);
                }
                // This is set even when no item was found.
                mCurrentLvwItem = item;
            }
            catch { }
        }

        /// <summary>
        /// A double-click acts as the Set button, and that handler does not read its arguments.
        /// </summary>
        private void lvwWallpaper_DoubleClick(object sender, EventArgs e)
        {
            btnSetWallpaper_Click(null, null);
        }

        /// <summary>
        /// Sender handling is the same as in lvwWallpaper_Click, but the Tag holds a full path, so
        /// it is used as it is and nothing is fetched from the phone.
        /// </summary>
        private void lvwRandomPaper_Click(object sender, EventArgs e)
        {
            ListViewItem item = null;

            if (sender.GetType().Name == typeof(ListView).Name)
            {
                Point mp = lvwRandomPaper.PointToClient(Control.MousePosition);
                item = lvwRandomPaper.GetItemAt(mp.X, mp.Y);
            }
            else if (sender.GetType().Name == typeof(ListViewItem).Name)
            {
                item = sender as ListViewItem;
            }
            else
            {
                return;
            }

            try
            {
                if (item == null && lvwRandomPaper.SelectedItems.Count > 0)
                {
                    item = lvwRandomPaper.SelectedItems[0];
                }
                if (item != null)
                {
                    item.Selected = true;
                    currentImagePath = item.Tag as string;
                    setPnlWallpaperImage(currentImagePath);
                }
                mCurrentLvwItem = item;
            }
            catch { }
        }

        /// <summary>
        /// Uploading needs at least one selected random picture.
        /// </summary>
        private void lvwRandomPaper_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvwRandomPaper.SelectedItems.Count > 0)
            {
                btnRandomUpPhone.Enabled = true;
            }
            else
            {
                btnRandomUpPhone.Enabled = false;
            }
        }

        private void btn_exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each chosen file goes through addNewImg under a fresh name. Closing the wait form stops
        /// the loop after the current file, and any exception ends the loop silently while keeping
        /// the pictures already added.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "(*.png;*.jpg;*.gif;*.bmp)|*.png;*.jpg;*.gif;*.bmp;";
            dialog.Multiselect = true;
            if (DialogResult.OK == dialog.ShowDialog())
            {
                EnableControls(string.Empty);
                string[] files = dialog.FileNames;
                ndWaitForm frmWait = new ndWaitForm(files.Length);
                try
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (frmWait.IsDisposed)
                        {
                            break;
                        }
                        string filePath = files[i];
                        frmWait.ShowAndSetText(ndResource.Language.GetString("Wallpaper.Progress.AddingPhoto") + i.ToString() + "/" + files.Length.ToString(), i);
                        Application.DoEvents();

                        // A GUID name avoids clashes with phone files, and the picture is always
                        // stored as PNG whatever its source format.
                        string saveName = Guid.NewGuid().ToString() + ".png";
                        Image img = Image.FromFile(filePath);
                        if (addNewImg(img, saveName))
                        {
                            // The view switches to the phone tab after each picture that was kept.
                            this.tabPanel1.SelectedIndex = 1;
                            this.btnSetWallpaper.Refresh();
                        }
                    }
                }
                catch
                {
                }
                if (!frmWait.IsDisposed)
                {
                    frmWait.Close();
                }
                EnableControls();
            }
        }

        /// <summary>
        /// After confirmation, each selected picture is removed from the list, both local folders
        /// and the phone, big file and thumbnail. The selection is copied first because removing
        /// items changes SelectedItems. An exception stops the remaining deletions without a
        /// message.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(ndResource.Language.GetString("Wallpaper.Message.IsDeleteWallpaper"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                bool selectFirstData = false;
                try
                {
                    List<ListViewItem> itemList = new List<ListViewItem>();
                    if (lvwWallpaper.SelectedItems.Count > 0)
                    {
                        selectFirstData = true;
                    }
                    foreach (ListViewItem item in lvwWallpaper.SelectedItems)
                    {
                        itemList.Add(item);
                    }
                    foreach (ListViewItem item in itemList)
                    {
                        string name = item.Tag.ToString();
                        lvwWallpaper.Items.Remove(item);
                        Application.DoEvents();
                        if (File.Exists(smallWallpaperPath + getSmallImageName(name)))
                        {
                            File.Delete(smallWallpaperPath + getSmallImageName(name));
                        }
                        if (File.Exists(bigWallpaperPath + name))
                        {
                            File.Delete(bigWallpaperPath + name);
                        }
                        ndMobile.DeleteFile(ndMobile.CommonPath.Wallpaper_Folder + "/" + name);
                        ndMobile.DeleteFile(ndMobile.CommonPath.Wallpaper_Folder + "/" + getSmallImageName(name));
                    }
                }
                catch
                {
                }

                // When something was selected before, the first remaining item is selected and
                // previewed.
                if (selectFirstData && lvwWallpaper.Items.Count > 0)
                {
                    lvwWallpaper.Items[0].Selected = true;
                    lvwWallpaper_Click(lvwWallpaper.Items[0], EventArgs.Empty);
                }
                EnableControls();
            }
        }

        /// <summary>
        /// A clipboard image takes the same path as a file. If the clipboard no longer holds an
        /// image, GetImage returns null, addNewImg throws on the image's width, and the catch
        /// ignores it.
        /// </summary>
        private void btnPaste_Click(object sender, EventArgs e)
        {
            try
            {
                string saveName = Guid.NewGuid().ToString() + ".png";
                Image img = Clipboard.GetImage();
                addNewImg(img, saveName);
            }
            catch 
            {
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// On the phone tab this edits mCurrentLvwItem's big file, and on the web tab it edits
        /// currentNetworkImagePath in place; on the random tab it does nothing.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (tabPanel1.SelectedIndex == 1)
            {
                List<ListViewItem> itemList = new List<ListViewItem>();
                if (mCurrentLvwItem != null)
                {
                    itemList.Add(mCurrentLvwItem);
                }
                EnableControls(string.Empty);
                foreach (ListViewItem item in itemList)
                {
                    string name = item.Tag.ToString();
                    currentImagePath = bigWallpaperPath + name;
                    ImageEditInterface uc = new ImageEditInterface();
                    // ShowEditForm returns an image either way. IsImageChange says whether the
                    // user kept an edit; otherwise the image is just disposed.
                    Image img = uc.ShowEditForm(this, ndMobile, ndResource, EditStyle.OnlyEdit, currentImagePath);
                    if (uc.IsImageChange)
                    {
                        // The panel's bitmap is disposed before the file is overwritten.
                        pnlWallpaper.ndBackgroundImage.Dispose();
                        File.Delete(Folder.TempFolder + "wallpaperTemp.png");
                        int index = 0;
                        int count = 3;
                        // The edit is saved to a temp file first and then copied over the big
                        // file.
                        img.Save(Folder.TempFolder + "wallpaperTemp.png", ImageFormat.Png);
                        // The copy gets up to three tries. Each failure runs GC.Collect so
                        // finalizers can release handles held by undisposed images, then waits 300
                        // ms. After a third failure the old file stays.
                        while (index < count)
                        {
                            try
                            {
                                File.Copy(Folder.TempFolder + "wallpaperTemp.png", currentImagePath, true);
                                Common2.GetThumbnail(img, thumbnailSize, smallWallpaperPath + getSmallImageName(name));
                                index = count;
                            }
                            catch
                            {
                                GC.Collect();
                                System.Threading.Thread.Sleep(300);
                                index++;
                            }
                        }
                        img.Dispose();
                        int imgIndex = -1;
                        Image smallImg = null;
                        // The new thumbnail is read back from disk and added as a fresh image-list
                        // entry. The item is repointed to it, and the old entry remains in the
                        // image list.
                        using (Image thumbnail = Image.FromFile(smallWallpaperPath + getSmallImageName(name)))
                        {
                            smallImg = Common.MakeThumbnail(thumbnail, IMAGESIZE, IMAGESIZE, false);
                        }
                        if (smallImg != null)
                        {
                            imgIndex = imageListWallpaper.Images.Add(smallImg, System.Drawing.Color.White);
                        }

                        if (imgIndex > -1 && imgIndex < imageListWallpaper.Images.Count)
                        {
                            item.ImageIndex = imgIndex;
                        }
                        setPnlWallpaperImage(currentImagePath);
                        // The edited picture is uploaded with its own wait form.
                        UpdateToiPhone(name, true);
                    }
                    else
                    {
                        img.Dispose();
                    }
                }
                EnableControls();
            }
            else if (tabPanel1.SelectedIndex == 0)
            {
                // On the web tab only the local copy changes, and nothing is sent to the phone.
                ImageEditInterface uc = new ImageEditInterface();
                Image img = uc.ShowEditForm(this, ndMobile, ndResource, EditStyle.OnlyEdit, currentNetworkImagePath);
                if (uc.IsImageChange)
                {
                    pnlWallpaper.ndBackgroundImage.Dispose();
                    File.Delete(Folder.TempFolder + "wallpaperTemp.png");
                    int index = 0;
                    int count = 3;
                    img.Save(Folder.TempFolder + "wallpaperTemp.png", ImageFormat.Png);
                    // The edited image is disposed before the copy loop, since only the temp file
                    // is needed.
                    img.Dispose();
                    while (index < count)
                    {
                        try
                        {
                            File.Copy(Folder.TempFolder + "wallpaperTemp.png", currentNetworkImagePath, true);
                            index = count;
                        }
                        catch
                        {
                            GC.Collect();
                            System.Threading.Thread.Sleep(300);
                            index++;
                        }
                    }
                    setPnlWallpaperImage(currentNetworkImagePath);
                }
                else
                {
                    img.Dispose();
                }
            }
        }

        /// <summary>
        /// The selected phone pictures are exported to a chosen folder under their big names,
        /// overwriting files there. A picture missing locally is fetched from the phone first and
        /// skipped if that fails. Explorer then opens at the first selected item's path.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dir = new FolderBrowserDialog();
            if (dir.ShowDialog() == DialogResult.OK)
            {
                EnableControls(string.Empty);
                string savePath = dir.SelectedPath;
                // A trailing backslash is ensured, so C:\x becomes C:\x\ and C:\x\ is left as it
                // is.
                savePath += savePath.EndsWith("\\") ? string.Empty : "\\";
                foreach (ListViewItem item in lvwWallpaper.SelectedItems)
                {
                    string src = ndMobile.CommonPath.Wallpaper_Folder + "/" + item.Tag.ToString();
                    string localSrc = bigWallpaperPath + item.Tag.ToString();
                    if (File.Exists(localSrc))
                    {
                        File.Copy(localSrc, savePath + item.Tag.ToString(), true);
                    }
                    else
                    {
                        ndMobile.DownFromPhone(src, localSrc);
                        if (File.Exists(localSrc))
                        {
                            File.Copy(localSrc, savePath + item.Tag.ToString(), true);
                        }
                    }
                }
                EnableControls();
                Common.OpenExplorer(savePath + lvwWallpaper.SelectedItems[0].Tag.ToString());
            }
        }

        /// <summary>
        /// This sets the lock-screen background and does nothing when disconnected. On the web tab
        /// with a previewed URL it only asks the page to download and returns;
        /// webBrowser_Navigating later calls it again with currentImageUrl cleared. Otherwise it
        /// converts the chosen picture to JPEG, replaces LockBackground.jpg, stamps the settings
        /// file and restarts the phone.
        /// </summary>
        private void btnSetWallpaper_Click(object sender, EventArgs e)
        {
            if (ndMobile.IsConnected)
            {
                string imgPath = currentImagePath;
                if (tabPanel1.SelectedIndex == 0)
                {
                    if (currentImageUrl != string.Empty)
                    {
                        // The preview URL is turned into a download URL by replacing "preview" and
                        // "Preview", so "...action=preview&pic_id=5" becomes
                        // "...action=download&pic_id=5".
                        string downloadPicUrl = currentImageUrl.Replace("preview", "download").Replace("Preview", "download");
                        this.webBrowser.Document.InvokeScript("__Download", new string[] { downloadPicUrl });
                        // The flag marks the coming download navigation as part of setting the
                        // wallpaper.
                        triggedBySetWallPaper = true;

                        return;
                    }
                    else
                    {
                        // On the web tab without a URL, the picture is the lock background loaded
                        // at start or the last edited web file.
                        imgPath = currentNetworkImagePath;
                    }
                }

                string destFolder = ndMobile.CommonPath.LockBackground_Folder;
                // Any old file is removed before the new one is copied.
                if (ndMobile.Exists(destFolder + "/LockBackground.jpg"))
                {
                    ndMobile.DeleteFile(destFolder + "/LockBackground.jpg");
                }

                try
                {
                    // The picture is written by ImageManage.ConvertPngToJPG to the temp
                    // LockBackground.jpg, and both the upload and the hash below read that file.
                    ImageManage.ConvertPngToJPG(imgPath, Folder.TempFolder + "LockBackground.jpg");
                    ndMobile.CopyToPhone(Folder.TempFolder + "LockBackground.jpg", destFolder + "/LockBackground.jpg");
                    // For phones whose VersionNumber is at least 113, the new file's owner is
                    // changed through Chown with a tab-separated path and owner line.
                    if (ndMobile.VersionNumber >= 113)
                    {
                        string content = destFolder + "/LockBackground.jpg" + '\t' + "501" + "\r\n";
                        ndMobile.Chown(content);
                    }

                    // Failures while hashing or updating the settings file are ignored, so the
                    // phone still restarts and success is still reported.
                    try
                    {
                        string retString = string.Empty;
                        using (FileStream fs = new FileStream(Folder.TempFolder + "LockBackground.jpg", FileMode.OpenOrCreate, FileAccess.ReadWrite))
                        {
                            MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
                            // The MD5 of the uploaded JPEG, Base64-encoded, goes into the
                            // WallerHash key.
                            byte[] arrHashByte = md5CSP.ComputeHash(fs);
                            retString = Convert.ToBase64String(arrHashByte);
                        }

                        if (ndMobile.IsConnected)
                        {
                            // The local copy is deleted first, so when the phone has no settings
                            // file a fresh one holding only the two keys is written.
                            string LocalSettingPath = System.IO.Path.GetTempPath().TrimEnd('\\') + "\\RingWallerSetting.ini";
                            if (File.Exists(LocalSettingPath))
                            {
                                File.Delete(LocalSettingPath);
                            }
                            if (ndMobile.Exists(strRingWallerSettingPath))
                            {
                                if (ndMobile.DownFromPhone(strRingWallerSettingPath, LocalSettingPath))
                                {
                                    string itemString = string.Empty;
                                    using (StreamReader reader = new StreamReader(LocalSettingPath))
                                    {
                                        itemString = reader.ReadToEnd();
                                        // Line ends are normalised to CRLF: "a\nb\r\n" becomes
                                        // "a\nb\n" and then "a\r\nb\r\n". Text already in CRLF is
                                        // left as it is.
                                        if (itemString.Replace("\r\n", "\n").Replace("\n", "\r\n") != itemString)
                                        {
                                            itemString = itemString.Replace("\r\n", "\n");
                                            itemString = itemString.Replace("\n", "\r\n");
                                        }
                                    }
                                    using (StreamWriter writer = new StreamWriter(LocalSettingPath))
                                    {
                                        writer.Write(itemString);
                                    }
                                    // WallerSetTime and WallerHash are set in the Info section,
                                    // and the file is copied back over the phone's copy.
                                    IniClass.SetIniSectionKey("Info", "WallerSetTime", System.DateTime.Now.ToString(), LocalSettingPath);
                                    IniClass.SetIniSectionKey("Info", "WallerHash", retString, LocalSettingPath);
                                    ndMobile.CopyToPhone(LocalSettingPath, strRingWallerSettingPath);
                                }
                            }
                            else
                            {
                                IniClass.SetIniSectionKey("Info", "WallerSetTime", System.DateTime.Now.ToString(), LocalSettingPath);
                                IniClass.SetIniSectionKey("Info", "WallerHash", retString, LocalSettingPath);
                                ndMobile.CopyToPhone(LocalSettingPath, strRingWallerSettingPath);
                            }
                        }
                    }
                    catch { }

                    // The phone restarts after the upload succeeds. An exception from conversion,
                    // upload or restart shows the failure message instead.
                    ndMobile.Restart();
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.SetSuccess"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch
                {
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.SetFailure"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// This default form locks the buttons while the picture is stored.
        /// </summary>
        private bool addNewImg(Image img, string saveName)
        {
            return addNewImg(img, saveName, true);
        }

        /// <summary>
        /// A picture that is not close to the expected size is opened in the editor first. The
        /// window is exclusive, so widths 316 to 324 and heights 476 to 484 pass straight through:
        /// 320x480 is kept, while 640x960 opens the editor. If the editor makes no change, the
        /// picture is dropped and false is returned.
        /// </summary>
        private bool addNewImg(Image img, string saveName, bool isLockButtons)
        {
            bool blnChange = false;
            if (img.Width <= 315 || img.Width >= 325 || img.Height >= 485 || img.Height <= 475)
            {
                ImageEditInterface uc = new ImageEditInterface();
                img = uc.ShowEditForm(this, ndMobile, ndResource, img, EditStyle.OnlyEdit);
                if (uc.IsImageChange)
                {
                    blnChange = true;
                }
            }
            else
            {
                blnChange = true;
            }
            if (blnChange)
            {
                if (isLockButtons)
                {
                    EnableControls("");
                }
                // The thumbnail and the big PNG are written locally, both are copied to the phone,
                // and an item is appended to the phone list. img is disposed here, so callers must
                // not use it after this call.
                Common2.GetThumbnail(img, thumbnailSize, smallWallpaperPath + getSmallImageName(saveName));
                img.Save(bigWallpaperPath + saveName, ImageFormat.Png);
                img.Dispose();
                UpdateToiPhone(saveName, false);
                PanelAddPicture(smallWallpaperPath + getSmallImageName(saveName), true);
                if (isLockButtons)
                {
                    EnableControls();
                }
            }
            else
            {
                img.Dispose();
            }
            return blnChange;
        }
        #endregion

        #region =====浏览器========
        /// <summary>
        /// A sender that is not an ndButton makes GetRandomWallpaper return at once.
        /// </summary>
        private void btnGetRandom_Click(object sender, EventArgs e)
        {
            ndButton btnSender = sender as ndButton;
            GetRandomWallpaper(btnSender);
        }

        /// <summary>
        /// This counts consecutive repeats of an already fetched picture and is reset whenever a
        /// picture is shown.
        /// </summary>
        private int mIndex = 0;//联网获取的相同的壁纸次数
        /// <summary>
        /// This counts attempts made while connected, including nested retries, and BeforeFormClose
        /// logs it.
        /// </summary>
        private int mClickRandomTime = 0;//手气不错被搜总次数

        /// <summary>
        /// One random picture is fetched for the current web category. The method makes sure the
        /// random tab exists and is shown, asks the service for a picture URL, and previews it
        /// unless it was fetched before. For example, an answer of id 7 that is new is shown; a
        /// later 7 raises mIndex to 1 and asks again, and a further 7 raises it to 2, so 7 is shown
        /// and the count resets.
        /// </summary>
        private void GetRandomWallpaper(ndButton button)
        {
            if (button is  ndButton == false)
            {
                return;
            }

            //确认标签页是存在的
            bool blnHaveRandomPagePaper = false;
            // The random page is found by its panel; it is created on first use when the random
            // folder was empty at startup.
            foreach (TabPanelPage tpp in this.tabPanel1.Pages)
            {
                if ((tpp.PageForm).Equals(this.PnlRandomPaper))
                {
                    blnHaveRandomPagePaper = true;
                    break;
                }
            }
            if (!blnHaveRandomPagePaper)
            {
                tabPanel1.Pages.Add(new TabPanelPage(PnlRandomPaper, ndResource.Language.GetString("Wallpaper.Button.Getrandom")));
                PnlRandomPaper.Visible = true;
            }

            if (tabPanel1.SelectedIndex != 2)
            {
                tabPanel1.SelectedIndex = 2;
            }

            // The buttons are disabled during the request and re-enabled at the end of this call.
            button.Enabled                = false;
            btnRandomUpPhone.Enabled      = false; 
            btnClearRandom.Enabled        = false;

            if (ndMobile != null && ndMobile.IsConnected)
            {
                mClickRandomTime++;

                try
                {
                    string mTempFile = Folder.TempFolder + "tempUrl.txt";
                    Http httpTool = new Http();
                    // cid comes from the browser's current URL query, so the random picture
                    // follows the category the page shows.
                    string cid = GetRequestValue(Convert.ToString(webBrowser.Url), "cid");
                    // The service's answer, a picture URL, is written to tempUrl.txt.
                    if (httpTool.DownLoadFile(string.Format(mGetRandomUrl, cid), mTempFile, false, false).Length > 0)
                    {
                        if (File.Exists(mTempFile))
                        {
                            string mTempUrl = "";

                            using (StreamReader mStreamReader = new StreamReader(mTempFile))
                            {
                                // TrimEnd with an empty array trims trailing white space.
                                mTempUrl = mStreamReader.ReadToEnd().TrimEnd(new char[] { });
                            }

                            if (mTempUrl.Length > 0)
                            {
                                // The save path built from pic_id is the key checked against
                                // mRandomRecord.
                                string mSavePath = GetRandomSavePath(mTempUrl);
                                if (mSavePath.Length > 0)
                                {
                                    if (!mRandomRecord.ContainsKey(mSavePath))
                                    {
                                        mIndex = 0;
                                        PreviewPicture(mTempUrl);
                                    }
                                    else//联网随机获取的时候壁纸已经存在
                                    {
                                        mIndex++;

                                        try
                                        {
                                            if (File.Exists(Folder.AppFolder + "debug.dll"))
                                            {
                                                using (StreamWriter mStreamWriter = new StreamWriter(Folder.AppFolder.TrimEnd('\\') + "\\testWallpaper.txt", true))
                                                {
                                                    mStreamWriter.WriteLine("重复id:" + mSavePath + " 次数：" + mRandomRecord[mSavePath]);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        { }

                                        // A second repeat in a row is accepted and resets the
                                        // count. A first repeat asks again through a nested call,
                                        // and this call then returns at once, because the nested
                                        // call re-enables the buttons itself.
                                        if (mIndex >= 2)
                                        {
                                            mIndex = 0;
                                            PreviewPicture(mTempUrl);
                                        }
                                        else
                                        {
                                            GetRandomWallpaper(button);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception o)
                { 
                }
            }

            // This is reached after a preview, a failed request or a disconnected phone.
            button.Enabled                = true;
            btnRandomUpPhone.Enabled      = true;
            btnClearRandom.Enabled = true; 
        }

        /// <summary>
        /// Each selected random picture is added to the phone list and the phone through addNewImg
        /// with button locking off, since this handler disables the form itself through
        /// ControlsEnabled. Closing the wait form stops the loop, and an exception shows LoadFail
        /// and skips the rest.
        /// </summary>
        private void btnRandomUpPhone_Click(object sender, EventArgs e)
        {
            if (lvwRandomPaper.SelectedItems.Count > 0)
            {
                btnRandomUpPhone.Enabled = false;
                btnGetRandom.Enabled = false;

                ndWaitForm frmWait = new ndWaitForm(lvwRandomPaper.SelectedItems.Count);
                try
                {
                    this.ControlsEnabled = false;
                    for (int i = 0; i < lvwRandomPaper.SelectedItems.Count; i++)
                    {
                        btnSetWallpaper.Enabled = false;
                        if (frmWait.IsDisposed)
                        {
                            break;
                        }
                        frmWait.ShowAndSetText(ndResource.Language.GetString("Wallpaper.WaitForm.loadingpaper") + (i + 1).ToString() + "/" + lvwRandomPaper.SelectedItems.Count.ToString());
                        Application.DoEvents();

                        string saveName = Guid.NewGuid().ToString() + ".png";
                        // The Tag is the full path of the random file.
                        Image img = Common.GetImageFormFile(lvwRandomPaper.SelectedItems[i].Tag as string);
                        addNewImg(img, saveName, false);
                    }
                    frmWait.ndClose();
                    this.ControlsEnabled = true;
                }
                catch
                {
                    frmWait.ndClose();
                    this.ControlsEnabled = true;
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                btnRandomUpPhone.Enabled = true;
                btnGetRandom.Enabled = true;
            }
        }

        /// <summary>
        /// After confirmation, every random file on disk is deleted, with files that cannot be
        /// deleted ignored, and the list and the shared mRandomRecord are emptied. The random tab
        /// itself stays.
        /// </summary>
        private void btnClearRandom_Click(object sender, EventArgs e)
        {
            if (lvwRandomPaper.Items.Count <= 0)
            {
                return;
            }
            if (MessageBox.Show(ndResource.Language.GetString("Wallpaper.Message.ClearRandomRecord"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                string tempPath = "";
                foreach (ListViewItem li in lvwRandomPaper.Items)
                {
                    tempPath = (li.Tag as string);
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch (Exception)
                    {}
                }
                mRandomRecord.Clear();
                lvwRandomPaper.Items.Clear();
                setPnlWallpaperImage("");
            }
        }

        /// <summary>
        /// The shown picture moves by step items in whichever list has focus. The start is the
        /// first selected index, or Count when nothing is selected. With 10 items, Down (6) from
        /// index 3 gives 9 and is shown, Down from 5 gives 11 and nothing happens, and Left with no
        /// selection gives 9, the last item.
        /// </summary>
        private void MovePictureFocus(int step)
        {
            ListView mListView = null;
            if ((this.ActiveControl).Equals(this.lvwWallpaper))
            {
                mListView = this.lvwWallpaper;
            }
            else if ((this.ActiveControl).Equals(this.lvwRandomPaper))
            {
                mListView = this.lvwRandomPaper;
            }
            if (mListView == null)
            {
                return;
            }

            int highlightIndex = 0;
            for (; highlightIndex < mListView.Items.Count; highlightIndex++)
            {
                if (mListView.Items[highlightIndex].Selected)
                {
                    break;
                }
            }

            highlightIndex = highlightIndex + step;
            if (highlightIndex > -1 && highlightIndex < mListView.Items.Count)
            {
                if (mListView.Equals(this.lvwWallpaper))
                {
                    lvwWallpaper_Click(mListView.Items[highlightIndex], EventArgs.Empty);
                }
                else if (mListView.Equals(this.lvwRandomPaper))
                {
                    lvwRandomPaper_Click(mListView.Items[highlightIndex], EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The arrow keys move the preview but return false, so the key still gets its normal
        /// handling; F8 fetches a random picture and is consumed. The base ProcessCmdKey is not
        /// called for any key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool result = false;

            switch (keyData)
            {
                case Keys.Up:
                    MovePictureFocus(-6);
                    result = false;
                    break;
                case Keys.Left:
                    MovePictureFocus(-1);
                    result = false;
                    break;
                case Keys.Right:
                    MovePictureFocus(1);
                    result = false;
                    break;
                case Keys.Down:
                    MovePictureFocus(6);
                    result = false;
                    break;
                case Keys.F8:
                    GetRandomWallpaper(btnGetRandom);
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// The page's links are intercepted by URL marker. Preview and download URLs fetch the
        /// picture locally and cancel the navigation so the page stays, and sendsms URLs ask the
        /// user before sending. The three checks are separate ifs on the lowercased URL.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string tempUrl = e.Url.ToString().ToLower().Trim();
            // Duplicate and empty URLs are cancelled, and the duplicate check guards the re-entry
            // caused by the DoEvents calls below.
            if (listLink.Contains(tempUrl) || tempUrl == string.Empty)
            {
                e.Cancel = true;
                return;
            }
            lock (lockListLink)
            {
                listLink.Add(tempUrl);
            }
            ndWaitForm frmWait = null;
            try
            {
                // For a preview, the picture is saved in the random folder without joining the
                // random list, shown, and its URL kept for Set.
                if (e.Url.ToString().ToLower().Contains(IDENTIFY_PREVIEW))
                {
                    frmWait = new ndWaitForm();
                    frmWait.ShowAndSetText(ndResource.Language.GetString("Common.Message.PreviewData"));
                    Application.DoEvents();
                    currentNetworkImagePath = loadImages(e.Url.ToString(), frmWait,false);
                    setPnlWallpaperImage(currentNetworkImagePath);
                    frmWait.ndClose();
                    currentImageUrl = e.Url.ToString();
                    e.Cancel = true;
                }
                if (e.Url.ToString().ToLower().Contains(IDENTIFY_DOWNLOAD))
                {
                    // A download the user started in the page is stored, added to the phone list
                    // and the phone by btnMoveToiPhone_Click, and the user may then set it at
                    // once.
                    if (!triggedBySetWallPaper)
                    {
                        frmWait = new ndWaitForm();
                        frmWait.ShowAndSetText(ndResource.Language.GetString("Common.Message.LoadingData"));
                        Application.DoEvents();
                        string saveName = loadImages(e.Url.ToString(), frmWait, false);
                        // An empty name means loadImages failed and has already shown the failure.
                        if (saveName == string.Empty)
                        {
                            e.Cancel = true;
                            frmWait.Close();
                            return;
                        }
                        currentNetworkImagePath = saveName;
                        setPnlWallpaperImage(currentNetworkImagePath);
                        btnMoveToiPhone_Click(null, EventArgs.Empty);
                        frmWait.ndClose();
                        if (MessageBox.Show(ndResource.Language.GetString("Wallpaper.Message.AddSuccess"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            btnSetWallpaper_Click(null, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        // The URL is cleared before the call, so btnSetWallpaper_Click uses
                        // currentNetworkImagePath instead of asking the page again, which would
                        // repeat this cycle.
                        currentImageUrl = String.Empty;
                        triggedBySetWallPaper = false;
                        btnSetWallpaper_Click(null, EventArgs.Empty);
                    }
                    e.Cancel = true;
                }
                // ServiceNumber and SmsContent are read from the URL query.
                if (e.Url.ToString().ToLower().Contains("action=sendsms"))
                {
                    e.Cancel = true;
                    string phoneNumber = string.Empty;
                    string sendSMSContent = string.Empty;
                    frmWait = new ndWaitForm();
                    frmWait.ShowAndSetText(ndResource.Language.GetString("SMS.Label.SendingSMS"));
                    Application.DoEvents();
                    string tempString = e.Url.ToString();
                    try
                    {
                        string queryString = tempString.Substring(tempString.IndexOf("?") + 1);
                        phoneNumber = NetUtility.GetQueryValue(queryString, "ServiceNumber");
                        sendSMSContent = NetUtility.GetQueryValue(queryString, "SmsContent");
                        // The page picks the number and the text, so nothing is sent unless the
                        // user agrees to both.
                        if (MessageBox.Show(string.Format(ndResource.Language.GetString("Wallpaper.Message.SendSMS"), phoneNumber, sendSMSContent), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            frmWait.ndClose();
                            return;
                        }
                        string sendSMSResult = string.Empty;
                        List<string> listPhoneNumber = new List<string>();
                        listPhoneNumber.Add(phoneNumber);
                        // The text is sent through the connected phone to that single number, and
                        // the result is reported only while the phone is still connected.
                        bool issuccess = ndMobile.SendSMS(listPhoneNumber, sendSMSContent, ref sendSMSResult,null);
                        frmWait.ndClose();
                        if (ndMobile.IsConnected)
                        {
                            if (issuccess)
                            {
                                MessageBox.Show(ndResource.Language.GetString("WebSite.Message.Success"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show(ndResource.Language.GetString("SMS.Message.SendFail"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                    }
                    catch
                    {
                        frmWait.ndClose();
                        MessageBox.Show(ndResource.Language.GetString("SMS.Message.SendFail"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch
            {
                // A picture that cannot be fetched or read closes the wait form and says so.
                if (frmWait != null && !frmWait.IsDisposed)
                {
                    frmWait.ndClose();
                }
                MessageBox.Show(ndResource.Language.GetString("Common.Message.LoadFail"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // This always runs, so the same URL can be navigated again later.
                lock (lockListLink)
                {
                    listLink.Remove(tempUrl);
                }
            }
        }

        /// <summary>
        /// The progress panel shows while the browser reports a positive maximum, with the address
        /// appended to the label, and is hidden otherwise.
        /// </summary>
        private void webBrowser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (e.MaximumProgress > 0)
            {
                if (e.CurrentProgress >= 0)
                {
                    pnlProgress.Height = 23;
                    pnlProgress.Visible = true;
                    lbl_info.Text = ndResource.Language.GetString("Applications.Message.AccessInternet");
                    if (((WebBrowser)sender).Url != null)
                    {
                        lbl_info.Text += ((WebBrowser)sender).Url.ToString();
                    }
                    prgSingle.Maximum = e.MaximumProgress;
                    prgSingle.Value = e.CurrentProgress;
                }
            }
            else
            {
                pnlProgress.Visible = false;
            }
        }
        #endregion



        /// <summary>
        /// This holds the local file of the web picture: the last preview or download, the lock
        /// background loaded at start, or the last random fetch.
        /// </summary>
        private string currentNetworkImagePath = string.Empty;

        /// <summary>
        /// This returns a local PNG path for a picture URL, named from its pic_id inside the random
        /// folder. An existing file is reused without downloading; otherwise it downloads to
        /// temp.jpg and re-saves as PNG. On failure it shows LoadFail for one second and returns an
        /// empty string. Only with blnRandomPreview is the file also recorded and put at the top of
        /// the random list.
        /// </summary>
        private string loadImages(string picUrl, ndWaitForm frmWait, bool blnRandomPreview)
        {
            string tempFile = Folder.TempFolder + "temp.jpg";
            Http httpTool = new Http();

            //创建随机日志目录
            try
            {
                if (!Directory.Exists(mRandomFolder))
                {
                    Directory.CreateDirectory(mRandomFolder);
                }
            }
            catch (Exception e)
            { }

            string savename = GetRandomSavePath(picUrl);
            if (File.Exists(savename))
            {
                if (blnRandomPreview)
                {
                    if (!mRandomRecord.ContainsKey(savename))
                    {
                        mRandomRecord.Add(savename, picUrl);
                    }
                    AddImageToLvwRandom(savename);
                }
                return savename;
            }

            if (httpTool.DownLoadFile(picUrl, tempFile, false, false, frmWait).Length > 0)
            {
                // Image.FromFile keeps temp.jpg open until Dispose, which the next download to the
                // same file needs.
                Image img = Image.FromFile(tempFile);
                img.Save(savename, ImageFormat.Png);
                img.Dispose();

                if (blnRandomPreview)
                {
                    if (!mRandomRecord.ContainsKey(savename))
                    {
                        mRandomRecord.Add(savename, picUrl);
                    }
                    AddImageToLvwRandom(savename);
                }

                return savename;
            }
            frmWait.ShowAndSetText(ndResource.Language.GetString("Common.Message.LoadFail"));
            Application.DoEvents();
            System.Threading.Thread.Sleep(1000);
            return string.Empty;
        }

        /// <summary>
        /// pic_id=123 gives mRandomFolder plus "123.png". Path.GetFileName keeps any directory part
        /// of the id out of the path, and because GetRequestValue lowercases, ids that differ only
        /// by case map to one file.
        /// </summary>
        private string GetRandomSavePath(string picUrl)
        {
            string picId = Path.GetFileName(GetRequestValue(picUrl, "pic_id"));
            return mRandomFolder + picId + ".png";
        }

        /// <summary>
        /// The new item is inserted at the top, selected alone and scrolled into view, and its Tag
        /// is the full file path. Nothing is added if no thumbnail can be made, and the same file
        /// may be listed more than once.
        /// </summary>
        private void AddImageToLvwRandom(string saveName)
        {
            int index = -1;

            Image img = null;
            Image largeimg = null;
            largeimg = Common.GetImageFormFile(saveName);
            img = Common.MakeiPhoneThumbnail(largeimg, IMAGESIZE, IMAGESIZE);

            if (img != null)
            {
                index = imageListWallpaper.Images.Add(img, System.Drawing.Color.White);
            }

            if (index > -1 && index < imageListWallpaper.Images.Count)
            {
                ListViewItem lvwItem = new ListViewItem("", index);
                lvwItem.Tag = saveName;
                lvwRandomPaper.Items.Insert(0, lvwItem);
                foreach (ListViewItem li in lvwRandomPaper.Items)
                {
                    li.Selected = false;
                }
                lvwRandomPaper.Items[0].EnsureVisible();
                lvwRandomPaper.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// An empty or missing path clears the preview and disables Set and Edit. Otherwise the
        /// picture is copied into a new Bitmap and the loaded image disposed, so the panel holds
        /// its own copy. If loading fails, the previous preview and button states stay.
        /// </summary>
        private void setPnlWallpaperImage(string imgPath)
        {
            if (imgPath == string.Empty || !File.Exists(imgPath))
            {
                pnlWallpaper.ndBackgroundImage = null;
                btnSetWallpaper.Enabled = false;
                btnEdit.Enabled = false;
                return;
            }

            Image img = null;
            try
            {
                img = Common.GetImageFormFile(imgPath);
            }
            catch (Exception e)
            { }

            if(img != null)
            {
                pnlWallpaper.ndBackgroundImage = new Bitmap(img);
                img.Dispose();
                btnSetWallpaper.Enabled = true;
                btnEdit.Enabled = true;
            }
        }

        /// <summary>
        /// The phone's LockBackground.jpg is copied to the temp folder and re-saved as a GUID-named
        /// PNG, which becomes the web tab's current picture. Without that file, whatever
        /// currentNetworkImagePath holds is previewed, which clears the preview when that path is
        /// empty or missing. When disconnected, nothing happens.
        /// </summary>
        private void loadCurrentWallpaper()
        {
            if (ndMobile.IsConnected)
            {
                string fileFolder = ndMobile.CommonPath.LockBackground_Folder;
                string filePath = Folder.TempFolder + "tempLockBackground.jpg";
                if (ndMobile.Exists(fileFolder + "/LockBackground.jpg"))
                {
                    if (ndMobile.DownFromPhone(fileFolder + "/LockBackground.jpg", filePath))
                    {
                        string saveName = Guid.NewGuid().ToString() + ".png";
                        Image img = Image.FromFile(filePath);
                        img.Save(Folder.TempFolder + saveName, ImageFormat.Png);
                        img.Dispose();
                        currentNetworkImagePath = Folder.TempFolder + saveName;
                        setPnlWallpaperImage(currentNetworkImagePath);
                    }
                }
                else
                {
                    setPnlWallpaperImage(currentNetworkImagePath);
                }
            }
        }

        /// <summary>
        /// The current web picture is copied into the phone list under a new GUID PNG name, and its
        /// big file, thumbnail, upload and list item follow in that order; webBrowser_Navigating
        /// calls this after a page download.
        /// </summary>
        private void btnMoveToiPhone_Click(object sender, EventArgs e)
        {
            EnableControls("");
            string saveName = Guid.NewGuid().ToString() + ".png";
            Image img = Image.FromFile(currentNetworkImagePath);
            img.Save(bigWallpaperPath + saveName, ImageFormat.Png);
            Common2.GetThumbnail(img, thumbnailSize, smallWallpaperPath + getSmallImageName(saveName));
            img.Dispose();
            UpdateToiPhone(saveName, false);
            PanelAddPicture(smallWallpaperPath + getSmallImageName(saveName), false);
            EnableControls();
        }

        /// <summary>
        /// 发送设备信息
        /// </summary>
        private void PostInfomation(string postUrl)
        {
            // The web tab opens with a UTF-8 form POST of device data, and the URL gets &91ver
            // appended, which expects it to carry a query already. An empty or null URL does
            // nothing, and navigation errors are ignored.
            string headerContext = string.Empty;
            string strHttpHeader = "Content-Type: application/x-www-form-urlencoded\r\n";
            byte[] postDatas;
            string strOutput = string.Empty;
            if (string.IsNullOrEmpty(postUrl))
            {
                return;
            }

            // The language name, the executable's file version and the channel id are appended as
            // further form fields.
            strOutput = GetPhoneData(ndMobile.Version, ndMobile.Serial) +
                string.Format("&lang={0}&91ver={1}&cv={2}",
                              ndResource.Language.CurrentLanguage.LangName,
                              FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion,
                              Common.GetChannelID());

            postDatas = Encoding.UTF8.GetBytes(strOutput);

            postUrl = postUrl + "&91ver=" + FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion;

            try
            {
                this.webBrowser.Navigate(postUrl, headerContext, postDatas, strHttpHeader);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// This builds the first part of the form body. The phone version and serial go in as
        /// given, without URL encoding, and the timestamp is HTML-encoded.
        /// </summary>
        private string GetPhoneData(string phoneVersion, string phoneSerial)
        {
            string strPhoneData = string.Format("src={0}&srcver={1}&phone={2}&psys={3}&psysver={4}&uniqueid={5}&resolution={6}&timestamp={7}",
                "iphonepcsuite",
                FileVersionInfo.GetVersionInfo(Application.ExecutablePath).FileVersion,
                "iphone",
                "",
                phoneVersion,
                phoneSerial,
                "320x480",
                HttpUtility.HtmlEncode(System.DateTime.Now.ToString()));
            return strPhoneData;
        }
    }
}
