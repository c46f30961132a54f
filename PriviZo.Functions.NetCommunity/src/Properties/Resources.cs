/*
 * Wraps one ResourceManager over the resources embedded in this class's assembly and exposes each
 * stored entry as a typed static property. Every getter asks the lazily created manager for one
 * entry by a fixed key, passes the shared resourceCulture, and casts the result to byte[], Bitmap
 * or Image. Setting Culture first changes which culture all later lookups use. While it stays
 * null, ResourceManager falls back to the current thread's UI culture. All state is static, so
 * callers never need an instance.
 */
namespace PriviZo.Functions.NetCommunity.Properties {
    ///<summary>
    ///  एक स्थानीय रिसोर्स क्लास। टाइप किए गए तारों को देखने के लिए दूसरे सदस्य, खोज, इत्यादि।
    ///</summary>
    // इस क्लास को ResGen, या Visual Studio जैसे टूल द्वारा StronglyTypedResourceBuilder
    // क्लास से स्वचालित रूप से जेनरेट किया जाता है। किसी सदस्य को जोड़ने या निकालने के लिए, .ResX फ़ाइल को संपादित करें,
    // फिर /str विकल्प के साथ किसी भिन्न उपकरण, या फिर उपकरण को अपडेट करें
    // अपनी VS परियोजना को फिर से निर्मित करें।
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Cached manager shared by every getter. It stays null until the ResourceManager property
        /// is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override passed to every GetObject call. It is null unless Culture has been set.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The empty constructor holds no state. Every member is static, so nothing here depends on
        /// an instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///  इस वर्ग द्वारा उपयोग किया गया कैश्ड ResourceManager उदाहरण वापस करता है।
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on the first read only. Each later read returns the same
                // cached object, so the resource lookup setup happens once per process.
                if ((resourceMan == null)) {
                    // The base name must match the manifest name of the embedded .resources data.
                    // Typed lookups are resolved against the assembly that contains this class
                    // (and its satellite assemblies). If the namespace or file is renamed without
                    // this string changing, the manager cannot find the resource set.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PriviZo.Functions.NetCommunity.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                // Every typed getter below reaches the resources through this property, never
                // through the field directly, so the lazy creation always runs first.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   इस ग्रेड रिसोर्स क्लास का उपयोग करते हुए, सभी संसाधनों के लोडअप के लिए वर्तमान थ्रेड कल्चर को ओवरराइड करता है।
        ///</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns null until the setter runs. With null, lookups use the current UI
                // culture of the calling thread.
                return resourceCulture;
            }
            set {
                // The new value affects every getter called afterwards, because they all read this
                // one static field. Objects already returned are not changed.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// This entry is returned as raw bytes, not as an image, and callers must interpret the
        /// bytes themselves. If GetObject finds no entry with this key, the cast yields null. If
        /// the entry has another type, the cast throws InvalidCastException.
        /// </summary>
        internal static byte[] _91Mobile {
            get {
                // Culture fallback example: with Culture set to fr-FR, the manager tries fr-FR,
                // then fr, then the neutral resources, and returns the first match.
                object obj = ResourceManager.GetObject("_91Mobile", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        /// Every Bitmap getter follows the same pattern: one GetObject call with a literal key,
        /// then a cast. The key must match the entry name in the .resx exactly, because lookups
        /// here are case-sensitive.
        /// </summary>
        internal static System.Drawing.Bitmap background_white {
            get {
                object obj = ResourceManager.GetObject("background_white", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap BottomPanel_Background {
            get {
                object obj = ResourceManager.GetObject("BottomPanel_Background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// btn, btn_d and btn_h each fetch a separate entry. The only link between them is their
        /// key names; each one is looked up independently on every read.
        /// </summary>
        internal static System.Drawing.Bitmap btn {
            get {
                object obj = ResourceManager.GetObject("btn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_d {
            get {
                object obj = ResourceManager.GetObject("btn_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_h {
            get {
                object obj = ResourceManager.GetObject("btn_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button2 {
            get {
                object obj = ResourceManager.GetObject("button2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button2_d {
            get {
                object obj = ResourceManager.GetObject("button2_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap button2_h {
            get {
                object obj = ResourceManager.GetObject("button2_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// As with every getter here, nothing is cached by this class itself. Each property read
        /// calls GetObject again.
        /// </summary>
        internal static System.Drawing.Bitmap close {
            get {
                object obj = ResourceManager.GetObject("close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_d {
            get {
                object obj = ResourceManager.GetObject("close_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_h {
            get {
                object obj = ResourceManager.GetObject("close_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DownloadIcon {
            get {
                object obj = ResourceManager.GetObject("DownloadIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Item_Selected {
            get {
                object obj = ResourceManager.GetObject("Item_Selected", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap maximize {
            get {
                object obj = ResourceManager.GetObject("maximize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap maximize_d {
            get {
                object obj = ResourceManager.GetObject("maximize_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap maximize_h {
            get {
                object obj = ResourceManager.GetObject("maximize_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap minimize {
            get {
                object obj = ResourceManager.GetObject("minimize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap minimize_d {
            get {
                object obj = ResourceManager.GetObject("minimize_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap minimize_h {
            get {
                object obj = ResourceManager.GetObject("minimize_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// MobileSpaceUrlTaker is the second byte[] entry, alongside _91Mobile. A missing key gives
        /// null here too, not an empty array.
        /// </summary>
        internal static byte[] MobileSpaceUrlTaker {
            get {
                object obj = ResourceManager.GetObject("MobileSpaceUrlTaker", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NetCommunity {
            get {
                object obj = ResourceManager.GetObject("NetCommunity", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap normal {
            get {
                object obj = ResourceManager.GetObject("normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap normal_d {
            get {
                object obj = ResourceManager.GetObject("normal_d", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap normal_h {
            get {
                object obj = ResourceManager.GetObject("normal_h", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The key string is used exactly as spelled. If the property and its resource entry are
        /// renamed separately, the lookup returns null instead of failing at build time.
        /// </summary>
        internal static System.Drawing.Bitmap RemovDownload {
            get {
                object obj = ResourceManager.GetObject("RemovDownload", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Remove {
            get {
                object obj = ResourceManager.GetObject("Remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// SelectAll, SelectInv and SelectNone are three independent keys that use the same lookup
        /// and cast.
        /// </summary>
        internal static System.Drawing.Bitmap SelectAll {
            get {
                object obj = ResourceManager.GetObject("SelectAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectInv {
            get {
                object obj = ResourceManager.GetObject("SelectInv", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SelectNone {
            get {
                object obj = ResourceManager.GetObject("SelectNone", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The key includes the trailing 1. Dropping it would look up a different, likely absent
        /// entry and return null.
        /// </summary>
        internal static System.Drawing.Bitmap StatusBar_Background1 {
            get {
                object obj = ResourceManager.GetObject("StatusBar_Background1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找类似 (Bitmap) 的 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap Item_Default {
            // The cast to Bitmap throws InvalidCastException if the stored entry is some other
            // Image subclass or a non-image object.
            get {
                object obj = ResourceManager.GetObject("Item_Default", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   查找类似 (SelectToolStripButton.Image) 的 System.Drawing.Image 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Image ToolStrip_boot_normal {
            // The four ToolStrip getters are typed as Image rather than Bitmap. The cast to Image
            // succeeds for any Image subclass, including Bitmap, so these entries accept a wider
            // range of stored image types.
            get {
                object obj = ResourceManager.GetObject("ToolStrip_boot_normal", resourceCulture);
                return ((System.Drawing.Image)(obj));
            }
        }

        internal static System.Drawing.Image ToolStrip_boot_hover
        {
            get
            {
                // Uses the same lookup and culture as every other getter. A missing key yields
                // null rather than an exception.
                object obj = ResourceManager.GetObject("ToolStrip_boot_hover", resourceCulture);
                return ((System.Drawing.Image)(obj));
            }
        }

        internal static System.Drawing.Image ToolStrip_top_normal
        {
            get
            {
                // Key and property name are identical, as with every getter here, so renaming one
                // requires renaming the other.
                object obj = ResourceManager.GetObject("ToolStrip_top_normal", resourceCulture);
                return ((System.Drawing.Image)(obj));
            }
        }

        internal static System.Drawing.Image ToolStrip_top_hover
        {
            get
            {
                // Last entry in the class. Adding a resource means adding another getter with the
                // same two-step pattern and a key that matches the .resx entry.
                object obj = ResourceManager.GetObject("ToolStrip_top_hover", resourceCulture);
                return ((System.Drawing.Image)(obj));
            }
        }
    }
}
