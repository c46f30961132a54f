/*
 * Tests the wallpaper function against a phone fixture shared through the "phone" collection.
 * Uploads go through a Wallpaper_Entry object loaded by reflection from the wallpaper assembly.
 * The window tests create the Wallpaper form directly and call its private handlers and fields by
 * reflection. Before each action, answers are queued by dialog form name, and afterwards the test
 * checks which forms were seen. Results are read from the phone's local folders, its settings file
 * and its command log.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PriviZo.SDK.Utility;
using PriviZo.Windows.Forms;
using Xunit;

namespace Backend.Tests
{
    [Collection("phone")]
    public class WallpaperTests
    {
        /// <summary>
        /// Shared with every test in the collection, so earlier uploads stay in its folders; tests
        /// compare counts before and after rather than expecting absolute numbers.
        /// </summary>
        private readonly Phone phone;

        public WallpaperTests(Phone phone)
        {
            this.phone = phone;
        }

        private object Entry()
        {
            // A fresh entry is built for each call, from the phone's device and a new
            // ResourceInterface.
            return Common2.LoadClass(typeof(PriviZo.Functions.Wallpaper.Wallpaper).Assembly.Location, "Wallpaper_Entry", new object[] { phone.Device, new ResourceInterface() });
        }

        private bool SetWallpaper(Image picture)
        {
            object entry = Entry();
            // The first argument is passed as null. The returned bool is true when a picture went
            // up and false when the resize was cancelled, as the cancel test shows.
            return (bool)entry.GetType().GetMethod("setWallpaper").Invoke(entry, new object[] { null, picture });
        }

        private string[] Wallpapers()
        {
            string folder = phone.Local(phone.Device.CommonPath.Wallpaper_Folder);
            // A missing folder counts as zero files, so the "before" count also works on a phone
            // that has never had a wallpaper.
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void APhoneSizedPictureGoesUpAsItIs()
        {
            int before = Wallpapers().Length;
            // A 320x480 picture is expected to skip ImageEditForm and show only one message box,
            // which is answered No.
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.No))
            {
                Assert.True(SetWallpaper(new Bitmap(320, 480)));
                Assert.Equal(new[] { "MessageBoxForm" }, dialogs.Seen);
            }
            string[] added = Wallpapers().Skip(0).ToArray();
            // One upload adds two files: the picture and its thumbnail.
            Assert.Equal(before + 2, added.Length);
            // The folder may hold older uploads, so the picture is found as the non-thumbnail file
            // written within the last minute that has a ".thumbnail.png" partner.
            string picture = added.First(f => !f.EndsWith(".thumbnail.png") && File.GetLastWriteTime(f) > DateTime.Now.AddMinutes(-1) && File.Exists(f.Replace(".png", ".thumbnail.png")));
            using (Image up = Image.FromFile(picture))
            using (Image thumb = Image.FromFile(picture.Replace(".png", ".thumbnail.png")))
            {
                Assert.Equal(new Size(320, 480), up.Size);
                // The thumbnail must fit inside 75x75, whatever its aspect ratio.
                Assert.True(thumb.Width <= 75 && thumb.Height <= 75);
            }
        }

        [Fact]
        public void AnotherSizeIsResizedAndBecomesTheLockScreen()
        {
            // The log length is kept so that only the lines added by this upload are searched
            // later.
            string log = phone.Log;
            // ImageEditForm gets OK, then two message boxes get Yes and OK in that order; the Yes
            // is the answer that leads to the lock screen being set.
            using (Dialogs dialogs = new Dialogs().Answer("ImageEditForm", DialogResult.OK).Answer("MessageBoxForm", DialogResult.Yes, DialogResult.OK))
            {
                Assert.True(SetWallpaper(new Bitmap(640, 400)));
                Assert.Equal(new[] { "ImageEditForm", "MessageBoxForm", "MessageBoxForm" }, dialogs.Seen);
            }
            string lockScreen = phone.Local(phone.Device.CommonPath.LockBackground_Folder + "/LockBackground.jpg");
            using (Image locked = Image.FromFile(lockScreen))
            {
                // The 640x400 source ends up at phone size, 320x480.
                Assert.Equal(new Size(320, 480), locked.Size);
            }
            string settings = File.ReadAllText(phone.Local("/var/mobile/Library/Preferences/RingWallerSetting.ini"));
            Assert.Contains("WallerHash=", settings);
            Assert.Contains("WallerSetTime=", settings);
            string added = phone.Log.Substring(log.Length);
            // The log records a tab-separated chown of the lock screen file to 501, then a
            // restart.
            Assert.Contains("chown " + phone.Device.CommonPath.LockBackground_Folder + "/LockBackground.jpg\t501", added);
            Assert.Contains("restart", added);
        }

        [Fact]
        public void ACancelledResizeUploadsNothing()
        {
            int before = Wallpapers().Length;
            using (new Dialogs().Answer("ImageEditForm", DialogResult.Cancel))
            {
                // Cancelling ImageEditForm makes the call return false, and the folder count stays
                // the same.
                Assert.False(SetWallpaper(new Bitmap(100, 100)));
            }
            Assert.Equal(before, Wallpapers().Length);
        }

        [Fact]
        public void TheLuckyTabDownloadsARandomPictureFromTheSite()
        {
            // A unique temp folder serves as the site root, so runs do not share files.
            string site = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(site, "pic"));
            Bitmap served = new Bitmap(320, 480);
            // The red pixel at (5,5) marks the served picture, so the saved copy can be matched to
            // it.
            served.SetPixel(5, 5, Color.Red);
            served.Save(Path.Combine(site, "pic", "lucky.png"));
            // Old downloads are removed so that Assert.Single sees only this one.
            string randomFolder = Folder.TempFolder + "wallpaperRandom";
            if (Directory.Exists(randomFolder))
            {
                Directory.Delete(randomFolder, true);
            }

            using (Process server = WebSite.Start(site, 80))
            using (Form window = (Form)Activator.CreateInstance(typeof(PriviZo.Functions.Wallpaper.Wallpaper), phone.Device, new ResourceInterface()))
            {
                window.Show();
                object random = window.GetType().GetField("btnGetRandom", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                // The private handler is invoked directly, with the button as its sender argument.
                window.GetType().GetMethod("GetRandomWallpaper", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new[] { random });
                server.Kill();
                window.Close();
            }
            string[] saved = Directory.GetFiles(randomFolder);
            Assert.Equal("lucky.png", Path.GetFileName(Assert.Single(saved)));
            using (Bitmap got = new Bitmap(saved[0]))
            {
                Assert.Equal(Color.Red.ToArgb(), got.GetPixel(5, 5).ToArgb());
            }
        }

        [Fact]
        public void TheSitesSmsLinkSendsTheMessageThroughThePhoneWhenTheUserAgrees()
        {
            string sent = Path.Combine(phone.Folder, "sent-sms.txt");
            // Three answers: Yes and OK for the first link, then No for the second.
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.Yes, DialogResult.OK, DialogResult.No))
            using (Form window = (Form)Activator.CreateInstance(typeof(PriviZo.Functions.Wallpaper.Wallpaper), phone.Device, new ResourceInterface()))
            {
                window.Show();
                // The query carries the number and URL-encoded text; %20 arrives as a space in the
                // sent line.
                WebBrowserNavigatingEventArgs link = new WebBrowserNavigatingEventArgs(new Uri("http://127.0.0.1/sms.aspx?action=sendsms&ServiceNumber=10086&SmsContent=Wallpaper%20ABC"), "");
                window.GetType().GetMethod("webBrowser_Navigating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, link });
                // The handler cancels the navigation itself, so the browser never loads the link.
                Assert.True(link.Cancel);
                Assert.Equal(2, dialogs.Seen.Count);
                Assert.EndsWith("10086\tWallpaper ABC", File.ReadAllLines(sent).Last());

                // Answering no sends nothing.
                link = new WebBrowserNavigatingEventArgs(new Uri("http://127.0.0.1/sms.aspx?action=sendsms&ServiceNumber=10010&SmsContent=Other"), "");
                window.GetType().GetMethod("webBrowser_Navigating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, link });
                Assert.Equal(3, dialogs.Seen.Count);
                // After No, the last sent line is still the first message.
                Assert.EndsWith("10086\tWallpaper ABC", File.ReadAllLines(sent).Last());
                window.Close();
            }
        }

        [Fact]
        public void APictureThatCannotBeReadClosesTheWaitFormAndSaysSo()
        {
            string site = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "broken.jpg"), "no picture");
            // A free port is used here instead of 80.
            int port = SdkTests.FreePort();
            using (Process server = WebSite.Start(site, port))
            using (Dialogs dialogs = new Dialogs().Answer("MessageBoxForm", DialogResult.OK, DialogResult.OK))
            using (Form window = (Form)Activator.CreateInstance(typeof(PriviZo.Functions.Wallpaper.Wallpaper), phone.Device, new ResourceInterface()))
            {
                window.Show();
                // A preview link of the site.
                WebBrowserNavigatingEventArgs link = new WebBrowserNavigatingEventArgs(new Uri("http://127.0.0.1:" + port + "/broken.jpg?pic_id=" + Guid.NewGuid().ToString("N") + "&action=preview"), "");
                window.GetType().GetMethod("webBrowser_Navigating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, link });
                server.Kill();
                // The unreadable preview gives exactly one message box, and no wait form is left
                // showing.
                Assert.Single(dialogs.Seen);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is ndWaitForm && f.Visible);

                // A lucky tab picture taken up to the phone.
                ListView lucky = (ListView)window.GetType().GetField("lvwRandomPaper", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
                // Tag holds the local path of the broken file. The item is selected so the upload
                // button acts on it.
                lucky.Items.Add(new ListViewItem("broken") { Tag = Path.Combine(site, "broken.jpg") }).Selected = true;
                window.GetType().GetMethod("btnRandomUpPhone_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { null, EventArgs.Empty });
                Assert.Equal(2, dialogs.Seen.Count);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is ndWaitForm && f.Visible);
                // After the failure, the form's controls are enabled again.
                Assert.True(((ndGuiBaseForm)window).ControlsEnabled);
                window.Close();
            }
        }
    }
}
