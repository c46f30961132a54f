namespace PriviZo.Functions.CallerLocation.Properties
{
    /// <summary>
    /// The window's images (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("PriviZo.Functions.CallerLocation.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        private static global::System.Drawing.Bitmap Get(string name)
        {
            return (global::System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static global::System.Drawing.Bitmap background_white { get { return Get("background_white"); } }
        internal static global::System.Drawing.Bitmap button { get { return Get("button"); } }
        internal static global::System.Drawing.Bitmap button_d { get { return Get("button_d"); } }
        internal static global::System.Drawing.Bitmap button_h { get { return Get("button_h"); } }
        internal static global::System.Drawing.Bitmap close { get { return Get("close"); } }
        internal static global::System.Drawing.Bitmap close_d { get { return Get("close_d"); } }
        internal static global::System.Drawing.Bitmap close_h { get { return Get("close_h"); } }
        internal static global::System.Drawing.Bitmap minimize { get { return Get("minimize"); } }
        internal static global::System.Drawing.Bitmap minimize_d { get { return Get("minimize_d"); } }
    }
}
