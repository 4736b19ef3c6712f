// Missing from the shipped part: written for the build from its callers. An element or a text
// node of the small DOM that XFDF import and SVG drawing read.
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.Core.Xml
{
    internal sealed class XmlNode
    {
        private Dictionary<string, string> style;

        internal XmlNode(XmlDocument document, XmlNode parent, XmlName name, XmlNodeType type)
        {
            Document = document;
            ParentNode = parent;
            Name = name;
            Type = type;
        }

        public XmlDocument Document { get; }

        public XmlNode ParentNode { get; }

        public XmlName Name { get; }

        internal XmlNodeType Type { get; }

        public List<XmlNode> ChildNodes { get; } = new List<XmlNode>();

        public Dictionary<XmlName, string> Attributes { get; } = new Dictionary<XmlName, string>();

        internal string Text { get; set; }

        /// <summary>The text of a text node; for an element, the text of its direct text children.</summary>
        public string Content
        {
            get
            {
                if (Type == XmlNodeType.Text)
                    return Text ?? string.Empty;
                var sb = new StringBuilder();
                foreach (XmlNode child in ChildNodes)
                {
                    if (child.Type == XmlNodeType.Text)
                        sb.Append(child.Text);
                }
                return sb.ToString();
            }
        }

        /// <summary>The declarations of the style attribute ("name: value; ..."), or null without one.</summary>
        public Dictionary<string, string> Style
        {
            get
            {
                if (style == null)
                {
                    foreach (var attribute in Attributes)
                    {
                        if (attribute.Key.LocalName == "style")
                        {
                            style = XmlDocument.ParseDeclarations(attribute.Value);
                            break;
                        }
                    }
                }
                return style;
            }
        }

        /// <summary>The first descendant reached by following the local names in the path.</summary>
        public XmlNode SelectSingleNode(string[] path)
        {
            List<XmlNode> nodes = SelectNodes(path);
            return nodes.Count > 0 ? nodes[0] : null;
        }

        /// <summary>All descendants reached by following the local names in the path.</summary>
        public List<XmlNode> SelectNodes(string[] path)
        {
            var current = new List<XmlNode> { this };
            foreach (string step in path)
            {
                var next = new List<XmlNode>();
                foreach (XmlNode node in current)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.Type == XmlNodeType.Element && child.Name.LocalName == step)
                            next.Add(child);
                    }
                }
                current = next;
            }
            return current;
        }

        public override string ToString() => Type == XmlNodeType.Text ? Text : "<" + Name.Value + ">";
    }
}
