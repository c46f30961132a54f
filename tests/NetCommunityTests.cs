/*
 * Drives the web-community side through the phone fixture: the URL command handler and its watched
 * folder of dropped command files, URL protocol registration, version comparison, the album,
 * upload and invitation forms, and the download manager and downloader against local HTTP and FTP
 * servers. Forms are built directly, and their private handlers and fields are reached by
 * reflection with the Inside flags. A Dialogs instance answers the modal boxes they open and
 * records which appeared. Effects are read back from the function log, the file system, the
 * registry or the data file. Pump keeps the message loop turning while timers and background work
 * finish.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PriviZo.Functions.NetCommunity;
using PriviZo.SDK.NetServices;
using PriviZo.SDK.Utility;
using PriviZo.Windows.Forms;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Shares the one Phone fixture with the other "phone" test classes, so they all see the same
    /// device folder and run one after another.
    /// </summary>
    [Collection("phone")]
    public class NetCommunityTests
    {
        /// <summary>
        /// Reflection lookups need these flags to find private handlers and fields as well as
        /// public ones, on instances only.
        /// </summary>
        private const BindingFlags Inside = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly Phone phone;

        /// <summary>
        /// xUnit builds this class again for every test, so the community folder variable is set
        /// afresh each time, under the phone's folder.
        /// </summary>
        public NetCommunityTests(Phone phone)
        {
            this.phone = phone;
            Environment.SetEnvironmentVariable("PRIVIZO_COMMUNITY", Path.Combine(phone.Folder, "community"));
        }

        /// <summary>
        /// Whole text of the log file in the output folder, or empty if there is none yet. Tests
        /// take its text before an action and read only the part past that length, which holds as
        /// long as the log is only appended to.
        /// </summary>
        private static string FunctionLog
        {
            get { string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HostFunctions.log"); return File.Exists(file) ? File.ReadAllText(file) : string.Empty; }
        }

        /// <summary>
        /// Runs the message loop in 50 ms steps until done returns true or ten seconds pass. It
        /// does not fail on timeout, so the assertions after each call decide. Timers, BeginInvoke
        /// calls and file watchers need the loop to turn on this thread.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void WebCommandsAreDispatchedByTheirCode()
        {
            using (Form syncer = new Form())
            {
                // GetInstance takes the form that work is marshalled back to; the test checks only
                // the log lines that dispatch writes.
                WebCmdHandler handler = WebCmdHandler.GetInstance(syncer, phone.Device, new ResourceInterface());
                string before = FunctionLog;
                // Command 23 loads a theme. The expected argument is the src text, URL-decoded and
                // without the closing slash, so the "&f_id=7" after it stays part of the address.
                handler.UrlHandler("91mobile://?at=23&src=http%3a%2f%2f127.0.0.1%2ftheme.zip&f_id=7/");
                Assert.Contains("Theme.LoadThemeFromWebToPhone(http://127.0.0.1/theme.zip&f_id=7, True)", FunctionLog.Substring(before.Length));
                before = FunctionLog;
                // An unknown command code, 77 here, must leave the log unchanged.
                handler.UrlHandler("91mobile://?at=77&src=http%3a%2f%2f127.0.0.1%2ftheme.zip/");
                Assert.Equal(before, FunctionLog);

                // The calendar's export (07) and import (08) commands find the calendar window that
                // is open already, one opened for the other direction.
                foreach (string command in new[] { "07", "08" })
                {
                    // The calendar form is loaded from its own assembly by class name. The last
                    // constructor argument is true only for command 08, so each command meets a
                    // window opened for the other direction.
                    using (Form calendar = (Form)Common2.LoadClass(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dlls", "Calendar.dll"), "CalendarListForm", new object[] { phone.Device, null, null, command == "08" }))
                    {
                        calendar.Show();
                        before = FunctionLog;
                        handler.UrlHandler("91mobile://?at=" + command + "&s=session" + command + "/");
                        // Equal rather than Contains: the handler must write exactly one log line,
                        // the login call carrying the session from the s parameter.
                        Assert.Equal("CalendarListForm.LoginService(session" + command + ")" + Environment.NewLine, FunctionLog.Substring(before.Length));
                    }
                }
            }
        }

        [Fact]
        public void DroppedCommandFilesAreReadOnceAndOldOnesSkipped()
        {
            // The watched folder is "91Share" in the temp directory, and both command files are
            // written there before watching starts.
            string share = Path.Combine(Path.GetTempPath(), "91Share");
            Directory.CreateDirectory(share);
            string fresh = Path.Combine(share, "fresh.i"), old = Path.Combine(share, "old.i");
            File.WriteAllText(old, "91mobile://?at=23&src=http%3a%2f%2f127.0.0.1%2fold.zip/");
            // Dating this file half an hour back makes it one the watcher must remove without
            // running its command.
            File.SetLastWriteTime(old, DateTime.Now.AddMinutes(-30));
            File.WriteAllText(fresh, "91mobile://?at=23&src=http%3a%2f%2f127.0.0.1%2ffresh.zip/");
            string before = FunctionLog;
            using (Form syncer = new Form())
            {
                syncer.Show();
                // A new handler rather than the shared instance, so its watch can be started and
                // stopped within this test.
                WebCmdHandler handler = new WebCmdHandler(syncer, phone.Device, new ResourceInterface());
                handler.StartWatch();
                // Waits until both files are gone and the log has grown, or until ten seconds
                // pass.
                Pump(() => !File.Exists(fresh) && !File.Exists(old) && FunctionLog.Length > before.Length);
                handler.StopWatch();
            }
            // Only log text written since the start is checked: the fresh theme address must be in
            // it, the old one not, and neither file may remain.
            string added = FunctionLog.Substring(before.Length);
            Assert.Contains("fresh.zip", added);
            Assert.DoesNotContain("old.zip", added);
            Assert.False(File.Exists(fresh) || File.Exists(old));
        }

        [Fact]
        public void TheUrlProtocolIsRegisteredAndRemoved()
        {
            // The checks bracket the whole cycle: registering must make CheckIsRegUrl true, and
            // removing must make it false again.
            WebCmdReg reg = new WebCmdReg();
            Assert.True(reg.RegUrl());
            Assert.True(reg.CheckIsRegUrl());
            using (RegistryKey command = Registry.ClassesRoot.OpenSubKey("91mobile\\shell\\open\\command"))
            {
                // The open command must end with the quoted program name and a quoted "%1", so the
                // shell passes the whole URL as one argument.
                Assert.EndsWith("91Mobile.exe\" \"%1\"", (string)command.GetValue(""));
            }
            // An empty "URL Protocol" value on the key is what marks it to the shell as a URL
            // scheme.
            Assert.Equal(string.Empty, Registry.ClassesRoot.OpenSubKey("91mobile").GetValue("URL Protocol"));
            Assert.True(reg.UnRegUrl());
            Assert.False(reg.CheckIsRegUrl());
        }

        [Fact]
        public void VersionsCompareTheirPartsAsNumbers()
        {
            WebCmdReg reg = new WebCmdReg();
            // Parts compare as numbers, not text. "10" beats "9" and "2" is below "10", where a
            // string comparison would put "9" and "2" above "10" by their first character.
            Assert.Equal(1, reg.CompareVersion("1.0.0.3", "1.0.0.2"));
            Assert.Equal(1, reg.CompareVersion("1.0.0.10", "1.0.0.9"));
            Assert.Equal(-1, reg.CompareVersion("1.2.0.0", "1.10.0.0"));
            Assert.Equal(-1, reg.CompareVersion("1.0.0.1", "1.0.0.2"));
            Assert.Equal(0, reg.CompareVersion("1.0.0.2", "1.0.0.2"));
            // An empty version yields 0 here, not -1.
            Assert.Equal(0, reg.CompareVersion("", "1.0.0.2"));
        }

        [Fact]
        public void AnAlbumNeedsAName()
        {
            // Queues one OK answer for the single message box this test expects.
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK))
            using (CreateWebAlbumForm form = new CreateWebAlbumForm(new ResourceInterface()))
            {
                form.Show();
                // Calls the private OK handler directly with the album name left empty.
                form.GetType().GetMethod("btn_Ok_Click", Inside).Invoke(form, new object[] { null, EventArgs.Empty });
                // Exactly one message box must appear, and the form must not be left with an OK
                // result.
                Assert.Single(dialogs.Seen);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void TheUploadLinkOpensThePictureDialog()
        {
            using (Dialogs dialogs = new Dialogs().Answer("DialogForm", DialogResult.Cancel))
            using (NetCommunityForm form = new NetCommunityForm(phone.Device, new ResourceInterface()))
            {
                // A navigation to the upload page; the empty string is the target frame.
                WebBrowserNavigatingEventArgs link = new WebBrowserNavigatingEventArgs(new Uri("http://127.0.0.1/pic/list.aspx?action=uploadpic"), "");
                form.GetType().GetMethod("myBrowser_Navigating", Inside).Invoke(form, new object[] { null, link });
                // The handler must cancel this navigation and open the picture dialog instead.
                // Dialogs answers that with Cancel so the test goes on.
                Assert.True(link.Cancel);
                Assert.Equal(new[] { "DialogForm" }, dialogs.Seen);
            }
        }

        [Fact]
        public void PicturesGoUpToTheAlbumsFolderAndAreRecorded()
        {
            ServiceHelper service = new ServiceHelper();
            // The new album's id sets the folder. With id 257, for example, pictures go to
            // upload/<today>/2/257, because album / 100 is integer division.
            int album = service.AddPicAlbum("Holiday", 3);
            string root = Path.Combine(phone.Folder, "ftp");
            Directory.CreateDirectory(root);
            // The FTP server runs as a child process rooted at the ftp folder, on a port from
            // FreePort.
            int port = SdkTests.FreePort();
            string picture = Path.Combine(phone.Folder, "beach.png");
            // A small blank bitmap saved as PNG is enough to upload.
            new System.Drawing.Bitmap(20, 20).Save(picture);
            using (System.Diagnostics.Process server = FtpServer.Start(root, port))
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK))
            {
                FtpHelper ftp = new FtpHelper();
                // InitFtpComponent runs before Connect. The address is host:port, with the test
                // account's name and password.
                ftp.InitFtpComponent();
                Assert.True(ftp.Connect("127.0.0.1:" + port, "privizo", "privizo"));
                string chosen = null;
                // The callback stores the id the form reports; the test does not assert on it.
                using (ImageCardListForm cards = new ImageCardListForm(service, ftp, delegate (ImageCardListForm f, bool ok, string id) { chosen = id; }, phone.Device, new ResourceInterface()))
                {
                    cards.Show();
                    cards.LoadImage(new List<string> { picture });
                    // The album list is a private field; setting its value selects the album
                    // created above.
                    ComboBox albums = (ComboBox)cards.GetType().GetField("cbbWebCategory", Inside).GetValue(cards);
                    albums.SelectedValue = album.ToString();
                    // DoUpload is private, and its bool result must be true for a full upload.
                    Assert.True((bool)cards.GetType().GetMethod("DoUpload", Inside).Invoke(cards, null));
                }
                // The server is stopped before the block ends, so the folder checks below read a
                // finished tree.
                server.Kill();
            }
            // Exactly one PNG may exist anywhere under upload, and it must sit in the dated album
            // folder.
            string[] uploaded = Directory.GetFiles(Path.Combine(root, "upload"), "*.png", SearchOption.AllDirectories);
            Assert.Single(uploaded);
            string expected = Path.Combine(root, "upload", DateTime.Now.ToString("yyyy-MM-dd"), (album / 100).ToString(), album.ToString());
            Assert.Equal(expected, Path.GetDirectoryName(uploaded[0]));
            // The service's data file must record the same relative path, with forward slashes.
            string data = File.ReadAllText(ServiceHelper.DataFile);
            Assert.Contains("upload/" + DateTime.Now.ToString("yyyy-MM-dd") + "/" + album / 100 + "/" + album + "/", data);
        }

        [Fact]
        public void TheDownloadManagerReportsSuccessAndFailure()
        {
            string site = Path.Combine(phone.Folder, "site");
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "book.txt"), "a book");
            int port = SdkTests.FreePort();
            // The local web site serves the site folder as a child process on its own port.
            using (System.Diagnostics.Process server = WebSite.Start(site, port))
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK))
            {
                // GetInstance returns the manager; its callbacks report each download's final
                // state.
                DownloadManagerForm manager = DownloadManagerForm.GetInstance(phone.Device, new ResourceInterface());
                List<DownloadStates> states = new List<DownloadStates>();
                string saved = Path.Combine(phone.Folder, "book.txt");
                manager.NewDownload("http://127.0.0.1:" + port + "/book.txt", saved, delegate (DownloadStates state, string src, string path, long time) { states.Add(state); });
                // The second download asks a port from FreePort with no server on it, so it must
                // fail and write no file.
                manager.NewDownload("http://127.0.0.1:" + SdkTests.FreePort() + "/none.txt", saved + ".2", delegate (DownloadStates state, string src, string path, long time) { states.Add(state); });
                // Waits for both callbacks. One must report success and one failure, and only one
                // message box may appear.
                Pump(() => states.Count == 2);
                Assert.Contains(DownloadStates.Successful, states);
                Assert.Contains(DownloadStates.Failed, states);
                Assert.Equal("a book", File.ReadAllText(saved));
                Assert.False(File.Exists(saved + ".2"));
                Assert.Single(dialogs.Seen);

                // A batch with two books of one name, and a row whose address is queued already.
                File.WriteAllText(Path.Combine(site, "other.txt"), "another book");
                DataSet books = new DataSet();
                // NewDownloadIds reads the Address and bookname columns of the first table.
                books.Tables.Add().Columns.AddRange(new[] { new DataColumn("Address"), new DataColumn("bookname") });
                books.Tables[0].Rows.Add("http://127.0.0.1:" + port + "/book.txt", "Tale");
                books.Tables[0].Rows.Add("http://127.0.0.1:" + port + "/other.txt", "Tale");
                // Repeats the first row's address under another name.
                books.Tables[0].Rows.Add("http://127.0.0.1:" + port + "/book.txt", "Again");
                string shelf = Path.Combine(phone.Folder, "shelf");
                Directory.CreateDirectory(shelf);
                string paths = null;
                // The callback gets every saved path in src, joined by '|'. paths stays null until
                // the callback runs, which the wait below relies on.
                manager.NewDownloadIds(books, shelf, delegate (DownloadStates state, string src, string path, long time) { paths = src; });
                Pump(() => paths != null);
                // Books of one name get a numbered suffix: the first "Tale" saves as Tale.ndz and
                // the second as Tale_1.ndz. The repeated address saves nothing more, so the shelf
                // holds two files.
                Assert.Equal(new[] { "Tale.ndz", "Tale_1.ndz" }, paths.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(Path.GetFileName).OrderBy(p => p));
                Assert.Equal(new[] { "a book", "another book" }, Directory.GetFiles(shelf).Select(File.ReadAllText).OrderBy(t => t));

                // Music to be a ringtone is named after its singer and title, in the download folder.
                File.WriteAllText(Path.Combine(site, "song.mp3"), "music");
                // Music for a ringtone is named singer-title, with the album left out, in
                // DownloadTempFolder under the temp folder.
                string ring = Path.Combine(Folder.TempFolder, "DownloadTempFolder", "Singer-Title.mp3");
                // Deleting first makes the wait below see only the file this download writes.
                File.Delete(ring);
                // The manager serves as the handler's form; the final true asks for the ringtone
                // case.
                WebCmdHandler.GetInstance(manager, phone.Device, new ResourceInterface()).DoDownLoadMusic("http://127.0.0.1:" + port + "/song.mp3", "Singer", "Album", "Title", true);
                Pump(() => File.Exists(ring));
                // Stops the server before the file is read.
                server.Kill();
                Assert.Equal("music", File.ReadAllText(ring));
            }
        }

        /// <summary>Serves LENGTH bytes to every request, a hundred bytes every DELAY milliseconds.</summary>
        private static int SlowServer(int length, int delay)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint at
            // the end.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Background threads accept connections forever without keeping the test process
            // alive. Each connection gets its own thread, so several downloads are served at once.
            new Thread(delegate ()
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(delegate ()
                    {
                        try
                        {
                            using (client)
                            using (NetworkStream stream = client.GetStream())
                            {
                                StreamReader request = new StreamReader(stream);
                                // Skips the request line and headers up to the blank line; the
                                // request itself is not checked.
                                while (!string.IsNullOrEmpty(request.ReadLine()))
                                {
                                }
                                // An HTTP/1.0 reply with a Content-Length tells the client the
                                // full size before any body arrives.
                                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + length + "\r\n\r\n");
                                stream.Write(head, 0, head.Length);
                                // Sends zero bytes in 100-byte blocks with a pause after each.
                                // SlowServer(1000, 2000) sends ten blocks over about twenty
                                // seconds, longer than Pump's ten-second limit, while
                                // SlowServer(100, 0) ends at once.
                                for (int sent = 0; sent < length; sent += 100)
                                {
                                    stream.Write(new byte[100], 0, 100);
                                    Thread.Sleep(delay);
                                }
                            }
                        }
                        catch (IOException)
                        {
                            // The download was cancelled.
                        }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            // Start has already run, so the port is known before any client connects.
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void TheDownloaderCancelsWhatItDropsAndStartsWhatWaits()
        {
            // The slow server stays busy through every wait, and the fast one serves its 100 bytes
            // at once. The letter after each address tells the downloads apart.
            string slow = "http://127.0.0.1:" + SlowServer(1000, 2000) + "/", fast = "http://127.0.0.1:" + SlowServer(100, 0) + "/";
            string folder = Path.Combine(phone.Folder, "downloads");
            Directory.CreateDirectory(folder);
            Dictionary<string, DownloadStates> ended = new Dictionary<string, DownloadStates>();
            // Callbacks may run on other threads, so the map of final states is locked; a later
            // state for the same address replaces the earlier one.
            DownloadCompletedCallback done = delegate (DownloadStates state, string src, string path, long time) { lock (ended) { ended[src] = state; } };
            HttpDownloader downloader = new HttpDownloader();

            // Dropping all but the finished downloads cancels the running one.
            downloader.StartDownload(null, slow + "a", Path.Combine(folder, "a"), false, null, done);
            // Waits until the download is actually running before dropping it.
            Pump(() => downloader.TaskRunningCount == 1);
            // Dropping everything but successful downloads, with true as the second argument, must
            // report the running one as Cancelled.
            downloader.Remove(DownloadStates.Successful, true);
            Pump(() => ended.ContainsKey(slow + "a"));
            Assert.Equal(DownloadStates.Cancelled, ended[slow + "a"]);

            // At the limit, a download added while dropped ones still end starts once they have.
            downloader.MaxTaskCount = 2;
            downloader.StartDownload(null, slow + "b", Path.Combine(folder, "b"), false, null, done);
            downloader.StartDownload(null, slow + "c", Path.Combine(folder, "c"), false, null, done);
            // Downloads b and c take both slots of the limit of two.
            Pump(() => downloader.TaskRunningCount == 2);
            downloader.Remove(slow + "b");
            downloader.Remove(slow + "c");
            // Download d is added while b and c may still be winding down. It must start once they
            // end and report Successful.
            downloader.StartDownload(null, fast + "d", Path.Combine(folder, "d"), false, null, done);
            Pump(() => ended.ContainsKey(fast + "d"));
            // Pump does not fail on timeout, so this check separates a missing callback from a
            // wrong final state.
            Assert.True(ended.ContainsKey(fast + "d"));
            Assert.Equal(DownloadStates.Successful, ended[fast + "d"]);
        }

        [Fact]
        public void AnUploadWhoseRecordingFailsClosesItsWaitForm()
        {
            ServiceHelper service = new ServiceHelper();
            // The album the form will upload into.
            int album = service.AddPicAlbum("Trip", 3);
            string root = Path.Combine(phone.Folder, "ftp-upload");
            Directory.CreateDirectory(root);
            string picture = Path.Combine(phone.Folder, "hill.png");
            new System.Drawing.Bitmap(20, 20).Save(picture);
            // Keeps the data file's text so the finally block can put it back for later tests.
            string data = File.ReadAllText(ServiceHelper.DataFile);
            // The FTP server the settings name (NetUtility.ini).
            using (System.Diagnostics.Process server = FtpServer.Start(root, int.Parse(NetUtility.GetQueryValue("FtpServer").Split(':')[1])))
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK))
            using (ImageUploadListForm form = new ImageUploadListForm(service, phone.Device, new ResourceInterface(), new List<string> { picture }))
            {
                // The form must be shown before its private combo box is set and DoUpload is
                // called.
                form.Show();
                ((ComboBox)form.GetType().GetField("cbbWebCategory", Inside).GetValue(form)).SelectedValue = album.ToString();
                // The web service cannot record the pictures.
                File.WriteAllText(ServiceHelper.DataFile, "no data");
                // Restoring the data file and stopping the server in finally keeps a failed
                // assertion from leaving either behind for other tests.
                try
                {
                    // With the data file overwritten, DoUpload must report failure.
                    Assert.False((bool)form.GetType().GetMethod("DoUpload", Inside).Invoke(form, null));
                }
                finally
                {
                    File.WriteAllText(ServiceHelper.DataFile, data);
                    server.Kill();
                }
                // The failure must show one message box and leave no visible wait form.
                Assert.Single(dialogs.Seen);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is ndWaitForm && f.Visible);
            }
        }

        [Fact]
        public void InvitationsGoToTheCheckedContactsGroupedByLetter()
        {
            // Adds two contacts to the phone's address book; each contact's phone number later
            // names its list item.
            PriviZo.Mobile.iPhone.AddressBookDB book = PriviZo.Mobile.iPhone.AddressBookDB.GetInstance(phone.Device);
            List<PriviZo.Mobile.iPhone.ContactPerson> people = new List<PriviZo.Mobile.iPhone.ContactPerson>();
            foreach (string[] who in new[] { new[] { "Wei", "Zhang", "13911110001" }, new[] { "Ann", "Lee", "13911110002" } })
            {
                PriviZo.Mobile.iPhone.ContactPerson person = new PriviZo.Mobile.iPhone.ContactPerson { FirstName = who[0], LastName = who[1] };
                person.PropertyList.Add(new PriviZo.Mobile.iPhone.PropertyDTO { Property = PriviZo.Mobile.iPhone.PropertyTypes.PhoneNumber, Label = 1, Value = who[2] });
                Assert.True(book.AddPerson(person));
                people.Add(person);
            }
            string sent = Path.Combine(phone.Folder, "sent-sms.txt");
            // Counts the lines already in the sent-messages file, so only the new line is checked.
            int before = File.Exists(sent) ? File.ReadAllLines(sent).Length : 0;
            // Queues two OK answers for the two message boxes sending shows.
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK, DialogResult.OK))
            using (SendMSM form = new SendMSM(phone.Device, new ResourceInterface(), "Bo", "13900000000", "Join us"))
            {
                form.Show();
                ListView contacts = (ListView)form.GetType().GetField("lvw_Contact", Inside).GetValue(form);
                // List items are keyed by phone number. The first contact's item must sit in a
                // group whose header starts with the first letter of the last name.
                ListViewItem zhang = contacts.Items.Cast<ListViewItem>().First(i => i.Name == "13911110001");
                Assert.Equal("Z", zhang.Group.Header.Substring(0, 1));
                // Only this contact is checked, so exactly one invitation goes out.
                zhang.Checked = true;
                form.GetType().GetMethod("btn_Send_Click", Inside).Invoke(form, new object[] { null, EventArgs.Empty });
                // The private count field holds how many invitations were sent.
                Assert.Equal(1, (int)form.GetType().GetField("count", Inside).GetValue(form));
                Assert.Equal(2, dialogs.Seen.Count);
            }
            string[] lines = File.ReadAllLines(sent);
            Assert.Equal(before + 1, lines.Length);
            // The new last line must start with the number, a tab and the message text.
            Assert.StartsWith("13911110001\tJoin us", lines[lines.Length - 1]);
            // Deletes both contacts so the shared address book is as it was.
            people.ForEach(p => book.DeletePerson(p));
        }
    }
}
