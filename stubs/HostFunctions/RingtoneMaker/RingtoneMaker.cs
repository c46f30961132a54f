// Stand-in for the suite's ringtone maker: records what NetCommunity asks of it.
namespace PriviZo.Functions.RingtoneMaker
{
    internal class RingtoneMaker_Entry
    {
        public RingtoneMaker_Entry(object iphone, object resource) { }
        public void OpenRing(string file) { FunctionLog.Write("RingtoneMaker_Entry.OpenRing", file); }
    }
}
