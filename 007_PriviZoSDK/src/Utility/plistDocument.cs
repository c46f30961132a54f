using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// A property list file read as a tree of plistNode: the document element is &lt;plist&gt;,
    /// a dict's child nodes are its values, and get_Keys finds a dict's value by its key.
    /// </summary>
    public class plistDocument
    {
        public plistDocument(string file)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(ToXml(File.ReadAllBytes(file)));
            DocumentElement = new plistNode(xml.DocumentElement);
        }

        public plistNode DocumentElement { get; private set; }

        /// <summary>The XML text of a property list, converting the binary form ("bplist00").</summary>
        internal static string ToXml(byte[] data)
        {
            if (data.Length < 8 || Encoding.ASCII.GetString(data, 0, 8) != "bplist00")
            {
                return new StreamReader(new MemoryStream(data), true).ReadToEnd();
            }
            return new BinaryReader(data).Xml();
        }

        /// <summary>Reads the binary property list format into its XML form.</summary>
        private class BinaryReader
        {
            private readonly byte[] data;
            private readonly int offsetSize, refSize;
            private readonly long[] offsets;
            private readonly long top;

            public BinaryReader(byte[] data)
            {
                this.data = data;
                int trailer = data.Length - 32;
                offsetSize = data[trailer + 6];
                refSize = data[trailer + 7];
                long count = Number(trailer + 8, 8);
                top = Number(trailer + 16, 8);
                long table = Number(trailer + 24, 8);
                offsets = new long[count];
                for (long i = 0; i < count; i++)
                {
                    offsets[i] = Number((int)(table + i * offsetSize), offsetSize);
                }
            }

            public string Xml()
            {
                StringBuilder text = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">\n");
                Write(text, top);
                return text.Append("</plist>\n").ToString();
            }

            private long Number(int at, int size)
            {
                long value = 0;
                for (int i = 0; i < size; i++)
                {
                    value = (value << 8) | data[at + i];
                }
                return value;
            }

            private void Write(StringBuilder text, long reference)
            {
                int at = (int)offsets[reference];
                int kind = data[at] >> 4, info = data[at] & 0x0F;
                int start = at + 1;
                if (kind != 0 && kind != 1 && kind != 2 && kind != 3 && info == 0x0F)
                {
                    int sizeBytes = 1 << (data[start] & 0x0F);
                    info = (int)Number(start + 1, sizeBytes);
                    start += 1 + sizeBytes;
                }
                switch (kind)
                {
                    case 0:
                        text.Append(info == 8 ? "<false/>" : info == 9 ? "<true/>" : string.Empty);
                        break;
                    case 1:
                        text.Append("<integer>").Append(Number(start, 1 << info)).Append("</integer>");
                        break;
                    case 2:
                        byte[] real = new byte[1 << info];
                        Array.Copy(data, start, real, 0, real.Length);
                        Array.Reverse(real);
                        text.Append("<real>").Append(real.Length == 4 ? BitConverter.ToSingle(real, 0) : BitConverter.ToDouble(real, 0)).Append("</real>");
                        break;
                    case 3:
                        byte[] date = new byte[8];
                        Array.Copy(data, start, date, 0, 8);
                        Array.Reverse(date);
                        text.Append("<date>").Append(new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(BitConverter.ToDouble(date, 0)).ToString("yyyy-MM-ddTHH:mm:ssZ")).Append("</date>");
                        break;
                    case 4:
                        text.Append("<data>").Append(Convert.ToBase64String(data, start, info)).Append("</data>");
                        break;
                    case 5:
                        text.Append("<string>").Append(SecurityElement.Escape(Encoding.ASCII.GetString(data, start, info))).Append("</string>");
                        break;
                    case 6:
                        text.Append("<string>").Append(SecurityElement.Escape(Encoding.BigEndianUnicode.GetString(data, start, info * 2))).Append("</string>");
                        break;
                    case 10:
                        text.Append("<array>\n");
                        for (int i = 0; i < info; i++)
                        {
                            Write(text, Number(start + i * refSize, refSize));
                        }
                        text.Append("</array>\n");
                        break;
                    case 13:
                        text.Append("<dict>\n");
                        for (int i = 0; i < info; i++)
                        {
                            StringBuilder key = new StringBuilder();
                            Write(key, Number(start + i * refSize, refSize));
                            text.Append(key.ToString().Replace("<string>", "<key>").Replace("</string>", "</key>"));
                            Write(text, Number(start + (info + i) * refSize, refSize));
                            text.Append('\n');
                        }
                        text.Append("</dict>\n");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// An element of a property list. Value is its text.
    /// </summary>
    public class plistNode
    {
        private readonly XmlElement element;

        internal plistNode(XmlElement element)
        {
            this.element = element;
        }

        public string Name
        {
            get { return element.Name; }
        }

        public string Value
        {
            get { return element.InnerText; }
        }

        /// <summary>The child elements; of a dict, its values without their keys.</summary>
        public List<plistNode> ChildNodes
        {
            get
            {
                List<plistNode> nodes = new List<plistNode>();
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child is XmlElement && child.Name != "key")
                    {
                        nodes.Add(new plistNode((XmlElement)child));
                    }
                }
                return nodes;
            }
        }

        /// <summary>The value of a dict's key, or null when this is no dict or lacks the key.</summary>
        public plistNode get_Keys(string key)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement && child.Name == "key" && child.InnerText == key)
                {
                    XmlNode value = child.NextSibling;
                    while (value != null && !(value is XmlElement))
                    {
                        value = value.NextSibling;
                    }
                    return value == null ? null : new plistNode((XmlElement)value);
                }
            }
            return null;
        }
    }
}
