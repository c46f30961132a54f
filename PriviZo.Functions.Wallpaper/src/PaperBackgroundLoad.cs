using System;
using System.IO;
using System.Threading;
using PriviZo.Mobile.iPhone;

namespace PriviZo.Functions.Wallpaper
{
    /// <summary>
    /// Fetches the phone's large wallpapers (all but the ".thumbnail.png" files) that the local
    /// folder does not hold yet, on a background thread, so that picking one shows it at once.
    /// </summary>
    internal class PaperBackgroundLoad
    {
        private readonly string localFolder;
        private readonly iPhoneInterface iphone;

        public PaperBackgroundLoad(string localFolder, iPhoneInterface iphone)
        {
            this.localFolder = localFolder;
            this.iphone = iphone;
        }

        public void beginDownload()
        {
            Thread thread = new Thread(Download);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Download()
        {
            try
            {
                string folder = iphone.CommonPath.Wallpaper_Folder;
                foreach (string name in iphone.GetFiles(folder))
                {
                    if (!name.EndsWith(".thumbnail.png") && !File.Exists(localFolder + name))
                    {
                        iphone.DownFromPhone(folder + "/" + name, localFolder + name);
                    }
                }
            }
            catch (IOException)
            {
                // The phone went away or the window cleared the folder; the window fetches a
                // picture itself when it is picked.
            }
        }
    }
}
