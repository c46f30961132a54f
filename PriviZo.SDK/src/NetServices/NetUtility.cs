using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using PriviZo.SDK.Utility;

namespace PriviZo.SDK.NetServices
{
    /// <summary>
    /// The community site's settings (NetUtility.ini beside the program) and the query strings of its links.
    /// </summary>
    public static class NetUtility
    {
        /// <summary>A setting: BaseUrl, Domain, FtpServer, FtpName or FtpPws.</summary>
        public static string GetQueryValue(string key)
        {
            return IniClass.GetIniSectionKey("NetUtility", key, Folder.AppFolder + "NetUtility.ini");
        }

        /// <summary>The decoded value of key in a query ("a=1&amp;b=2", with or without a leading '?'), or "".</summary>
        public static string GetQueryValue(string query, string key)
        {
            query = query ?? string.Empty;
            int mark = query.IndexOf('?');
            if (mark >= 0)
            {
                query = query.Substring(mark + 1);
            }
            foreach (string pair in query.Split('&'))
            {
                int split = pair.IndexOf('=');
                string name = split < 0 ? pair : pair.Substring(0, split);
                if (string.Equals(name, key, StringComparison.OrdinalIgnoreCase))
                {
                    return split < 0 ? string.Empty : FromWebUrlString2(pair.Substring(split + 1));
                }
            }
            return string.Empty;
        }

        /// <summary>Text that the site sent URL-encoded as UTF-8, decoded.</summary>
        public static string FromWebUrlString2(string text)
        {
            return HttpUtility.UrlDecode(text, Encoding.UTF8);
        }

        /// <summary>The MD5 of the text's UTF-8 bytes as 32 lower-case hex digits.</summary>
        public static string MD5Encrypt(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
