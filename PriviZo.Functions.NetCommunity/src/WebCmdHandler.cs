/*
 * Turns web-page commands into desktop actions for a connected phone. Commands arrive either
 * directly through UrlHandler or as small text files in a temp share folder, which a background
 * loop started by StartWatch polls once a second. Both paths strip the URL prefix and pass the
 * string through the ISynchronizeInvoke to InvokeFunction on the UI thread. InvokeFunction reads
 * the "at" query code and dispatches to a Do* handler. Handlers read further query values and log
 * the shared ServiceHelper in with the command's session. They then either queue downloads whose
 * completion callbacks finish the job, or find or load plugin classes from the Dlls folder and
 * invoke them through Common2.ndCallByName by member name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Net;
using System.Web;
using System.IO;

using System.Threading;
using System.Drawing;
using System.Windows.Forms;

using PriviZo.Windows.Forms;
using PriviZo.SDK.Utility;
using PriviZo.SDK.NetServices;
using PriviZo.Mobile.iPhone;
using System.Data;

namespace PriviZo.Functions.NetCommunity
{
    /// <summary>
    /// 网页命令处理类
    /// </summary>
    public class WebCmdHandler
    {

        /// <summary>
        /// Signature matches InvokeFunction, so that method can be handed to
        /// ISynchronizeInvoke.BeginInvoke with the command string as the single argument.
        /// </summary>
        private delegate void ThreadInvokeDelegate(object obj);
        /// <summary>
        /// 单实例
        /// </summary>
        private static WebCmdHandler webCmdHandler = null;
        /// <summary>
        /// 线程锁
        /// </summary>
        private static object objLock = new object();

        /// <summary>
        /// Phone connection that handlers test through IsConnected and VersionNumber, and pass on
        /// to the plugin classes, MusicBox and the download manager.
        /// </summary>
        private iPhoneInterface ndMobile;
        /// <summary>
        /// Supplies localized message text through Language.GetString and is passed to plugins
        /// alongside the phone interface.
        /// </summary>
        private ResourceInterface ndResource;
        private System.ComponentModel.BackgroundWorker cmdWatcher;
        /// <summary>
        /// Loop flag for HandleWebCmd. StartWatch sets it before starting the worker, StopWatch
        /// clears it, and the worker checks it once per pass.
        /// </summary>
        private bool isWatching;

        /// <summary>
        /// InvokeRequired and BeginInvoke on this object move commands from the worker thread to
        /// the thread that owns it, which is where the handlers open forms and message boxes.
        /// </summary>
        private System.ComponentModel.ISynchronizeInvoke syncer;//用于线程互调

        /// <summary>
        /// Drop folder for command files, a fixed subfolder of the user temp path. The trailing
        /// backslash lets file names be appended by plain concatenation.
        /// </summary>
        private string ShareFilePath = Path.GetTempPath().TrimEnd('\\') + "\\91Share\\";

        /// <summary>
        /// Holds downloaded pictures, rings and music before they are handed on. Handlers append
        /// file names directly, so the trailing backslash is required.
        /// </summary>
        private string DownloadTempFolder = SDK.Utility.Folder.TempFolder.TrimEnd('\\') + "\\DownloadTempFolder\\";

        /// <summary>
        /// Shared web-service client. Handlers call Login with the command's session value before
        /// other service calls, and the same object is passed to MusicBox, CalendarListForm and
        /// NoteListForm.
        /// </summary>
        private ServiceHelper Service = new ServiceHelper();

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="syncer">用于线程互调的类</param>
        /// <param name="iPhone">手机接口</param>
        /// <param name="iResource">资源管理类</param>
        public WebCmdHandler(System.ComponentModel.ISynchronizeInvoke syncer,iPhoneInterface iPhone,ResourceInterface iResource)
        {
            // Only stores the dependencies; nothing runs until StartWatch or UrlHandler is called.
            this.syncer = syncer;
            
            this.ndMobile = iPhone;
            this.ndResource = iResource;
        }
        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="syncer">用于线程互调的类</param>
        /// <param name="iPhone">手机接口</param>
        /// <param name="iResource">资源管理类</param>
        /// <returns></returns>
        public static WebCmdHandler GetInstance(System.ComponentModel.ISynchronizeInvoke syncer,iPhoneInterface iPhone,ResourceInterface iResource)
        {
            // Double-checked locking: the unlocked test skips the lock once the instance exists,
            // and the second test inside the lock stops two threads that both saw null from
            // creating two instances.
            if (webCmdHandler == null)
            {
                lock (objLock)
                {
                    if (webCmdHandler == null)
                    {
                        webCmdHandler = new WebCmdHandler(syncer,iPhone, iResource);
                    }
                }
            }
            return webCmdHandler;
        }

        /// <summary>
        /// 开始监视磁盘上的命令文件
        /// </summary>
        public void StartWatch()
        {
            // Folder.CheckFolder runs for both folders on every call, before the isWatching test,
            // so it also runs when the watcher is already active.
            Folder.CheckFolder(ShareFilePath);
            Folder.CheckFolder(DownloadTempFolder);
            if (!isWatching)
            {
                
                try
                {
                    
                    // Set before RunWorkerAsync so the worker's while loop passes its first check.
                    // A second StartWatch while the flag is set does nothing more.
                    isWatching = true;

                    cmdWatcher = new System.ComponentModel.BackgroundWorker();

                    cmdWatcher.DoWork += new System.ComponentModel.DoWorkEventHandler(HandleWebCmd);
                    // From here HandleWebCmd runs on a thread-pool thread. Exceptions from
                    // creating or starting the worker are swallowed and leave isWatching true.
                    cmdWatcher.RunWorkerAsync();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 停止监视
        /// </summary>
        public void StopWatch()
        {
            // Clearing the flag is what ends HandleWebCmd: the loop sees it at its next check,
            // which can be more than a second away because the loop sleeps between passes.
            isWatching = false;
            Thread.Sleep(500);
            try
            {
                // Exceptions from the cancel request are swallowed, so the cleared flag above is
                // what actually stops the loop.
                if (cmdWatcher != null && cmdWatcher.IsBusy)
                {
                    cmdWatcher.CancelAsync();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 网页命令处理
        /// </summary>
        /// <param name="cmd"></param>
        public void UrlHandler(string cmd)
        {
            if (!string.IsNullOrEmpty(cmd))
            {
                try
                {
                    //处理地址格式
                    string tmpUrl = cmd.TrimStart('#').Replace("91mobile://", "");
                    cmd = tmpUrl.TrimEnd('/');
                    // Final conversion by NetUtility.FromWebUrlString2; an empty result drops the
                    // command silently.
                    cmd = NetUtility.FromWebUrlString2(cmd);

                    if (!string.IsNullOrEmpty(cmd))
                    {
                        // Off the UI thread, BeginInvoke queues InvokeFunction and returns at
                        // once. On the owning thread the handler runs synchronously before
                        // UrlHandler returns.
                        if (syncer.InvokeRequired)
                        {
                            syncer.BeginInvoke(new ThreadInvokeDelegate(InvokeFunction), new object[] { cmd });
                        }
                        else
                        {
                            InvokeFunction(cmd);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// 读取命令文件并处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleWebCmd(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each pass scans the share folder, handles any command files, then sleeps one second.
            // Exceptions from the scan are swallowed so the loop keeps polling.
            while (isWatching)
            {
                try
                {
                    string[] fileList = Directory.GetFiles(ShareFilePath);
                    foreach (string filePath in fileList)
                    {
                        // Only files whose extension is exactly ".i" are commands, compared
                        // case-sensitively; other files are left untouched.
                        if (Path.GetExtension(filePath) == ".i")
                        {
                            string txt = "";
                            try
                            {
                                FileInfo file = new FileInfo(filePath);
                                // Only files created within the last ten minutes are read.
                                // Example: created at 12:00, at 12:09 the limit 12:10 is later
                                // than now and the file is read; at 12:11 it is not read, txt
                                // stays empty, and the file is only deleted.
                                if (file.CreationTime.AddMinutes(10) > DateTime.Now)
                                {
                                    using (StreamReader sr = file.OpenText())
                                        txt = sr.ReadToEnd();
                                }
                            }
                            catch
                            {
                            }

                            // Each .i file is deleted whether it was read, stale or unreadable, so
                            // a successfully deleted command is not seen again. If Delete throws,
                            // the outer catch ends this pass and the remaining files wait for the
                            // next one.
                            File.Delete(filePath);
                            if (!string.IsNullOrEmpty(txt))
                            {
                                try
                                {
                                    //处理地址格式
                                    txt = txt.Replace("91mobile://", "").TrimEnd('/');
                                    txt = NetUtility.FromWebUrlString2(txt);

                                    if (!string.IsNullOrEmpty(txt))
                                    {
                                        // The worker keeps going after BeginInvoke queues the
                                        // command, so several commands found in one pass can be
                                        // queued before any of them runs.
                                        if (syncer.InvokeRequired)
                                        {
                                            syncer.BeginInvoke(new ThreadInvokeDelegate(InvokeFunction), new object[] { txt });
                                        }
                                        else
                                        {
                                            InvokeFunction(txt);
                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Sets how quickly new command files are picked up and how long a cleared
                // isWatching can go unnoticed.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Appends a timestamped block with message, source and stack trace to err.log in the
        /// application folder. There is no try/catch, so a write failure propagates to the caller.
        /// </summary>
        private void Log(Exception e)
        {
            using (StreamWriter sw = new StreamWriter(PriviZo.SDK.Utility.Folder.AppFolder + @"\err.log", true))
            {
                sw.WriteLine(string.Format("---------- {0} ----------", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                sw.WriteLine(e.Message);
                sw.WriteLine(e.Source);
                sw.WriteLine(e.StackTrace);

                sw.WriteLine("---------- ---------- ----------");
                sw.Flush();
            }
        }

        /// <summary>
        /// Maps a character to a position from 1 to 62: 'a'–'z' give 1–26, '0'–'9' give 27–36 (for
        /// example '0' is 48-21=27), 'A'–'Z' give 37–62, and anything else gives -1. GetChar
        /// reverses this mapping.
        /// </summary>
        private int GetCharCode(char ch)
        {
            int code = -1;
            if (ch >= 'a' && ch <= 'z')
            {
                code = ch - 96;
            }
            else if (ch >= '0' && ch <= '9')
            {
                //09
                code = ch - 21;
            }
            else if (ch >= 'A' && ch <= 'Z')
            {
                //AZ
                code = ch - 28;// 65 - 37;
            }
            else
            {
                code = -1;
            }
            return code;
        }

        /// <summary>
        /// Reverses GetCharCode for positions 1 to 62; any other position yields a space. Example:
        /// 8 gives 'h', 30 gives '3', 45 gives 'I'.
        /// </summary>
        private char GetChar(int pos)
        {
            char ch = ' ';
            if (pos >= 1 && pos <= 26)
            {
                ch = (char)(pos + 96);
            }
            else if (pos >= 27 && pos <= 36)
            {
                ch = (char)(pos + 21);
            }
            else if (pos >= 37 && pos <= 62)
            {
                //62 = 37 + 25
                ch = (char)(pos + 28);
            }
            return ch;
        }

        /// <summary>
        /// Downloads a page, cuts out the text between a "var F=" marker and the next ",H=", and
        /// shifts its letters and digits around the 62 GetCharCode positions. Returns an empty
        /// string when the request fails, a marker is missing, or the first extracted character is
        /// not alphanumeric.
        /// </summary>
        private string FetchUrl(string url)
        {
            string data = string.Empty;
            try
            {
                string txt = "";
                HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(url);
                HttpWebResponse webRes = (HttpWebResponse)webReq.GetResponse();

                //文件编码为GB2312
                using (StreamReader sr = new StreamReader(webRes.GetResponseStream(), System.Text.Encoding.Default))
                {
                    // The body is decoded with Encoding.Default, the system ANSI code page, so the
                    // result depends on the machine's regional settings.
                    txt = sr.ReadToEnd();
                }

                //获取网页返回的字符串
                int ta = txt.IndexOf("var F=") + 7;
                // ta skips the six-character marker plus one more character, so a missing marker
                // (IndexOf -1) gives ta 6. tb stops one character before ",H=" and is -2 when that
                // is missing; the test below checks these two values. Example: var F="abc",H=
                // gives ta 7, tb 10 and tmp "abc".
                int tb = txt.IndexOf(",H=", ta) - 1;

                string tmp = string.Empty;
                if (ta != 6 && tb != -2)
                {
                    tmp = txt.Substring(ta, tb - ta);
                    StringBuilder sb = new StringBuilder();
                    // Every character shifts by offset = 8 - posA, so the first character always
                    // becomes GetChar(8), 'h'. Example: first char 'c' (3) gives offset 5, so 'a'
                    // (1) becomes 6, 'f'.
                    int pos = 8;
                    int posA = GetCharCode(tmp[0]);
                    if (posA != -1)
                    {
                        int offset = pos - posA;
                        int posB = -1;
                        foreach (char ch in tmp.ToCharArray())
                        {
                            posB = GetCharCode(ch);
                            if (posB != -1)
                            {
                                // Negative results wrap by adding 62. Example: first char 'z' (26)
                                // gives offset -18; 'a' (1) then yields -17, wraps to 45 and
                                // becomes 'I'. Results above 62 are not wrapped, and GetChar turns
                                // them into spaces.
                                if ((posB + offset) < 0)
                                {
                                    sb.Append(GetChar(62 + posB + offset));
                                }
                                else
                                {
                                    sb.Append(GetChar(posB + offset));
                                }
                            }
                            else
                            {
                                // Characters with no GetCharCode position are copied through
                                // unchanged.
                                sb.Append(ch);
                            }
                        }
                        data = sb.ToString();
                    }
                }

            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// 调用命令处理函数
        /// </summary>
        /// <param name="obj"></param>
        private void InvokeFunction(object cmd)
        {
            try
            {
                // A non-string argument becomes an empty URL, so no handler runs.
                string url = cmd as string??string.Empty;
                // The "at" query value selects the handler after ToLower. Unknown codes fall to
                // default and do nothing, and an exception here is swallowed by the catch below.
                string action = NetUtility.GetQueryValue(url, "at"); //请求类型

                switch (action.ToLower())
                {
                    // Several codes share handlers: "05" and "21" both set a wallpaper, "10" and
                    // "11" both export memos, and "02" and "03" reach handlers that open the same
                    // MusicBox window.
                    case "04":
                        DoUploadPic(url);
                        break;
                    case "05":
                        DoSetWallPaper(url);
                        break;
                    case "06":
                        DoDownToAlbum(url);
                        break;
                    case "02":
                        DoListenMusic(url);
                        break;
                    case "03":
                        DoDownloadMusic(url);
                        break;
                    case "01":
                        DoDownBook(url);
                        break;
                    case "07":
                        DoExportCalendar(url);
                        break;
                    case "08":
                        DoImportCalendar(url);
                        break;
                    case "09":
                        DoImportFlashMemo(url);
                        break;
                    case "10":
                        DoExportFlashMemo(url);
                        break;
                    case "11":
                        DoExportFlashMemo(url);
                        break;
                    case "21":
                        DoSetWallPaper(url);
                        break;
                    case "22":
                        DoDownloadRings(url);
                        break;
                    case "23":
                        DoDownloadTheme(url);
                        break;
                    case "99":
                        DoDownBooks(url);
                        break;
                    default:
                        break;
                }
                // Processes pending window messages once the handler returns. Any exception from a
                // handler skips this call and is swallowed by the catch below.
                Application.DoEvents();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 传照片到手机
        /// </summary>
        /// <param name="url"></param>
        private void DoUploadPic(string url)
        {
            // Requires a connected phone; otherwise a localized not-connected notice is shown and
            // no form is touched.
            if (ndMobile!=null && ndMobile.IsConnected)
            {
                string session = NetUtility.GetQueryValue(url, "s");
                // Only the presence of notice matters: any non-empty value becomes true in the
                // LoginService call below.
                string removePicSource = NetUtility.GetQueryValue(url, "notice");

                object o = null;
                // An open PhotosForm is found by type name and brought to the front, so repeated
                // commands reuse that window instead of loading another.
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f.GetType().Name == "PhotosForm")
                    {
                        f.Activate();
                        o = f;
                        break;
                    }
                }

                if (o == null)
                {
                    // Loaded from Photos.dll with the phone and resource objects as arguments,
                    // then shown. LoginService below runs only when an instance was obtained.
                    o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Photos.dll", "PhotosForm", new object[] { ndMobile, ndResource });
                    Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                }

                if (o != null)
                {
                    Common2.ndCallByName(o, "LoginService", Common2.enmCallType.Method, new object[] { session, !string.IsNullOrEmpty(removePicSource) });
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 设墙纸
        /// </summary>
        /// <param name="url"></param>
        private void DoSetWallPaper(string url)
        {
            // The whole command is URL-decoded first, and the query values below are read from the
            // decoded string.
            url = HttpUtility.UrlDecode(url);

            // Timestamp name to the second, always with a .jpg extension; two commands within the
            // same second get the same path.
            string _savePath = DownloadTempFolder + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            string src = NetUtility.GetQueryValue(url, "src");//文件地址
            // Prefers src and falls back to fullsrc when src is missing or empty.
            if(string.IsNullOrEmpty(src))
                src = NetUtility.GetQueryValue(url, "fullsrc");//文件地址

            // The callback runs when the download manager reports a state. Only Successful
            // continues; other states leave the file where it is.
            DownloadManagerForm.GetInstance(ndMobile, ndResource).NewDownload(src, _savePath, delegate(DownloadStates state, string srcPath, string savePath, long useTime)
            {
                if (state == DownloadStates.Successful)
                {
                    // A null image from Common.GetImageFormFile stops the wallpaper step.
                    Image img = Common.GetImageFormFile(savePath);
                    if (img != null)
                    {
                        object o = Common2.LoadClass(Folder.DllsFolder + "Wallpaper.dll", "Wallpaper_Entry", new object[] { ndMobile, ndResource });
                        if (o != null)
                        {
                            // The first argument is passed as null; only the downloaded image is
                            // supplied.
                            Common2.ndCallByName(o, "setWallpaper", Common2.enmCallType.Method, new object[] { null, img});
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 保存到相册
        /// </summary>
        /// <param name="url"></param>
        private void DoDownToAlbum(string url)
        {
            // Unlike DoUploadPic, this handler does not check the phone connection before starting
            // the download.
            url = HttpUtility.UrlDecode(url);

            string _savePath = DownloadTempFolder + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            string src = NetUtility.GetQueryValue(url, "src");//文件地址


            DownloadManagerForm.GetInstance(ndMobile, ndResource).NewDownload(src, _savePath, delegate(DownloadStates state, string srcPath, string savePath, long useTime)
            {
                if (state == DownloadStates.Successful)
                {
                    // UploadPhotos takes a list, so the single downloaded file is wrapped in one.
                    List<string> lstPics = new List<string>();
                    lstPics.Add(savePath);
                    object o = null;
                    // Same find-or-load lookup as DoUploadPic, but done inside the callback, so
                    // the form state is checked when the download finishes rather than when the
                    // command arrived.
                    foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                    {
                        if (f.GetType().Name == "PhotosForm")
                        {
                            f.Activate();
                            o = f;
                            break;
                        }
                    }

                    if (o == null)
                    {
                        o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Photos.dll", "PhotosForm", new object[] { ndMobile, ndResource });
                        Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                    }

                    if (o != null)
                    {
                        Common2.ndCallByName(o, "UploadPhotos", Common2.enmCallType.Method, new object[] {lstPics});
                    }
                }
            });
        }
        /// <summary>
        /// 听音乐
        /// </summary>
        /// <param name="url"></param>
        private void DoListenMusic(string url)
        {
            try
            {
                int n=url.IndexOf("&u=");
                int m=url.IndexOf("&s=");

                if (n != -1 && m != -1 && n < m)
                {
                    string tmpUrl = url.Substring(n + 3, m - n - 3);
                    string singer = "";
                    string album = "";
                    string songTitle = "";

                    string session = NetUtility.GetQueryValue(url, "s");
                    string songInfo = NetUtility.GetQueryValue(url, "i");

                    // i must have the form singer@album@title with exactly three parts; any other
                    // count leaves the command ignored.
                    string[] songInfos = songInfo.Split('@');

                    if (songInfos != null && songInfos.Length == 3)
                    {
                        singer = songInfos[0];
                        album = songInfos[1];
                        songTitle = songInfos[2];

                        // Fills the URL template: {N} gets the raw title, while {NE}, {SE} and
                        // {AE} get the title, singer and album URL-encoded as GB2312. Replacing
                        // {N} first leaves {NE} intact, since "{N}" needs a closing brace right
                        // after N.
                        tmpUrl = tmpUrl.Replace("{N}", songTitle)
                            .Replace("{NE}", HttpUtility.UrlEncode(songTitle, Encoding.GetEncoding("gb2312")))
                            .Replace("{SE}", HttpUtility.UrlEncode(singer, Encoding.GetEncoding("gb2312")))
                            .Replace("{AE}", HttpUtility.UrlEncode(album, Encoding.GetEncoding("gb2312")));
                        // The service is logged in with the command's session before it is handed
                        // to MusicBox.
                        Service.Login(session);

                        // The window gets the filled URL plus the plain metadata. In this handler
                        // any failure is swallowed without a message.
                        MusicBox form = new MusicBox(ndMobile, ndResource, Service, tmpUrl, singer, album, songTitle);
                        form.Show();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 下载音乐
        /// </summary>
        /// <param name="url"></param>
        private void DoDownloadMusic(string url)
        {
            try
            {
                // Parsing and window are the same as in DoListenMusic; the only difference is that
                // the catch shows a localized failure message.
                int n = url.IndexOf("&u=");
                int m = url.IndexOf("&s=");


                if (n != -1 && m != -1 && n < m)
                {
                    string tmpUrl = url.Substring(n + 3, m - n - 3);
                    string singer = "";
                    string album = "";
                    string songTitle = "";

                    string session = NetUtility.GetQueryValue(url, "s");
                    string songInfo = NetUtility.GetQueryValue(url, "i");

                    string[] songInfos = songInfo.Split('@');

                    if (songInfos != null && songInfos.Length == 3)
                    {
                        singer = songInfos[0];
                        album = songInfos[1];
                        songTitle = songInfos[2];

                        tmpUrl = tmpUrl.Replace("{N}", songTitle)
                            .Replace("{NE}", HttpUtility.UrlEncode(songTitle, Encoding.GetEncoding("gb2312")))
                            .Replace("{SE}", HttpUtility.UrlEncode(singer, Encoding.GetEncoding("gb2312")))
                            .Replace("{AE}", HttpUtility.UrlEncode(album, Encoding.GetEncoding("gb2312")));
                        Service.Login(session);

                        MusicBox form = new MusicBox(ndMobile, ndResource, Service, tmpUrl, singer, album, songTitle);
                        form.Show();
                    }
                }
            }
            catch
            {
                MessageBox.Show(ndResource.Language.GetString("WebSite.Message.MusicFail"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 下载图书
        /// </summary>
        /// <param name="url"></param>
        private void DoDownBook(string url)
        {
            try
            {
                url = HttpUtility.UrlDecode(url);
                string address = NetUtility.GetQueryValue(url, "url");
                string bookName = NetUtility.GetQueryValue(url, "bookname");
                string authorName = NetUtility.GetQueryValue(url, "cname");
                long bookId = -1;
                // TryParse writes 0 to bookId when the value is missing or not a number, so the -1
                // default never survives. Either way the parsed value goes on to AddToDownList and
                // AddDownNovelHistory.
                long.TryParse(NetUtility.GetQueryValue(url, "bookid"), out bookId);
                string session = NetUtility.GetQueryValue(url, "s");

                // Without a url value nothing happens: no download, no login and no history entry.
                if (!string.IsNullOrEmpty(address))
                {
                    string _savePath = DownloadTempFolder + DateTime.Now.ToString("yyyyMMddHHmmss");

                    string orgExtension = string.Empty;
                    try
                    {
                        orgExtension = Path.GetExtension(address);
                        _savePath += orgExtension;
                    }
                    catch
                    {
                        orgExtension = ".txt";
                        _savePath += orgExtension;
                    }

                    // A new Books object is loaded for each command. The final true argument here
                    // differs from DoDownBooks, which passes false.
                    object o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Books.dll", "Books", new object[] { ndMobile, ndResource });
                    if (o != null)
                    {
                        Common2.ndCallByName(o, "AddToDownList", Common2.enmCallType.Method, new object[] { address, bookName, bookId, authorName,true});
                    }

                    // The login comes after the item is queued and before the history record.
                    Service.Login(session);
                    Service.AddDownNovelHistory(bookId);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// 下载图书
        /// </summary>
        /// <param name="url"></param>
        private void DoDownBooks(string url)
        {
            try
            {
                url = HttpUtility.UrlDecode(url);
                NetUtility.GetQueryValue(url, "url");
                // bookids is a comma-separated list. It is sent whole to GetBookDownloadAddress
                // and split locally afterwards for history.
                string bookIDs = NetUtility.GetQueryValue(url, "bookids");
                string session = NetUtility.GetQueryValue(url, "s");

                // Login precedes the address query on the shared service object.
                Service.Login(session);

                DataSet ds = Service.GetBookDownloadAddress(bookIDs);
                // Only the first table is read. A result with no tables ends the command without
                // loading Books or recording history.
                if (ds.Tables.Count > 0)
                {
                    // One Books object serves every row of the batch; AddToDownList is skipped for
                    // all rows if loading returns null.
                    object o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Books.dll", "Books", new object[] { ndMobile, ndResource });

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {                    
                        // The per-row try keeps one bad row, such as one missing a column, from
                        // stopping the rest of the batch.
                        try
                        {
                            string book_id = dr["bookid"].ToString();
                            string book_address = dr["Address"].ToString();
                            string bookName = dr["bookname"].ToString();
                            string authorName = dr["CName"].ToString();


                            // The queued name is the book name plus .ndz. The id is parsed to int
                            // here (0 when unparsable), unlike the long used in DoDownBook.
                            string bookNameFile = bookName + ".ndz";
                            int _bookId = 0;
                            int.TryParse(book_id, out _bookId);

                            if (o != null)
                            {
                                Common2.ndCallByName(o, "AddToDownList", Common2.enmCallType.Method, new object[] { book_address, bookNameFile, _bookId, authorName, false });
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // History is recorded for each id in the original list that parses as a long,
                    // whether or not it produced a row. Example: "12,x,34" records 12 and 34.
                    string[] ids = bookIDs.Split(',');
                    long tmpId;
                    foreach (string tmpBookId in ids)
                    {
                        if (long.TryParse(tmpBookId,out tmpId))
                        {
                            Service.AddDownNovelHistory(tmpId);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 导出日历
        /// </summary>
        /// <param name="url"></param>
        private void DoExportCalendar(string url)
        {
            // Requires a connected phone. The login happens before any calendar window is found or
            // created.
            if (ndMobile != null && ndMobile.IsConnected)
            {
                string session = NetUtility.GetQueryValue(url, "s");
                Service.Login(session);

                object o = null;
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f.GetType().Name == "CalendarListForm")
                    {
                        f.Activate();
                        o = f;
                        break;
                    }
                }

                // With no calendar window open, a new CalendarListForm is loaded with the final
                // flag true and shown.
                if (o == null)
                {
                    //自有浏览器打开日历同步页面
                    o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Calendar.dll", "CalendarListForm", new object[] { ndMobile, ndResource, Service, true });
                    Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                }
                else//已有日历同步页面打开
                {
                    // Both values stay false if either property cannot be read, which sends
                    // control to the branch that opens a new window.
                    bool webPage=false;
                    bool export = false;
                    try
                    {
                        //判断现有页面是否为自动打开的
                        webPage = (bool)Common2.ndCallByName(o, "IsForWeb", Common2.enmCallType.Get);
                        //判断现有页面是否处于导入页面
                        export = (bool)Common2.ndCallByName(o, "IsImport", Common2.enmCallType.Get);
                    }
                    catch{}

                    // The open window is reused only when IsForWeb is true and IsImport is true,
                    // the same flag this method passes when creating one. Otherwise a second
                    // window is loaded and shown, and the first stays open.
                    if (webPage && export)
                    {
                        Common2.ndCallByName(o, "LoginService", Common2.enmCallType.Method, new object[] { session});
                    }
                    else//其他情况下自动打开浏览器
                    {
                        o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Calendar.dll", "CalendarListForm", new object[] { ndMobile, ndResource, Service, true });
                        Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                    }
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 导入日历
        /// </summary>
        /// <param name="url"></param>
        private void DoImportCalendar(string url)
        {
            // Mirrors DoExportCalendar with the flag inverted throughout: the new form gets false,
            // and an open one is reused only when it reports IsForWeb true and IsImport false.
            if (ndMobile != null && ndMobile.IsConnected)
            {
                string session = NetUtility.GetQueryValue(url, "s");
                Service.Login(session);

                object o = null;
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f.GetType().Name == "CalendarListForm")
                    {
                        f.Activate();
                        o = f;
                        break;
                    }
                }

                if (o == null)
                {
                    //自有浏览器打开日历同步页面
                    o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Calendar.dll", "CalendarListForm", new object[] { ndMobile, ndResource, Service, false });
                    Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                }
                else
                {
                    bool webPage = false;
                    bool import = false;
                    try
                    {
                        //判断现有页面是否为自动打开的
                        webPage = (bool)Common2.ndCallByName(o, "IsForWeb", Common2.enmCallType.Get);
                        //判断现有页面是否处于导入页面
                        import = (bool)Common2.ndCallByName(o, "IsImport", Common2.enmCallType.Get);
                    }
                    catch { }

                    // Any other combination, including unreadable properties, loads and shows
                    // another CalendarListForm created with false.
                    if (webPage && !import)
                    {
                        Common2.ndCallByName(o, "LoginService", Common2.enmCallType.Method, new object[] { session });
                    }
                    else//其他情况下自动打开浏览器
                    {
                        o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Calendar.dll", "CalendarListForm", new object[] { ndMobile, ndResource, Service, false });
                        Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                    }
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 闪记同步
        /// </summary>
        /// <param name="url"></param>
        private void DoImportFlashMemo(string url)
        {
            if (ndMobile != null && ndMobile.IsConnected)
            {
                string session = NetUtility.GetQueryValue(url, "s");
                // Login with the command's session happens before the NoteListForm lookup, and the
                // same service object is passed to a newly created form.
                Service.Login(session);
                
                object o = null;
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f.GetType().Name == "NoteListForm")
                    {
                        f.Activate();
                        o = f;
                        break;
                    }
                }

                if (o == null)
                {
                    // Memo import creates NoteListForm with true as the last argument;
                    // DoExportFlashMemo passes false.
                    o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Notes.dll", "NoteListForm", new object[] { ndMobile, ndResource, Service,true });
                    Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                }
                else
                {
                    // An open NoteListForm is reused whatever mode it was created in; only
                    // LoginService is called on it with the new session.
                    Common2.ndCallByName(o, "LoginService", Common2.enmCallType.Method, new object[] { session});
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 闪记同步
        /// </summary>
        /// <param name="url"></param>
        private void DoExportFlashMemo(string url)
        {
            if (ndMobile != null && ndMobile.IsConnected)
            {
                string session = NetUtility.GetQueryValue(url, "s");
                Service.Login(session);

                object o = null;
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f.GetType().Name == "NoteListForm")
                    {
                        f.Activate();
                        o = f;
                        break;
                    }
                }

                if (o == null)
                {
                    // Same as DoImportFlashMemo except for the false flag passed when a new form
                    // is created.
                    o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\Notes.dll", "NoteListForm", new object[] { ndMobile, ndResource, Service,false });
                    Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                }
                else
                {
                    Common2.ndCallByName(o, "LoginService", Common2.enmCallType.Method, new object[] { session });
                }
            }
            else
            {
                MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// 邀请好友送短信
        /// </summary>
        /// <param name="url"></param>
        private void DoInvitation(string url)
        {
            try
            {
                // The login uses s read from the raw URL. The other fields are read after the
                // whole URL is decoded with Encoding.Default.
                string session = NetUtility.GetQueryValue(url, "s");
                Service.Login(session);

                url = HttpUtility.UrlDecode(url, Encoding.Default);
                string fromname = NetUtility.GetQueryValue(url, "fromname");
                string mobile = NetUtility.GetQueryValue(url, "mobile");
                string invitationGuid = NetUtility.GetQueryValue(url, "guid");

                // The message text is a fixed Chinese recommendation sentence with the sender name
                // inserted.
                string webmsg = string.Format("你好！我是{0}，我最近正在使用91手机助手，感觉不错，推荐你也试试！", fromname);

                int invitationId = 0;
                // ShowDialog returns the invitation id through its out parameter. The service is
                // notified only when the dialog ends with OK.
                if (System.Windows.Forms.DialogResult.OK == SendMSM.ShowDialog(ndMobile, ndResource, fromname, mobile, webmsg, out invitationId))
                {
                    // The key sent with the id is the MD5 of a fixed prefix followed by the
                    // invitation id and the guid as text.
                    string inviteAPIKey = NetUtility.MD5Encrypt("INVITE-API-KEY-PLACEHOLDER" + invitationId + invitationGuid);
                    Service.InviteStatic(invitationId, inviteAPIKey);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 下载铃声
        /// </summary>
        /// <param name="url"></param>
        private void DoDownloadRings(string url)
        {
            // src only names the saved file; the download itself uses fullsrc below. This command
            // is not URL-decoded, unlike the wallpaper and theme handlers.
            string srcUrl = NetUtility.GetQueryValue(url, "src");
            // Fallback name, kept only if Path.GetFileName throws on src. Path.GetTempFileName
            // also creates an empty file in the temp folder.
            string tempName = Path.GetTempFileName() + ".mp3";
            try
            {
                tempName = Path.GetFileName(srcUrl);
            }
            catch
            {
            }
            string _savePath = DownloadTempFolder + tempName;
            string fullSrc = "";
            int n = url.IndexOf("&fullsrc=");
            if (n != -1)
            {
                int partLen = "&fullsrc=".Length;
                int end = url.IndexOf("&s=");
                if (end > n)
                {
                    fullSrc = url.Substring(n + partLen, end - n - partLen);
                }
                else
                {
                    fullSrc = url.Substring(n + partLen);
                }
            }

            // Without fullsrc the download manager receives an empty source. On success the file
            // is sent to the phone through SetRing.
            DownloadManagerForm.GetInstance(ndMobile, ndResource).NewDownload(fullSrc, _savePath, delegate(DownloadStates state, string srcPath, string savePath, long useTime)
            {
                if (state == DownloadStates.Successful)
                {
                    SetRing(savePath);
                }

            });
        }
        /// <summary>
        /// 下载主题
        /// </summary>
        /// <param name="url"></param>
        private void DoDownloadTheme(string url)
        {
            // The decoded URL supplies src, or fullsrc when src is empty.
            url = HttpUtility.UrlDecode(url);
            string src = NetUtility.GetQueryValue(url, "src");//文件地址

            if (string.IsNullOrEmpty(src))
            {
                src = NetUtility.GetQueryValue(url, "fullsrc");
            }

            string destId = NetUtility.GetQueryValue(url, "f_id");

            if (!string.IsNullOrEmpty(destId))
            {
                src += "&f_id=" + destId;
            }
            SetTheme(src);
        }

        /// <summary>
        /// 下载音乐
        /// </summary>
        /// <param name="src">Mp3的地址</param>
        /// <param name="singer">歌手</param>
        /// <param name="album">专辑</param>
        /// <param name="title">歌曲</param>
        public void DoDownLoadMusic(string src,string singer,string album,string title)
        {
            // This overload downloads without setting a ring.
            DoDownLoadMusic(src, singer, album, title, false);
        }
        /// <summary>
        /// 下载音乐
        /// </summary>
        /// <param name="src">Mp3的地址</param>
        /// <param name="singer">歌手</param>
        /// <param name="album">专辑</param>
        /// <param name="title">歌曲</param>
        public void DoDownLoadMusic(string src,string singer,string album,string title,bool isSetRing)
        {
            // Only the empty string is rejected here; a null src passes this test.
            if (src != string.Empty)
            {
                // The GUID name keeps concurrent downloads apart. The extension is copied from
                // src, or .mp3 is used when Path.GetExtension throws.
                string _savePath = DownloadTempFolder + Guid.NewGuid().ToString();
                try
                {
                    _savePath += Path.GetExtension(src);
                }
                catch
                {
                    _savePath += ".mp3";
                }
                // This public method can run without StartWatch, which is where Folder.CheckFolder
                // is otherwise called for this folder.
                Folder.CheckFolder(DownloadTempFolder);

                // Display name such as singer-title.mp3, passed as the last NewDownload argument.
                string displayFileName = GetFileName(_savePath,singer,title);

                DownloadManagerForm.GetInstance(ndMobile, ndResource).NewDownload(src, _savePath, delegate(DownloadStates state, string srcPath, string savePath, long useTime)
                {
                    if (state == DownloadStates.Successful)
                    {
                        if (isSetRing)//直接设铃声
                        {
                            // The GUID file is renamed to the display name in the same folder,
                            // replacing any existing file. If the rename fails, the exception is
                            // ignored and SetRing's existence check on newName decides whether
                            // anything is uploaded.
                            string newName = Path.Combine(Path.GetDirectoryName(savePath), GetFileName(savePath, singer, title));
                            try
                            {
                                if (File.Exists(newName))
                                {
                                    File.Delete(newName);
                                }
                                File.Move(savePath, newName);
                            }
                            catch
                            { }

                            SetRing(newName);
                        }
                        else
                        {
                            // Phones with VersionNumber 300 or more get a save dialog; lower
                            // versions go to AddToiPod. Example: 312 opens the dialog.
                            if (ndMobile.VersionNumber >= 300)
                            {
                                SaveToLocal(savePath, singer, album, title);
                            }
                            else
                            {
                                AddToiPod(savePath, singer, album, title);
                            }
                        }
                    }
                },displayFileName);
            }
        }
        /// <summary>
        /// 获取展示文件名称
        /// </summary>
        /// <param name="tempSavePath">临时文件地址</param>
        /// <param name="singer">歌手</param>
        /// <param name="title">音乐名称</param>
        /// <returns></returns>
        private string GetFileName(string tempSavePath,string singer, string title)
        {
            string displayFileName = "";
            try
            {
                // GetLegalWinName adjusts the title. The following Path.GetFileName result is
                // discarded; that call only throws on invalid path characters, in which case a
                // temp-file name, which also creates that temp file, replaces the title.
                title = Common.GetLegalWinName(title);
                Path.GetFileName(title);
            }
            catch
            {
                title = Path.GetFileNameWithoutExtension(Path.GetTempFileName());
            }

            // With a singer the name is singer-title plus the extension of tempSavePath; without
            // one it is the title plus that extension. Example: singer A, title B and path x.mp3
            // give A-B.mp3.
            if (!string.IsNullOrEmpty(singer))
            {
                try
                {
                    displayFileName = Common.GetLegalWinName(singer) + "-" + title + Path.GetExtension(tempSavePath);
                    Path.GetFileName(displayFileName);
                }
                catch
                {
                    displayFileName = title + Path.GetExtension(tempSavePath);
                }
            }
            else
            {
                displayFileName = title + Path.GetExtension(tempSavePath);
            }

            return displayFileName;
        }
        /// <summary>
        /// 保存到本地磁盘
        /// </summary>
        /// <param name="tempSavePath">临时文件地址</param>
        private void SaveToLocal(string tempSavePath,string singer, string album, string title)
        {
            // The dialog suggests the GetFileName display name, and the filter allows any
            // extension.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "All Files(*.*)|*.*";
            sfd.FileName = GetFileName(tempSavePath, singer, title);
            if (DialogResult.OK == sfd.ShowDialog())
            {
                // An existing target is deleted first because File.Copy below does not overwrite.
                // If that delete fails, Copy throws and its message is shown.
                if (File.Exists(sfd.FileName))
                {
                    try
                    {
                        File.Delete(sfd.FileName);
                    }
                    catch
                    {
                    }
                }
                try
                {
                    // Copy then delete: if the copy fails the temp file stays, and the exception
                    // message is shown to the user.
                    File.Copy(tempSavePath, sfd.FileName);
                    File.Delete(tempSavePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        /// <summary>
        /// 保存到iPod
        /// </summary>
        /// <param name="filePath"></param>
        private void AddToiPod(string filePath,string singer, string album, string title)
        {
            
                // The connection and version are checked again here; with VersionNumber 300 or
                // more only a localized notice is shown.
                if (ndMobile != null && ndMobile.IsConnected)
                {
                    if (ndMobile.VersionNumber >= 300)
                    {
                        MessageBox.Show(ndResource.Language.GetString("iPod.Message.Version"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Same find-or-load pattern as the photo handlers, keyed on the iPodForm
                        // type name.
                        object o = null;
                        foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                        {
                            if (f.GetType().Name == "iPodForm")
                            {
                                f.Activate();
                                o = f;
                                break;
                            }
                        }
                        if (o == null)
                        {
                            o = Common2.LoadClass(AppDomain.CurrentDomain.BaseDirectory + "Dlls\\iPod.dll", "iPodForm", new object[] { ndMobile, ndResource });
                            Common2.ndCallByName(o, "Show", Common2.enmCallType.Method);
                        }

                        if (o != null)
                        {
                            // Media details travel as one string of ?-separated name=value pairs.
                            // Example: ?url=D:\t\x.mp3?title=T?album=A?artist=S.
                            Common2.ndCallByName(o, "UploadMedia", Common2.enmCallType.Method, new object[] { string.Format("?url={0}?title={1}?album={2}?artist={3}", filePath, title, album, singer) });
                        }
                    }
                }
                else
                {
                    MessageBox.Show(ndResource.Language.GetString("Common.Message.NotConnect"), ndResource.Language.GetString("Common.Message.Info"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            
        }
        /// <summary>
        /// 设置铃声
        /// </summary>
        /// <param name="filePath"></param>
        private void SetRing(string filePath)
        {
            // Requires an existing file, so a missing download or a failed rename in
            // DoDownLoadMusic skips the upload.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                // A new Rings_Entry is loaded from the Dlls folder on each call, with the phone
                // and resource objects as arguments.
                object o = Common2.LoadClass(Folder.DllsFolder + "Rings.dll", "Rings_Entry", new object[] { ndMobile, ndResource });

                if (o != null)
                {
                    bool result = (bool)Common2.ndCallByName(o, "UploadRingtone", Common2.enmCallType.Method, new object[] { filePath });
                }
            }
        }
        /// <summary>
        /// 下载主题
        /// </summary>
        /// <param name="themeUrl"></param>
        private void SetTheme(string themeUrl)
        {
            // Theme commands download nothing in this class: the URL goes straight to a freshly
            // loaded Theme object with true as the second argument.
            object o = Common2.LoadClass(Folder.DllsFolder + "Theme.dll", "Theme", new object[] { ndMobile, ndResource });

            if (o != null)
            {
                Common2.ndCallByName(o, "LoadThemeFromWebToPhone", Common2.enmCallType.Method, new object[] { themeUrl,true });
            }
        }

        /// <summary>
        /// Appends one line to a log file in the application base directory; unlike Log(Exception),
        /// write errors are swallowed.
        /// </summary>
        private void Log(string s)
        {
            try
            {
                
                using (StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "WebCmdHandler.log", true))
                {
                    sw.WriteLine(s);

                    sw.Flush();
                }
            }
            catch
            {
            }
        }
    }
}
