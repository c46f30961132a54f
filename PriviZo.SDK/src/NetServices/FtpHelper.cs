using System;
using System.IO;
using System.Net;

namespace PriviZo.SDK.NetServices
{
    public enum UploadCode
    {
        Success,
        NotConnected,
        FileNotFound,
        Failed
    }

    /// <summary>
    /// Uploads files to the community site's FTP server (FtpWebRequest), creating the remote
    /// folders on the way.
    /// </summary>
    public class FtpHelper
    {
        private string server;
        private NetworkCredential credential;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// This only resets IsConnected; nothing is sent to the server.
        /// </summary>
        public bool InitFtpComponent()
        {
            IsConnected = false;
            return true;
        }

        /// <summary>Logs in to "host[:port]"; IsConnected tells whether the server took it.</summary>
        public bool Connect(string server, string user, string password)
        {
            this.server = server;
            credential = new NetworkCredential(user, password);
            try
            {
                // A working-directory request serves as the login check. Any WebException marks
                // the helper not connected, while other exceptions, such as one from a malformed
                // server string, propagate.
                using (Request("/", WebRequestMethods.Ftp.PrintWorkingDirectory).GetResponse())
                {
                }
                IsConnected = true;
            }
            catch (WebException)
            {
                IsConnected = false;
            }
            return IsConnected;
        }

        /// <summary>Uploads a local file to a remote path such as "album/1/pic.jpg".</summary>
        public UploadCode UploadAsync(string localFile, string remotePath)
        {
            if (!IsConnected)
            {
                return UploadCode.NotConnected;
            }
            if (!File.Exists(localFile))
            {
                return UploadCode.FileNotFound;
            }
            // Every part but the last is a folder, made from the root down. For example,
            // "album/1/pic.jpg" makes "/album", then "/album/1", and uploads to
            // "/album/1/pic.jpg". A path with no folder uploads to "/name".
            string[] parts = remotePath.Replace('\\', '/').Trim('/').Split('/');
            string folder = string.Empty;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                folder += "/" + parts[i];
                try
                {
                    using (Request(folder, WebRequestMethods.Ftp.MakeDirectory).GetResponse())
                    {
                    }
                }
                catch (WebException)
                {
                    // The folder is there already.
                }
            }
            try
            {
                FtpWebRequest request = Request(folder + "/" + parts[parts.Length - 1], WebRequestMethods.Ftp.UploadFile);
                using (Stream output = request.GetRequestStream())
                using (FileStream input = File.OpenRead(localFile))
                {
                    input.CopyTo(output);
                }
                // The server's verdict on the transfer arrives with this response, so a refusal
                // shows up here as Failed.
                using (request.GetResponse())
                {
                }
                return UploadCode.Success;
            }
            catch (WebException)
            {
                return UploadCode.Failed;
            }
        }

        private FtpWebRequest Request(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + server + path);
            request.Method = method;
            request.Credentials = credential;
            request.UsePassive = true;
            // With KeepAlive off, every request gets its own control connection, which is closed
            // when the request ends.
            request.KeepAlive = false;
            return request;
        }
    }
}
