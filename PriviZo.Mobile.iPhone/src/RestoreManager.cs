/*
 * Describes a backup as a serializable tree: a RestoreInfo holds metadata and a list of
 * RestoreItem entries, and each RestoreItem holds a list of ItemDetail path records. RestoreItem
 * also keeps a reference back to its RestoreInfo. Building an item with a container does not add
 * it to that container's list, so the caller must add it to RestoreItemCollection as a separate
 * step. The static RestoreManager class provides CreateFolder, which builds a directory path one
 * level at a time.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.IO;

using System.Security;

namespace PriviZo.Mobile.iPhone
{
    [Serializable]
    public class RestoreInfo
    {
        public RestoreInfo() { }

        /// <summary>
        /// Chains to the six-argument constructor with isAutoBack set to false, so backups made
        /// through this overload are marked as not automatic.
        /// </summary>
        public RestoreInfo(string uid, string iName, string version, DateTime date, string backupFolder):
            this(uid, iName, version, date, backupFolder, false){}

        public RestoreInfo(string uid, string iName, string version, DateTime date, string backupFolder, bool isAutoBack)
        {
            this.uID = uid;
            this.iName = iName;
            this.version = version;
            this.backupDate = date;
            this.backupFolder = backupFolder;
            autoBackup = isAutoBack;
        }

        private bool autoBackup;
        private string uID = string.Empty;
        private string iName = string.Empty;
        private string version = string.Empty;
        /// <summary>
        /// The field initialisers run in every constructor. With the parameterless constructor,
        /// BackupDate is the moment the object was created, and the other constructors overwrite
        /// it.
        /// </summary>
        private DateTime backupDate = DateTime.Now;
        private string backupFolder = string.Empty;
        private string memo = string.Empty;
        private List<RestoreItem> restoreItemCollection = new List<RestoreItem>();

        /// <summary>
        /// UID has no setter, so only the parameterised constructors give it a value. The
        /// parameterless constructor leaves it as an empty string.
        /// </summary>
        public string UID
        {
            get { return uID; }
        }

        public string iPhoneOwner
        {
            get { return iName; }
            set { iName = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public DateTime BackupDate
        {
            get { return backupDate; }
            set { backupDate = value; }
        }

        public string BackupFolder
        {
            get { return backupFolder; }
            set { backupFolder = value; }
        }

        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        public bool AutoBackup
        {
            get { return autoBackup; }
            set { autoBackup = value; }
        }

        /// <summary>
        /// The list exists from construction and has no setter. Items are added to it in place.
        /// </summary>
        public List<RestoreItem> RestoreItemCollection
        {
            get { return restoreItemCollection; }
        }
    }

    [Serializable]
    public class RestoreItem
    {
        public RestoreItem() { }

        /// <summary>
        /// Stores only the back-reference. It does not add this item to
        /// container.RestoreItemCollection.
        /// </summary>
        public RestoreItem(RestoreInfo container)
        {
            this.container = container;
        }

        public RestoreItem(RestoreInfo container, string name, string text, string type, string itemGroup)
        {
            this.container = container;
            this.name = name;
            this.text = text;
            this.itemType = type;
            this.itemGroup = itemGroup;
        }

        private RestoreInfo container;
        private string name = string.Empty;
        private string text = string.Empty;
        private string itemType = string.Empty;
        private string itemGroup = string.Empty;

        private List<ItemDetail> itemDetails = new List<ItemDetail>();

        public RestoreInfo Container
        {
            get { return container; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        public string ItemGroup
        {
            get { return itemGroup; }
            set { itemGroup = value; }
        }

        public List<ItemDetail> ItemDetails
        {
            get { return itemDetails; }
        }
    }

    [Serializable]
    public class ItemDetail
    {
        public ItemDetail() { }
        /// <summary>
        /// Chains with empty strings for power and owner, so those fields are never null when this
        /// overload is used.
        /// </summary>
        public ItemDetail(string path, string ipath, bool isDir): this(path,ipath,isDir,"","") {}
        public ItemDetail(string path, string ipath, bool isDir, string power, string owner)
        {
            this.path = path;
            this.iPath = ipath;
            this.isDirectory = isDir;
            this.power = power;
            this.owner = owner;
        }

        private bool isDirectory;
        private string path = string.Empty;
        private string iPath = string.Empty;
        private string power = string.Empty;
        private string owner = string.Empty;

        public bool IsDirectory
        {
            get { return isDirectory; }
            set { isDirectory = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public string IPath
        {
            get { return iPath; }
            set { iPath = value; }
        }

        public string Power
        {
            get { return power; }
            set { power = value; }
        }

        public string Owner
        {
            get { return owner; }
            set { owner = value; }
        }

    }

    public static class RestoreManager
    {
        /// <summary>
        /// Turns every "/" into "\", splits on "\", and for i = 1 to the number of segments joins
        /// the first i segments and creates that prefix if it is missing. For example, "/a/b"
        /// splits into "", "a" and "b", giving the prefixes "", "\a" and "\a\b". The empty one is
        /// skipped, and the other two are created in order, so each parent exists before its child.
        /// </summary>
        public static bool CreateFolder(string path)
        {
            bool result = false;
            try
            {
                string[] t_path = path.Replace("/", "\\").Split(new char[] { '\\' });
                for (int i = 1; i <= t_path.Length; i++)
                {
                    string tempPath = String.Join("\\", t_path, 0, i);

                    // A failure at one level is swallowed so the loop goes on. The final existence
                    // check decides the result.
                    if (!string.IsNullOrEmpty(tempPath) && !System.IO.Directory.Exists(tempPath))
                        try { System.IO.Directory.CreateDirectory(tempPath); }
                        catch { }
                }
                // The check uses the caller's path as it was passed in, not the normalised one, so
                // success means that exact path now exists as a directory.
                result = System.IO.Directory.Exists(path);
            }
            catch { result = false; }
            return result;
        }

    }
}
