using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Claunia.PropertyList;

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
            return BinaryPropertyListParser.Parse(data).ToXmlPropertyList();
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
