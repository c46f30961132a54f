namespace PriviZo.Functions.NetCommunity.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PriviZo.Functions.NetCommunity.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name)
        {
            object obj = ResourceManager.GetObject(name, resourceCulture);
            return ((global::System.Drawing.Bitmap)(obj));
        }

        internal static global::System.Drawing.Bitmap background_white
        {
            get { return GetBitmap("background_white"); }
        }

        internal static global::System.Drawing.Bitmap btn
        {
            get { return GetBitmap("btn"); }
        }

        internal static global::System.Drawing.Bitmap btn_d
        {
            get { return GetBitmap("btn_d"); }
        }

        internal static global::System.Drawing.Bitmap btn_h
        {
            get { return GetBitmap("btn_h"); }
        }

        internal static global::System.Drawing.Bitmap close
        {
            get { return GetBitmap("close"); }
        }

        internal static global::System.Drawing.Bitmap close_d
        {
            get { return GetBitmap("close_d"); }
        }

        internal static global::System.Drawing.Bitmap close_h
        {
            get { return GetBitmap("close_h"); }
        }

        internal static global::System.Drawing.Bitmap maximize
        {
            get { return GetBitmap("maximize"); }
        }

        internal static global::System.Drawing.Bitmap maximize_d
        {
            get { return GetBitmap("maximize_d"); }
        }

        internal static global::System.Drawing.Bitmap maximize_h
        {
            get { return GetBitmap("maximize_h"); }
        }

        internal static global::System.Drawing.Bitmap minimize
        {
            get { return GetBitmap("minimize"); }
        }

        internal static global::System.Drawing.Bitmap minimize_d
        {
            get { return GetBitmap("minimize_d"); }
        }

        internal static global::System.Drawing.Bitmap minimize_h
        {
            get { return GetBitmap("minimize_h"); }
        }
    }
}
