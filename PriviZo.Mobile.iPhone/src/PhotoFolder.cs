using System;
using System.Collections.Generic;

namespace PriviZo.Mobile.iPhone
{
    /// <summary>A photo of the phone's photo database.</summary>
    public class PhotoHelper
    {
        public PhotoHelper(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }

    /// <summary>An entry of a photo folder: the id of its photo, in the database's byte order.</summary>
    public class FolderItem
    {
        public FolderItem(bool isBE, int id)
        {
            IsBE = isBE;
            Id = id;
        }

        public bool IsBE { get; private set; }
        public int Id { get; private set; }
    }

    /// <summary>A folder (playlist) of the phone's photo database.</summary>
    public class PhotoFolder
    {
        private readonly List<FolderItem> m_items = new List<FolderItem>();

        public PhotoFolder(int playlistId, string folderName, bool isMaster, bool isBE)
        {
            PlaylistId = playlistId;
            FolderName = folderName;
            IsMaster = isMaster;
            IsBE = isBE;
        }

        public int PlaylistId { get; private set; }
        public string FolderName { get; set; }
        public bool IsMaster { get; private set; }
        /// <summary>The database is big-endian.</summary>
        public bool IsBE { get; private set; }

        public List<FolderItem> Items
        {
            get { return m_items; }
        }

        public void AddItem(FolderItem item)
        {
            m_items.Add(item);
        }

        /// <summary>Removes the entries of a photo id.</summary>
        public void RemoveItem(int id)
        {
            m_items.RemoveAll(item => item.Id == id);
        }
    }

    /// <summary>The photos of the phone's photo database by id.</summary>
    public class iPhotoDBHelper
    {
        private readonly Dictionary<int, PhotoHelper> m_photos = new Dictionary<int, PhotoHelper>();

        public void AddPhoto(PhotoHelper photo)
        {
            m_photos[photo.Id] = photo;
        }

        /// <summary>The photo of an id, or null.</summary>
        public PhotoHelper LookupPhotoById(int id)
        {
            PhotoHelper photo;
            return m_photos.TryGetValue(id, out photo) ? photo : null;
        }
    }
}
