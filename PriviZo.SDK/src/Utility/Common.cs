using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// Helpers shared by every part: encodings, database values, phone times, pictures, file
    /// names, cookies and settings.
    /// </summary>
    public static class Common
    {
        /// <summary>The cookies that the suite's web requests share.</summary>
        public static readonly CookieContainer Cookies = new CookieContainer();

        /// <summary>The encoding of a text file: by its byte order mark, else UTF-8 when its bytes are valid UTF-8, else the system's.</summary>
        public static Encoding CheckEncoding(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) return Encoding.UTF8;
            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE) return Encoding.Unicode;
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF) return Encoding.BigEndianUnicode;
            try
            {
                new UTF8Encoding(false, true).GetString(data);
                return Encoding.UTF8;
            }
            catch (ArgumentException)
            {
                return Encoding.Default;
            }
        }

        /// <summary>A database value as T; null or DBNull (or a value that does not convert) gives defaultValue.</summary>
        public static T DBConvertTo<T>(this object value, T defaultValue)
        {
            if (value == null || value == DBNull.Value)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static int DBConvertToInt32(object value)
        {
            return DBConvertTo<int>(value, 0);
        }

        public static int DBConvertToInt32(object value, int defaultValue)
        {
            return DBConvertTo<int>(value, defaultValue);
        }

        public static long DBConvertToInt64(object value, long defaultValue)
        {
            return DBConvertTo<long>(value, defaultValue);
        }

        public static string DBConvertToString(object value, string defaultValue)
        {
            return DBConvertTo<string>(value, defaultValue);
        }

        /// <summary>The phone's clock: seconds since 2001-01-01 (China time).</summary>
        private static readonly DateTime PhoneEpoch = new DateTime(2001, 1, 1, 8, 0, 0);

        public static DateTime GetPcTime(long phoneTime)
        {
            return GetPcTime(phoneTime, PhoneEpoch);
        }

        /// <summary>The time that is phoneTime seconds after baseTime.</summary>
        public static DateTime GetPcTime(long phoneTime, DateTime baseTime)
        {
            return baseTime.AddSeconds(phoneTime);
        }

        public static long GetPhoneTime(DateTime time)
        {
            return GetPhoneTime(time, PhoneEpoch);
        }

        /// <summary>Whole seconds from baseTime to time.</summary>
        public static long GetPhoneTime(DateTime time, DateTime baseTime)
        {
            return (long)(time - baseTime).TotalSeconds;
        }

        /// <summary>A new unique file name for the temp folder.</summary>
        public static string GetTempFileName()
        {
            return Guid.NewGuid().ToString("N") + ".tmp";
        }

        /// <summary>A picture read from a file, with its EXIF properties.</summary>
        public static Image GetImageFormFile(string file)
        {
            return Image.FromFile(NativePath(file));
        }

        /// <summary>
        /// A path as the picture library takes it: the '\' that the suite joins paths with is this
        /// system's separator (MONO_IOMAP maps it for files, not for pictures).
        /// </summary>
        public static string NativePath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>The picture made to fit width x height; with keepRatio its shape is kept.</summary>
        public static Image MakeThumbnail(Image image, int width, int height, bool keepRatio)
        {
            int w = width, h = height;
            if (keepRatio)
            {
                double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                w = Math.Max(1, (int)(image.Width * scale));
                h = Math.Max(1, (int)(image.Height * scale));
            }
            Bitmap result = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, w, h);
            }
            return result;
        }

        /// <summary>A width x height thumbnail cut from the middle of the picture, as the phone makes them.</summary>
        public static Image MakeiPhoneThumbnail(Image image, int width, int height)
        {
            double scale = Math.Max((double)width / image.Width, (double)height / image.Height);
            int w = (int)Math.Ceiling(image.Width * scale), h = (int)Math.Ceiling(image.Height * scale);
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
            }
            return result;
        }

        /// <summary>A file name with the characters Windows refuses replaced by '_'.</summary>
        public static string GetLegalWinName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return Regex.Replace(name, "[\\\\/:*?\"<>|]", "_");
        }

        /// <summary>A path with the characters Windows refuses in paths replaced by '_'.</summary>
        public static string GetLegalWinPath(string path)
        {
            return Regex.Replace(path, "[*?\"<>|]", "_");
        }

        /// <summary>The value of a cookie that the suite's requests hold for a site, or "".</summary>
        public static string GetUriCookieContainer(Uri uri, string name)
        {
            Cookie cookie = Cookies.GetCookies(uri)[name];
            return cookie == null ? string.Empty : cookie.Value;
        }

        /// <summary>The value of key in text of "key=value" pairs split by separator, or "".</summary>
        public static string GetValue(string text, string key, char separator)
        {
            foreach (string pair in (text ?? string.Empty).Split(separator))
            {
                int split = pair.IndexOf('=');
                if (split > 0 && pair.Substring(0, split).Trim() == key)
                {
                    return pair.Substring(split + 1).Trim();
                }
            }
            return string.Empty;
        }

        public static bool NetworkIsAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static void Serialize<T>(string file, T value)
        {
            using (FileStream stream = File.Create(file))
            {
                new BinaryFormatter().Serialize(stream, value);
            }
        }

        public static T Deserialize<T>(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>The suite's distribution channel: [main] chl of nd.ini, "0" when unset.</summary>
        public static string GetChannelID()
        {
            string channel = IniClass.GetIniSectionKey("main", "chl", Folder.AppFolder + "nd.ini");
            return channel.Length > 0 ? channel : "0";
        }

        /// <summary>The string value that follows &lt;key&gt;key&lt;/key&gt; in a property list's XML, or "".</summary>
        public static string SearchXmlByKey(string xml, string key)
        {
            Match match = Regex.Match(xml ?? string.Empty, "<key>\\s*" + Regex.Escape(key) + "\\s*</key>\\s*<(string|integer|real|date)>(.*?)</\\1>", RegexOptions.Singleline);
            return match.Success ? match.Groups[2].Value : string.Empty;
        }

        /// <summary>Shows a file's folder in the file manager, where one can be started.</summary>
        public static void OpenExplorer(string file)
        {
            try
            {
                Process.Start(Path.GetDirectoryName(file));
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }
    }
}
