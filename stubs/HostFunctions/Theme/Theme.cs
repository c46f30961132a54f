// Stand-in for the suite's theme function: records what NetCommunity asks of it.
namespace PriviZo.Functions.Theme
{
    internal class Theme
    {
        public Theme(object iphone, object resource) { }
        public void LoadThemeFromWebToPhone(string url, bool show) { FunctionLog.Write("Theme.LoadThemeFromWebToPhone", url, show); }
    }
}
