// Stand-in for the connected iPhone and its device library, which this project does not rebuild.
// The phone's file system is the local folder named by the environment variable PRIVIZO_IPHONE
// (phone paths map below it); device.ini there gives [Device] Serial and Version. No folder means
// no phone. Commands that the phone would carry out are recorded in the folder's device.log, sent
// messages in sent-sms.txt, and a dropped-off PxlPickup, debpickup or Installer dropoff.plist file
// is taken away as the phone's helper would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PriviZo.SDK.Utility;

namespace PriviZo.Mobile.iPhone
{
    public enum ConnectNotificationMessage
    {
        Connected = 1,
        Connect = Connected,
        Disconnected = 2
    }

    public class NotificationMessage : EventArgs
    {
        public NotificationMessage(ConnectNotificationMessage message)
        {
            Message = message;
        }

        public ConnectNotificationMessage Message { get; private set; }
    }

    public delegate void iPhoneConnectEventHandler(object sender, NotificationMessage args);

    /// <summary>Reports each number sent: its place, the count and its state (0 sent).</summary>
    public delegate void SendingSMSDelegate(string number, int current, int total, int state);

    /// <summary>The paths of the phone's files that the suite works on.</summary>
    public class CommonPath
    {
        private readonly string library;

        internal CommonPath(int versionNumber)
        {
            library = versionNumber < 200 ? "/private/var/root/Library" : "/private/var/mobile/Library";
        }

        public string AddressBook_Folder { get { return library + "/AddressBook"; } }
        public string AddressBook_DB { get { return AddressBook_Folder + "/AddressBook.sqlitedb"; } }
        public string AddressImages_DB { get { return AddressBook_Folder + "/AddressBookImages.sqlitedb"; } }
        public string CallHistory_Folder { get { return library + "/CallHistory"; } }
        public string CallHistory_DB { get { return CallHistory_Folder + "/call_history.db"; } }
        public string Notes_Folder { get { return library + "/Notes"; } }
        public string Notes_DB { get { return Notes_Folder + "/notes.db"; } }
        public string SMS_Folder { get { return library + "/SMS"; } }
        public string SMS_DB { get { return SMS_Folder + "/sms.db"; } }
        public string Wallpaper_Folder { get { return library + "/Wallpaper"; } }
        public string LockBackground_Folder { get { return library; } }
        public string PeoplePicker_Plist { get { return library + "/Preferences/com.apple.PeoplePicker.plist"; } }
        public string Ringtones_Plist { get { return "/private/var/mobile/Media/iTunes_Control/iTunes/Ringtones.plist"; } }
        public string Installer_Folder { get { return library + "/Installer/"; } }
        public string PXL_DB_Folder { get { return "/private/var/root/Media/PXL/DB"; } }
    }

    public class iPhoneInterface
    {
        private static readonly string[] Pickups = { "PxlPickup", "debpickup", "dropoff.plist" };
        private iPhoneConnectEventHandler connectEvent;
        private Timer watch;
        private bool connected;

        public iPhoneInterface()
        {
            connected = IsConnected;
        }

        private static string Root
        {
            get { return Environment.GetEnvironmentVariable("PRIVIZO_IPHONE") ?? string.Empty; }
        }

        /// <summary>Raised when a handler is attached, and whenever the phone comes or goes.</summary>
        public event iPhoneConnectEventHandler ConnectEvent
        {
            add
            {
                connectEvent += value;
                value(this, new NotificationMessage(connected ? ConnectNotificationMessage.Connected : ConnectNotificationMessage.Disconnected));
                if (watch == null)
                {
                    watch = new Timer(delegate { Watch(); }, null, 1000, 1000);
                }
            }
            remove { connectEvent -= value; }
        }

        private void Watch()
        {
            bool now = IsConnected;
            if (now != connected)
            {
                connected = now;
                iPhoneConnectEventHandler handler = connectEvent;
                if (handler != null)
                {
                    handler(this, new NotificationMessage(now ? ConnectNotificationMessage.Connected : ConnectNotificationMessage.Disconnected));
                }
            }
        }

        public bool IsConnected
        {
            get { return Root.Length > 0 && Directory.Exists(Root); }
        }

        public string Serial
        {
            get { return IniClass.GetIniSectionKey("Device", "Serial", Path.Combine(Root, "device.ini")); }
        }

        public string Version
        {
            get { return IniClass.GetIniSectionKey("Device", "Version", Path.Combine(Root, "device.ini")); }
        }

        /// <summary>The version without its dots: "3.1" is 310, "1.1.3" is 113, "2.0" is 200.</summary>
        public int VersionNumber
        {
            get
            {
                string digits = Version.Replace(".", string.Empty);
                int number;
                int.TryParse(digits.PadRight(3, '0'), out number);
                return number;
            }
        }

        public CommonPath CommonPath
        {
            get { return new CommonPath(VersionNumber); }
        }

