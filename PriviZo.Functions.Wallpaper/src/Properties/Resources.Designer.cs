namespace PriviZo.Functions.Wallpaper.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("PriviZo.Functions.Wallpaper.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        private static global::System.Drawing.Bitmap Get(string name)
        {
            return (global::System.Drawing.Bitmap)ResourceManager.GetObject(name);
        }

        internal static global::System.Drawing.Bitmap BottomPanel_Background { get { return Get("BottomPanel_Background"); } }
        internal static global::System.Drawing.Bitmap Item_Selected { get { return Get("Item_Selected"); } }
        internal static global::System.Drawing.Bitmap Lock { get { return Get("Lock"); } }
        internal static global::System.Drawing.Bitmap SelectInv { get { return Get("SelectInv"); } }
        internal static global::System.Drawing.Bitmap SelectNone { get { return Get("SelectNone"); } }
        internal static global::System.Drawing.Bitmap background_white { get { return Get("background_white"); } }
        internal static global::System.Drawing.Bitmap btn { get { return Get("btn"); } }
        internal static global::System.Drawing.Bitmap btn_d { get { return Get("btn_d"); } }
        internal static global::System.Drawing.Bitmap btn_h { get { return Get("btn_h"); } }
        internal static global::System.Drawing.Bitmap button2 { get { return Get("button2"); } }
        internal static global::System.Drawing.Bitmap button2_d { get { return Get("button2_d"); } }
        internal static global::System.Drawing.Bitmap button2_h { get { return Get("button2_h"); } }
        internal static global::System.Drawing.Bitmap close { get { return Get("close"); } }
        internal static global::System.Drawing.Bitmap close_d { get { return Get("close_d"); } }
        internal static global::System.Drawing.Bitmap close_h { get { return Get("close_h"); } }
        internal static global::System.Drawing.Bitmap minimize { get { return Get("minimize"); } }
        internal static global::System.Drawing.Bitmap minimize_d { get { return Get("minimize_d"); } }
        internal static global::System.Drawing.Bitmap minimize_h { get { return Get("minimize_h"); } }
        internal static global::System.Drawing.Bitmap paste { get { return Get("paste"); } }
        internal static global::System.Drawing.Bitmap icon_Wallpaper { get { return Get("icon_Wallpaper"); } }
    }
}
