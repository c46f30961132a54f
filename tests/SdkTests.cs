/*
 * Tests the SDK helpers one at a time: INI keys, query strings, phone and PC time conversion,
 * phone number formatting, the SQLite wrapper, plist lookup in XML and binary form, loading a type
 * by name, HTTP download and FTP upload. Error cases are part of each test: a missing key gives an
 * empty string, a bad query gives null or -1 with text in a ref string, and a missing file fails
 * the download. The network tests use a free loopback port from FreePort. The HTTP test answers
 * from an HttpListener on a pool thread. The FTP test and WebSite start a server process and wait
 * in Answering until its port takes connections.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PriviZo.SDK.NetServices;
using PriviZo.SDK.Utility;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The type is internal and its only constructor is private. LoadClass must find both by the
    /// short name and pass the argument through.
    /// </summary>
    internal class MadeByName
    {
        public readonly string Given;

        private MadeByName(string given)
        {
            Given = given;
        }
    }

    public class SdkTests
    {
        [Fact]
        public void IniKeysAreSetAndReadBack()
        {
            string file = Path.GetTempFileName();
            IniClass.SetIniSectionKey("Info", "WallerHash", "abc", file);
            // The first key's value is replaced, a second section is added, and a value with a
            // trailing line break is stored. Reading back must give "def" and "7". A key that
            // exists only in another section must give an empty string.
            IniClass.SetIniSectionKey("main", "chl", "7\r\n", file);
            IniClass.SetIniSectionKey("Info", "WallerHash", "def", file);
            Assert.Equal("def", IniClass.GetIniSectionKey("Info", "WallerHash", file));
            Assert.Equal("7", IniClass.GetIniSectionKey("main", "chl", file));
            Assert.Equal(string.Empty, IniClass.GetIniSectionKey("main", "WallerHash", file));
            File.Delete(file);
        }

        [Fact]
        public void QueryValuesAreFoundWithOrWithoutTheQuestionMark()
        {
            // The value is found after a full URL's question mark and in a bare query. It is
            // percent-decoded (%20 becomes a space). An absent name gives an empty string.
            Assert.Equal("uploadpic", NetUtility.GetQueryValue("http://site/a.aspx?action=uploadpic&id=3", "action"));
            Assert.Equal("3", NetUtility.GetQueryValue("action=uploadpic&id=3", "id"));
            Assert.Equal("a b", NetUtility.GetQueryValue("?name=a%20b", "name"));
            Assert.Equal(string.Empty, NetUtility.GetQueryValue("?name=x", "id"));
            // The one-argument form looks up the BaseUrl setting without any query string. This
            // build expects the local address on port 8090.
            Assert.Equal("http://127.0.0.1:8090/", NetUtility.GetQueryValue("BaseUrl"));
        }

        [Fact]
        public void PhoneTimeAndPcTimeAreInverse()
        {
            DateTime time = new DateTime(2009, 5, 1, 12, 30, 15);
            DateTime unix = DateTime.Parse("1970-01-01 08:00");
            // With no base given, phone time counts seconds from 2001-01-01 08:00, which gives 0.
            // With a base, it counts from that base: one day after it gives 24 × 3600 = 86400.
            // GetPcTime undoes either form.
            Assert.Equal(0, Common.GetPhoneTime(DateTime.Parse("2001-01-01 08:00")));
            Assert.Equal(time, Common.GetPcTime(Common.GetPhoneTime(time)));
            Assert.Equal(time, Common.GetPcTime(Common.GetPhoneTime(time, unix), unix));
            Assert.Equal(86400, Common.GetPhoneTime(unix.AddDays(1), unix));
        }

        [Fact]
        public void PhoneNumbersAreFormatted()
        {
            // Spaces, dashes, parentheses and dots are removed. With true, the country code is
            // dropped too, whether written +86 or 0086. The extension-method form gives the same
            // result.
            Assert.Equal("+8613912345678", Common2.PhoneNumberFormat("+86 139-1234 5678"));
            Assert.Equal("13912345678", Common2.PhoneNumberFormat("+86 (139) 1234-5678", true));
            Assert.Equal("13912345678", "0086139.1234.5678".PhoneNumberFormat(true));
        }

        [Fact]
        public void SqlErrorsComeBackAsText()
        {
            // ExecuteNoneQuery returns the affected row count: 0 for the create and 1 for the
            // insert. ReplaceSQL doubles the quote, so O'Neil is stored intact.
            using (SQLiteConnection conn = SQLiteClass.GetSQLiteConnection("Data Source=:memory:;Version=3"))
            {
                string err = string.Empty;
                Assert.Equal(0, SQLiteClass.ExecuteNoneQuery("create table t (name text)", conn, null, null, ref err));
                Assert.Equal(1, SQLiteClass.ExecuteNoneQuery("insert into t values ('" + SQLiteClass.ReplaceSQL("O'Neil") + "')", conn, null, null, ref err));
                Assert.Equal("O'Neil", SQLiteClass.ExecuteSQL("select name from t", conn, ref err).Rows[0][0]);
                Assert.True(SQLiteClass.CheckHasData("select * from t", conn, ref err));
                // A query that fails returns null instead of throwing, and the error text, which
                // names the missing table, goes into err.
                Assert.Null(SQLiteClass.ExecuteSQL("select * from missing", conn, ref err));
                Assert.Contains("missing", err);
                // err is cleared first, so the non-empty text afterwards can only come from the
                // failed insert, which returns -1.
                err = string.Empty;
                Assert.Equal(-1, SQLiteClass.ExecuteNoneQuery("insert into", conn, null, null, ref err));
                Assert.NotEqual(string.Empty, err);
            }
        }

        [Fact]
        public void PlistKeysAreFound()
        {
            string xml = "<?xml version=\"1.0\"?><plist version=\"1.0\"><dict><key>reply</key><dict><key>operate</key><string>cofirm</string><key>param0</key><string>Go on?</string></dict></dict></plist>";
            // The first string after a matching key comes back, here "cofirm". A key that is
            // absent gives an empty string.
            Assert.Equal("cofirm", Common.SearchXmlByKey(xml, "operate"));
            Assert.Equal(string.Empty, Common.SearchXmlByKey(xml, "missing"));
            string file = Path.GetTempFileName();
            // The same list in XML and in the binary form.
            foreach (byte[] data in new[] { Encoding.UTF8.GetBytes(xml), Convert.FromBase64String("YnBsaXN0MDDRAQJVcmVwbHnSAwQFBldvcGVyYXRlVnBhcmFtMFZjb2Zpcm1WR28gb24/CAsRFh4lLAAAAAAAAAEBAAAAAAAAAAcAAAAAAAAAAAAAAAAAAAAz") })
            {
                File.WriteAllBytes(file, data);
                plistDocument doc = new plistDocument(file);
                // The root's first child is the outer dict, and its first child is the reply dict.
                // get_Keys returns the value node for a key, or null when the dict lacks it.
                plistNode reply = doc.DocumentElement.ChildNodes[0].ChildNodes[0];
                Assert.Equal("Go on?", reply.get_Keys("param0").Value);
                Assert.Null(reply.get_Keys("param1"));
            }
            File.Delete(file);
        }

        [Fact]
        public void LoadClassCreatesAnInternalTypeByItsShortName()
        {
            // The assembly is given by file path and the type by its short name. The object array
            // is passed to the constructor.
            object made = Common2.LoadClass(typeof(MadeByName).Assembly.Location, "MadeByName", new object[] { "given" });
            Assert.Equal("given", ((MadeByName)made).Given);
            Assert.Null(Common2.LoadClass(typeof(MadeByName).Assembly.Location, "NoSuchType", new object[0]));
        }

        [Fact]
        public void HttpDownloadsWithProgressAndFailsOnAMissingFile()
        {
            int port = FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            byte[] body = Encoding.ASCII.GetBytes(new string('x', 50000));
            // The pool thread answers exactly two requests, the download and the missing file, and
            // then stops calling GetContext. Any other path gets a 404 with no body.
            ThreadPool.QueueUserWorkItem(delegate
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    if (context.Request.Url.AbsolutePath == "/file.bin")
                    {
                        // The length is set before the body is written, so the response declares
                        // its 50000 bytes. Every progress event must report that as its total.
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    context.Response.Close();
                }
            });
            string target = Path.GetTempFileName();
            Http http = new Http();
            long last = 0;
            // The handler keeps the last received count, and its assert runs on whichever thread
            // raises the event. After the download, the last count must equal the full body.
            http.ProgressChanged += delegate (object sender, DownLoadEventArgs e) { last = e.ReceiveLength; Assert.Equal(body.Length, e.Length); };
            Assert.True(http.DownLoadFile("http://127.0.0.1:" + port + "/file.bin", target));
            Assert.Equal(body.Length, new FileInfo(target).Length);
            Assert.Equal(body.Length, last);
            // The four-argument overload returns a string. A 404 must give an empty string and
            // leave no target file behind.
            Assert.Equal(string.Empty, http.DownLoadFile("http://127.0.0.1:" + port + "/none.bin", target + "2", false, false));
            Assert.False(File.Exists(target + "2"));
            listener.Stop();
            File.Delete(target);
        }

        [Fact]
        public void FtpUploadsIntoTheRemotePath()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            int port = FreePort();
            using (Process server = FtpServer.Start(root, port))
            {
                string local = Path.GetTempFileName();
                File.WriteAllText(local, "picture");
                FtpHelper ftp = new FtpHelper();
                ftp.InitFtpComponent();
                // Before Connect, an upload is refused with NotConnected.
                Assert.Equal(UploadCode.NotConnected, ftp.UploadAsync(local, "a/b.jpg"));
                Assert.True(ftp.Connect("127.0.0.1:" + port, "privizo", "privizo"));
                // The album/12 folders do not exist on the server beforehand. The file must still
                // end up under them, as the read from root shows.
                Assert.Equal(UploadCode.Success, ftp.UploadAsync(local, "album/12/b.jpg"));
                Assert.Equal("picture", File.ReadAllText(Path.Combine(root, "album", "12", "b.jpg")));
                // The server process does not end by itself, so it is killed before the using
                // block disposes the Process object.
                server.Kill();
            }
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped, so the
            // caller can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    /// <summary>The web stand-in (WebServer.exe) serving a folder on 127.0.0.1.</summary>
    internal static class WebSite
    {
        public static Process Start(string folder, int port)
        {
            // The folder and port are passed as WebServer.exe's arguments. The process is returned
            // once Answering sees the port accept connections.
            return FtpServer.Answering(Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebServer.exe") + "\" \"" + folder + "\" " + port) { UseShellExecute = false }), port);
        }
    }

    /// <summary>Debian's pyftpdlib serving a folder on 127.0.0.1 as the user privizo.</summary>
    internal static class FtpServer
    {
        public static Process Start(string root, int port)
        {
            return Answering(Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + root + " -u privizo -P privizo")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            }), port);
        }

        /// <summary>The server, once its port takes connections (five seconds at most).</summary>
        public static Process Answering(Process server, int port)
        {
            // It tries 50 times with a 100 ms pause after each refused connection, about five
            // seconds in all. The server is returned even if it never answered, so a caller's own
            // connect then fails.
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    // The probe connection is closed at once. Only the fact that it was accepted
                    // matters.
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return server;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return server;
        }
    }
}