        /// <summary>The local file or folder that stands for a phone path.</summary>
        private static string Local(string phonePath)
        {
            return Path.Combine(Root, phonePath.Replace('\\', '/').TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        public bool Exists(string path)
        {
            return IsConnected && (File.Exists(Local(path)) || Directory.Exists(Local(path)));
        }

        public long FileSize(string path)
        {
            return File.Exists(Local(path)) ? new FileInfo(Local(path)).Length : 0;
        }

        /// <summary>The names of the files in a phone folder.</summary>
        public string[] GetFiles(string folder)
        {
            return Names(Directory.Exists(Local(folder)) ? Directory.GetFiles(Local(folder)) : new string[0]);
        }

        public string[] GetDirectories(string folder)
        {
            return Names(Directory.Exists(Local(folder)) ? Directory.GetDirectories(Local(folder)) : new string[0]);
        }

        private static string[] Names(string[] paths)
        {
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = Path.GetFileName(paths[i]);
            }
            return paths;
        }

        public bool CreateDirectory(string folder)
        {
            if (!IsConnected)
            {
                return false;
            }
            Directory.CreateDirectory(Local(folder));
            return true;
        }

        public bool DeleteFile(string path)
        {
            if (!File.Exists(Local(path)))
            {
                return false;
            }
            File.Delete(Local(path));
            return true;
        }

        public bool CopyToPhone(string localFile, string phonePath)
        {
            return CopyToPhone(localFile, phonePath, null, null);
        }

        /// <summary>Copies to the phone; overwrite false leaves a file that is there.</summary>
        public bool CopyToPhone(string localFile, string phonePath, bool overwrite)
        {
            if (!overwrite && Exists(phonePath))
            {
                return false;
            }
            return CopyToPhone(localFile, phonePath, null, null);
        }

        public bool CopyToPhone(string localFile, string phonePath, FunctionClass.DataTransferDelegate progress, FunctionClass.DataTransferCompletedDelegate completed)
        {
            if (!IsConnected || !File.Exists(localFile))
            {
                return false;
            }
            string target = Local(phonePath);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            bool done = Copy(localFile, target, phonePath, progress, completed);
            if (done && Array.IndexOf(Pickups, Path.GetFileName(target)) >= 0)
            {
                Log("pickup " + phonePath + ": " + File.ReadAllText(target).Trim());
                File.Delete(target);
            }
            return done;
        }

        public bool DownFromPhone(string phonePath, string localFile)
        {
            return DownFromPhone(phonePath, localFile, null, null);
        }

        public bool DownFromPhone(string phonePath, string localFile, FunctionClass.DataTransferDelegate progress, FunctionClass.DataTransferCompletedDelegate completed)
        {
            if (!IsConnected || !File.Exists(Local(phonePath)))
            {
                return false;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(localFile));
            Directory.CreateDirectory(folder);
            return Copy(Local(phonePath), localFile, phonePath, progress, completed);
        }

        private static bool Copy(string from, string to, string file, FunctionClass.DataTransferDelegate progress, FunctionClass.DataTransferCompletedDelegate completed)
        {
            bool cancel = false;
            long total = new FileInfo(from).Length, done = 0;
            string part = to + ".part";
            using (FileStream input = File.OpenRead(from))
            using (FileStream output = File.Create(part))
            {
                byte[] buffer = new byte[65536];
                int read;
                while (!cancel && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    if (progress != null)
                    {
                        progress(total, done, read, file, ref cancel);
                    }
                }
            }
            if (!cancel)
            {
                if (File.Exists(to))
                {
                    File.Delete(to);
                }
                File.Move(part, to);
            }
            else
            {
                File.Delete(part);
            }
            if (completed != null)
            {
                completed(new DataTransferCompletedEventArgs(file, !cancel, cancel));
            }
            return !cancel;
        }

        public bool Chown(string path, string owner)
        {
            return Log("chown " + owner + " " + path);
        }

        /// <summary>Chown with one line of "path\towner".</summary>
        public bool Chown(string pathAndOwner)
        {
            return Log("chown " + pathAndOwner.Trim());
        }

        public bool SetAttribute(string owner, string path, string mode, ref string result)
        {
            result = string.Empty;
            return Log("setattribute " + owner + " " + mode + " " + path);
        }

        /// <summary>Asks the phone's helper to run a command; its reply comes back in result.</summary>
        public bool ExecuteCmd(string command, string argument, ref string result)
        {
            result = command + ": SUCCEED";
            return Log("execute " + command + " " + argument);
        }

        public bool Restart()
        {
            return Log("restart");
        }

        /// <summary>Tells the home screen (SpringBoard) to reload.</summary>
        public bool NotifySB(int code)
        {
            return Log("notifysb " + code);
        }

        /// <summary>Sends a message to each number; failed numbers come back in result, one a line.</summary>
        public bool SendSMS(List<string> numbers, string text, ref string result, SendingSMSDelegate callback)
        {
            result = string.Empty;
            if (!IsConnected)
            {
                return false;
            }
            for (int i = 0; i < numbers.Count; i++)
            {
                File.AppendAllText(Path.Combine(Root, "sent-sms.txt"), numbers[i] + "\t" + text.Replace("\r", " ").Replace("\n", " ") + Environment.NewLine);
                if (callback != null)
                {
                    callback(numbers[i], i + 1, numbers.Count, 0);
                }
            }
            return true;
        }

        private bool Log(string line)
        {
            if (!IsConnected)
            {
                return false;
            }
            File.AppendAllText(Path.Combine(Root, "device.log"), line + Environment.NewLine);
            return true;
        }
    }
}
