using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using PriviZo.Windows.Forms;

namespace PriviZo.SDK.Utility
{
    /// <summary>Progress of a download; setting Cancel stops it.</summary>
    public class DownLoadEventArgs : EventArgs
    {
        public DownLoadEventArgs(long length, long receiveLength)
        {
            Length = length;
            ReceiveLength = receiveLength;
        }

        /// <summary>The size of the file, -1 when the server does not say.</summary>
        public long Length { get; private set; }
        public long ReceiveLength { get; private set; }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Downloads files over HTTP, raising ProgressChanged as the bytes come in.
    /// </summary>
    public class Http
    {
        public delegate void ProgressChangedEventHandler(object sender, DownLoadEventArgs e);

        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>Whether the machine has a network.</summary>
        public static bool IsConnected
        {
            get { return Common.NetworkIsAvailable(); }
        }

        public bool DownLoadFile(string url, string savePath)
        {
            return DownLoadFile(url, savePath, null, false);
        }

        /// <summary>Downloads url to savePath, showing progress in the bar; on failure the error is shown when showUrlMessagebox.</summary>
        public bool DownLoadFile(string url, string savePath, ProgressBar progressBar, bool showUrlMessagebox)
        {
            return Download(url, savePath, showUrlMessagebox, false, progressBar, null);
        }

        /// <summary>Downloads url to savePath; gives savePath, or "" on failure. With useCookies the suite's cookies are sent.</summary>
        public string DownLoadFile(string url, string savePath, bool showUrlMessagebox, bool useCookies)
        {
            return DownLoadFile(url, savePath, showUrlMessagebox, useCookies, null);
        }

        /// <summary>The same, with the progress shown in a wait form.</summary>
        public string DownLoadFile(string url, string savePath, bool showUrlMessagebox, bool useCookies, ndWaitForm waitForm)
        {
            return Download(url, savePath, showUrlMessagebox, useCookies, null, waitForm) ? savePath : string.Empty;
        }

        private bool Download(string url, string savePath, bool showUrlMessagebox, bool useCookies, ProgressBar progressBar, ndWaitForm waitForm)
        {
            // Bytes go to savePath plus ".part", which replaces savePath only after the whole body
            // has arrived, so savePath never holds a partial download.
            string partFile = savePath + ".part";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (useCookies)
                {
                    request.CookieContainer = Common.Cookies;
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(partFile))
                {
                    // ContentLength is -1 when the server sends none. The bar and form then stay
                    // untouched while ProgressChanged still fires. The percent is computed in
                    // long, so 8192 of 32768 gives 25.
                    long length = response.ContentLength, received = 0;
                    byte[] buffer = new byte[16384];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        received += read;
                        if (progressBar != null && length > 0)
                        {
                            progressBar.Maximum = 100;
                            progressBar.Value = (int)(received * 100 / length);
                        }
                        if (waitForm != null && length > 0)
                        {
                            waitForm.ProgressMaxValue = 100;
                            waitForm.ProgressValue = (int)(received * 100 / length);
                        }
                        DownLoadEventArgs e = new DownLoadEventArgs(length, received);
                        if (ProgressChanged != null)
                        {
                            ProgressChanged(this, e);
                        }
                        if (e.Cancel)
                        {
                            // The stream is closed first because an open FileStream keeps the file
                            // from being deleted.
                            output.Close();
                            File.Delete(partFile);
                            return false;
                        }
                    }
                }
                // File.Move throws when the target exists, so the old file is removed first.
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }
                File.Move(partFile, savePath);
                return true;
            }
            catch (Exception ex)
            {
                // By this point the using blocks have closed the file, so the .part can be
                // deleted.
                if (File.Exists(partFile))
                {
                    File.Delete(partFile);
                }
                if (showUrlMessagebox)
                {
                    MessageBox.Show(url + "\n" + ex.Message);
                }
                return false;
            }
        }
    }
}
