namespace PkgInstaller.My.Resources {
    
    /// <summary>
    /// The program's resources (Resources.resx): the link icon, the ActiveSync_1..16 animation and
    /// the pickup requests for the phone's package service.
    /// </summary>
    internal static class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("PkgInstaller.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap LinkIcon {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("LinkIcon"); }
        }
        
        /// <summary>The request that installs the package dropped off as ndapp.pxl.</summary>
        internal static string pxlpickup_install {
            get { return ResourceManager.GetString("pxlpickup_install"); }
        }
        
        /// <summary>The request that uninstalls the package whose identifier replaces %s.</summary>
        internal static string pxlpickup_uninstall {
            get { return ResourceManager.GetString("pxlpickup_uninstall"); }
        }
    }
}
