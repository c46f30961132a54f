using System.IO;

namespace PriviZo.Mobile.iPhone.Properties
{
    /// <summary>
    /// The library's resources: the empty notes databases of each firmware family (1.x, 2.x, 3.x).
    /// </summary>
    internal static class Resources
    {
        internal static byte[] _1X_notes { get { return Read("_1X_notes"); } }
        internal static byte[] _2X_notes { get { return Read("_2X_notes"); } }
        internal static byte[] _3X_notes { get { return Read("_3X_notes"); } }

        private static byte[] Read(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("PriviZo.Mobile.iPhone.Resources." + name))
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
