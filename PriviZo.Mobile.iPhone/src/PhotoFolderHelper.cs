/*
 * Wraps one PhotoFolder record and keeps a parallel in-memory list of PhotoHelper objects. The
 * constructor resolves each folder item through iPhotoDBHelper.LookupPhotoById. Add and Remove
 * change both the record's items and this list, which keeps the two in step. Photos gives callers
 * a read-only view of that list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace PriviZo.Mobile.iPhone
{
    public class PhotoFolderHelper
    {
        private PhotoFolder record;
        private List<PhotoHelper> photos;

        public ReadOnlyCollection<PhotoHelper> Photos
        {
            // Each call wraps the live list in a new ReadOnlyCollection. Callers cannot change it,
            // but they do see later Add and Remove calls.
            get { return new ReadOnlyCollection<PhotoHelper>(photos); }
        }

        public int FolderID
        {
            get { return record.PlaylistId; }
        }

        public String Name
        {
            get { return record.FolderName; }
            set { record.FolderName = value; }
        }

        public bool IsMaster
        {
            get { return record.IsMaster; }
        }

        internal PhotoFolder Record
        {
            get { return record; }
        }

        internal PhotoFolderHelper(PhotoFolder record, iPhotoDBHelper dbhelper)
        {
            this.record = record;
            this.photos = new List<PhotoHelper>();

            // Photos are added in the record's item order, one for each item, so the list starts
            // with the same count and order as record.Items.
            foreach (FolderItem item in record.Items)
            {
                PhotoHelper photo = dbhelper.LookupPhotoById(item.Id);
                photos.Add(photo);
            }
        }

        public void Add(PhotoHelper photo)
        {
            // The new FolderItem takes the record's IsBE flag together with the photo id, so the
            // item uses the same setting as its folder.
            record.AddItem(new FolderItem(record.IsBE, photo.Id));
            photos.Add(photo);
        }

        public void Remove(PhotoHelper photo)
        {
            // The record drops the item by photo id, while the list drops the first entry equal to
            // the given PhotoHelper object.
            record.RemoveItem(photo.Id);
            photos.Remove(photo);
        }
    }
}
