// Stand-in for the Windows Runtime (the UWP host): Windows.Data.Xml.Dom over System.Xml.
// Each WinRT node wraps one System.Xml node.
using System.Collections;
using System.Collections.Generic;
using SysXml = System.Xml;

namespace Windows.Data.Xml.Dom
{
    public interface IXmlNodeSerializer
    {
        string InnerText { get; set; }

        string GetXml();
    }

    public interface IXmlNode : IXmlNodeSerializer
    {
        string NodeName { get; }

        object NodeValue { get; set; }

        XmlNamedNodeMap Attributes { get; }

        IXmlNode AppendChild(IXmlNode newChild);

        IXmlNode SelectSingleNode(string xpath);
    }

    public sealed class XmlDocument : IXmlNode
    {
        private SysXml.XmlDocument _document = new SysXml.XmlDocument();

        public XmlDocument()
        {
        }

        internal SysXml.XmlNode Node { get { return _document; } }

        public string NodeName { get { return _document.Name; } }

        public object NodeValue { get { return null; } set { } }

        public string InnerText { get { return _document.InnerText; } set { _document.InnerText = value; } }

        public XmlNamedNodeMap Attributes { get { return null; } }

        public XmlElement DocumentElement { get { return (XmlElement)Dom.Wrap(_document.DocumentElement); } }

        /// <summary>
        /// A malformed string throws System.Xml's XmlException here, where Windows raises a COM
        /// error instead.
        /// </summary>
        public void LoadXml(string xml)
        {
            SysXml.XmlDocument document = new SysXml.XmlDocument();
            document.LoadXml(xml);
            _document = document;
        }

        public string GetXml() { return _document.OuterXml; }

        public XmlElement CreateElement(string tagName) { return new XmlElement(_document.CreateElement(tagName)); }

        public XmlText CreateTextNode(string data) { return new XmlText(_document.CreateTextNode(data)); }

        public IXmlNode ImportNode(IXmlNode node, bool deep) { return Dom.Wrap(_document.ImportNode(Dom.Unwrap(node), deep)); }

        public XmlNodeList GetElementsByTagName(string tagName) { return new XmlNodeList(_document.GetElementsByTagName(tagName)); }

        public IXmlNode AppendChild(IXmlNode newChild) { return Dom.Wrap(_document.AppendChild(Dom.Unwrap(newChild))); }

        public IXmlNode SelectSingleNode(string xpath) { return Dom.Wrap(_document.SelectSingleNode(xpath)); }
    }

    public sealed class XmlElement : IXmlNode
    {
        internal XmlElement(SysXml.XmlElement node) { Node = node; }

        internal SysXml.XmlElement Node { get; }

        public string NodeName { get { return Node.Name; } }

        public object NodeValue { get { return null; } set { } }

        public string InnerText { get { return Node.InnerText; } set { Node.InnerText = value; } }

        public XmlNamedNodeMap Attributes { get { return new XmlNamedNodeMap(Node.Attributes); } }

        public string GetAttribute(string attributeName) { return Node.GetAttribute(attributeName); }

        public void SetAttribute(string attributeName, string attributeValue) { Node.SetAttribute(attributeName, attributeValue); }

        public XmlNodeList GetElementsByTagName(string tagName) { return new XmlNodeList(Node.GetElementsByTagName(tagName)); }

        public string GetXml() { return Node.OuterXml; }

        public IXmlNode AppendChild(IXmlNode newChild) { return Dom.Wrap(Node.AppendChild(Dom.Unwrap(newChild))); }

        public IXmlNode SelectSingleNode(string xpath) { return Dom.Wrap(Node.SelectSingleNode(xpath)); }
    }

    public sealed class XmlText : IXmlNode
    {
        internal XmlText(SysXml.XmlCharacterData node) { Node = node; }

        internal SysXml.XmlCharacterData Node { get; }

        public string NodeName { get { return Node.Name; } }

        public object NodeValue { get { return Node.Value; } set { Node.Value = value?.ToString(); } }

        public string InnerText { get { return Node.InnerText; } set { Node.InnerText = value; } }

