// Stand-in for the suite's photo function: records what NetCommunity asks of it.
using System.Collections.Generic;

namespace PriviZo.Functions.Photos
{
    internal class PhotosForm
    {
        public PhotosForm(object iphone, object resource) { FunctionLog.Write("PhotosForm"); }
        public void Show() { FunctionLog.Write("PhotosForm.Show"); }
        public void LoginService(string session, bool removeSource) { FunctionLog.Write("PhotosForm.LoginService", session, removeSource); }
        public void UploadPhotos(List<string> files) { FunctionLog.Write("PhotosForm.UploadPhotos", string.Join(";", files.ToArray())); }
    }
}
