// Stand-in for the suite's iPod (music) function: records what NetCommunity asks of it.
namespace PriviZo.Functions.iPod
{
    internal class iPodForm
    {
        public iPodForm(object iphone, object resource) { }
        public void Show() { FunctionLog.Write("iPodForm.Show"); }
        public void UploadMedia(string media) { FunctionLog.Write("iPodForm.UploadMedia", media); }
    }
}