        public XmlNamedNodeMap Attributes { get { return null; } }

        public string GetXml() { return Node.OuterXml; }

        public IXmlNode AppendChild(IXmlNode newChild) { return Dom.Wrap(Node.AppendChild(Dom.Unwrap(newChild))); }

        public IXmlNode SelectSingleNode(string xpath) { return Dom.Wrap(Node.SelectSingleNode(xpath)); }
    }

    /// <summary>Any other node (attributes, comments, ...): NodeValue is the node's value.</summary>
    internal sealed class XmlOtherNode : IXmlNode
    {
        internal XmlOtherNode(SysXml.XmlNode node) { Node = node; }

        internal SysXml.XmlNode Node { get; }

        public string NodeName { get { return Node.Name; } }

        public object NodeValue { get { return Node.Value; } set { Node.Value = value?.ToString(); } }

        public string InnerText { get { return Node.InnerText; } set { Node.InnerText = value; } }

        public XmlNamedNodeMap Attributes { get { return Node.Attributes == null ? null : new XmlNamedNodeMap(Node.Attributes); } }

        public string GetXml() { return Node.OuterXml; }

        public IXmlNode AppendChild(IXmlNode newChild) { return Dom.Wrap(Node.AppendChild(Dom.Unwrap(newChild))); }

        public IXmlNode SelectSingleNode(string xpath) { return Dom.Wrap(Node.SelectSingleNode(xpath)); }
    }

    public sealed class XmlNodeList : IReadOnlyList<IXmlNode>
    {
        private readonly List<IXmlNode> _nodes = new List<IXmlNode>();

        internal XmlNodeList(IEnumerable nodes)
        {
            foreach (SysXml.XmlNode node in nodes)
            {
                _nodes.Add(Dom.Wrap(node));
            }
        }

        public uint Length { get { return (uint)_nodes.Count; } }

        public int Count { get { return _nodes.Count; } }

        /// <summary>The node at the index; null past the end (as Item does in Windows).</summary>
        public IXmlNode this[int index] { get { return index >= 0 && index < _nodes.Count ? _nodes[index] : null; } }

        public IEnumerator<IXmlNode> GetEnumerator() { return _nodes.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class XmlNamedNodeMap : IReadOnlyList<IXmlNode>
    {
        private readonly SysXml.XmlAttributeCollection _attributes;

        internal XmlNamedNodeMap(SysXml.XmlAttributeCollection attributes) { _attributes = attributes; }

        public uint Length { get { return (uint)_attributes.Count; } }

        public int Count { get { return _attributes.Count; } }

        /// <summary>The attribute at the index; null past the end (as Item does in Windows).</summary>
        public IXmlNode this[int index] { get { return index >= 0 && index < _attributes.Count ? Dom.Wrap(_attributes[index]) : null; } }

        public IXmlNode GetNamedItem(string name) { return Dom.Wrap(_attributes.GetNamedItem(name)); }

        public IEnumerator<IXmlNode> GetEnumerator()
        {
            foreach (SysXml.XmlNode node in _attributes)
            {
                yield return Dom.Wrap(node);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    internal static class Dom
    {
        public static IXmlNode Wrap(SysXml.XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            if (node is SysXml.XmlElement element)
            {
                return new XmlElement(element);
            }
            // CDATA sections come back as XmlText too. Windows gives them their own class,
            // XmlCDataSection.
            if (node is SysXml.XmlText || node is SysXml.XmlCDataSection)
            {
                return new XmlText((SysXml.XmlCharacterData)node);
            }
            // Attributes, comments and every other kind of node share this one internal type.
            // Windows gives each kind its own class, such as XmlAttribute or XmlComment, so a cast
            // to one of those cannot succeed here.
            return new XmlOtherNode(node);
        }

        public static SysXml.XmlNode Unwrap(IXmlNode node)
        {
            switch (node)
            {
                case XmlDocument document: return document.Node;
                case XmlElement element: return element.Node;
                case XmlText text: return text.Node;
                case XmlOtherNode other: return other.Node;
                default: return null;
            }
        }
    }
}
