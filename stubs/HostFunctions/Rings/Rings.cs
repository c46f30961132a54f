// Stand-in for the suite's ringtone function: records what NetCommunity asks of it.
namespace PriviZo.Functions.Rings
{
    internal class Rings_Entry
    {
        public Rings_Entry(object iphone, object resource) { }
        public bool UploadRingtone(string file) { FunctionLog.Write("Rings_Entry.UploadRingtone", file); return System.IO.File.Exists(file); }
    }
}
