/*
 * Wraps a System.Xml node together with the SimpleXmlDocument that owns it; new children, text,
 * attributes, comments and copies are created by that document and then attached here. Navigation
 * members build a fresh wrapper around each XmlNode they reach, sharing this node's document and
 * logger. Comparing wrappers by reference therefore does not tell whether they wrap the same node;
 * BaseNode does. Many query and edit members catch exceptions, log them and return null, false, 0
 * or an empty value. Element names go through CleanNodeName unless a Raw method is used.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PriraTor.Connectors.Shared.Core.Xml
{
    internal class SimpleXmlNode
    {
        private readonly ILogger _logger;
        private readonly SimpleXmlDocument _parentDocument;

        /// <summary>
        /// All three arguments are required, and each null throws ArgumentNullException.
        /// </summary>
        public SimpleXmlNode(SimpleXmlDocument parent_document, XmlNode xml_node, ILogger logger)
        {
            _parentDocument = parent_document ?? throw new ArgumentNullException(nameof(parent_document));
            BaseNode = xml_node ?? throw new ArgumentNullException(nameof(xml_node));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void AppendText(string text)
        {
            _parentDocument.AppendTextToNode(this, text);
        }

        public SimpleXmlNode AppendChildNodeWithText(string node_name, string node_text)
        {
            // The name is cleaned again in AppendChildNode; EncodeLocalNameIfRequired leaves an
            // already encoded name as it is, so it is not encoded twice.
            node_name = CleanNodeName(node_name);
            var element = AppendChildNode(node_name);

            _parentDocument.AppendTextToNode(element, node_text);

            return element;
        }

        public SimpleXmlNode AppendChildNodeWithText(string node_name, string node_text, string namespace_uri)
        {
            node_name = CleanNodeName(node_name);
            var element = AppendChildNode(node_name, namespace_uri);

            _parentDocument.AppendTextToNode(element, node_text);

            return element;
        }

        /// <summary>
        /// Warning: Sets the InnerXml without cleaning the content, ensure it is valid.
        /// </summary>
        public string InnerXml
        {
            get { return BaseNode.InnerXml; }
            set { BaseNode.InnerXml = value; }
        }

        public SimpleXmlNode AppendChildNode(string node_name)
        {
            return AppendRawChildNode(CleanNodeName(node_name));
        }

        public SimpleXmlNode AppendChildNode(string node_name, string node_uri)
        {
            return AppendRawChildNode(CleanNodeName(node_name), node_uri);
        }

        /// <summary>
        /// The name goes to the document as given, without CleanNodeName, so spaces or characters
        /// that need encoding are not handled here.
        /// </summary>
        public SimpleXmlNode AppendRawChildNode(string node_name)
        {
            var child_node = _parentDocument.CreateNode(node_name);
            BaseNode.AppendChild(child_node.BaseNode);

            return child_node;
        }

        public SimpleXmlNode AppendRawChildNode(string node_name, string node_uri)
        {
            var child_node = _parentDocument.CreateNode(node_name, node_uri);
            BaseNode.AppendChild(child_node.BaseNode);

            return child_node;
        }

        public bool AppendAttribute(string attribute_name, string attribute_value)
        {
            try
            {
                // The document's own result is returned; an exception from it is logged and
                // reported as false.
                return _parentDocument.AppendAttributeToNode(this, attribute_name, attribute_value);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        public bool AppendAttribute(string attribute_name, string attribute_value, string namespace_uri)
        {
            try
            {
                return _parentDocument.AppendAttributeToNode(this, attribute_name, attribute_value, namespace_uri);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }

            return false;
        }

        public SimpleXmlNode AppendNodeCopy(ref SimpleXmlNode source_node)
        {
            // The ref is only forwarded; the caller's variable is never reassigned.
            return AppendNodeCopy(source_node);
        }

        public SimpleXmlNode AppendNodeCopy(SimpleXmlNode source_node)
        {
            try
            {
                // A null clone from the document leaves this node unchanged and is returned as
                // null.
                var new_node = _parentDocument.CloneNode(source_node);
                if (new_node != null)
                    BaseNode.AppendChild(new_node.BaseNode);
                return new_node;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                return null;
            }
        }

        public SimpleXmlNode AppendCommentNode(string comment)
        {
            // Unlike many members, this one lets exceptions reach the caller.
            var new_node = _parentDocument.CreateCommentNode(comment);
            BaseNode.AppendChild(new_node.BaseNode);
            return new_node;
        }

        public bool CopyAttributesFrom(ref SimpleXmlNode source_node)
        {
            return CopyAttributesFrom(source_node);
        }

        public bool CopyAttributesFrom(SimpleXmlNode source_node)
        {
            try
            {
                // Only each attribute's local name and value are passed on, not its namespace URI.
                // A source with no attribute collection, such as a text node, throws inside the
                // loop and ends as false. A failure partway leaves the attributes already copied
                // in place.
                foreach (XmlAttribute attribute in source_node.BaseNode.Attributes)
                    _parentDocument.AppendAttributeToNode(this, attribute.LocalName, attribute.Value);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns True if the Node has an Attribute with the given name
        /// </summary>
        public bool ContainsAttribute(string attribute_name)
        {
            // Non-element nodes have no attribute collection, so they report false. Matching uses
            // the qualified name, ignoring case under the current culture.
            if (BaseNode.Attributes == null)
                return false;

            foreach (XmlAttribute attribute in BaseNode.Attributes)
            {
                if (attribute_name.Equals(attribute.Name, StringComparison.CurrentCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the Attribute with the given name from the Node if it exists
        /// </summary>
        public bool DeleteAttribute(string attribute_name)
        {
            if (BaseNode.Attributes == null)
                return false;

            for (int i = 0; i < BaseNode.Attributes.Count; i++)
            {
                if (attribute_name.Equals(BaseNode.Attributes[i].Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Only the first matching attribute is removed.
                    BaseNode.Attributes.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool HasChildNodes => BaseNode.HasChildNodes;

        public SimpleXmlNode SelectSingleNode(string xpath_query)
        {
            try
            {
                var xml_node = BaseNode.SelectSingleNode(xpath_query);
                // An invalid XPath expression is logged and gives null, the same as no match.
                return xml_node == null ? null : new SimpleXmlNode(_parentDocument, xml_node, _logger);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }   

            return null;
        }

        public IEnumerable<SimpleXmlNode> SelectNodes(string xpath_query)
        {
            // The query uses the document's namespace manager when one is set. Because this is an
            // iterator, the query runs on first enumeration rather than at the call, and an XPath
            // error surfaces there uncaught.
            XmlNodeList nodes =
                _parentDocument.XmlNamespaceManager != null ?
                    BaseNode.SelectNodes(xpath_query, _parentDocument.XmlNamespaceManager) :
                    BaseNode.SelectNodes(xpath_query);

            if (nodes == null)
                yield break;

            foreach (XmlNode xml_node in nodes)
                yield return new SimpleXmlNode(_parentDocument, xml_node, _logger);
        }

        public List<SimpleXmlNode> ChildElements
        {
            get
            {
                var child_nodes = new List<SimpleXmlNode>(BaseNode.ChildNodes.Count);

                for (int i = 0; i < BaseNode.ChildNodes.Count; i++)
                {
                    // Only element nodes are kept; text, comment and other node kinds are skipped,
                    // so the count can be lower than BaseNode.ChildNodes.Count.
                    if (BaseNode.ChildNodes[i]?.NodeType == XmlNodeType.Element)
                        child_nodes.Add(new SimpleXmlNode(_parentDocument, BaseNode.ChildNodes[i], _logger));
                }

                return child_nodes;
            }
        }

        /// <summary>
        /// Warning: Returns null if there are no elements
        /// </summary>
        public SimpleXmlNode FirstChild
        {
            get
            {
                try
                {
                    // This and the other navigation properties wrap whatever node type is there,
                    // including text and comment nodes, not only elements. Null means there is no
                    // such node or an exception occurred.
                    return ToSimpleXmlNodeOrNull(BaseNode.FirstChild);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Warning: Returns null if there are no elements
        /// </summary>
        public SimpleXmlNode LastChild
        {
            get
            {
                try
                {
                    return ToSimpleXmlNodeOrNull(BaseNode.LastChild);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Warning: Returns null if there are no additional elements
        /// </summary>
        public SimpleXmlNode NextSibling
        {
            get
            {
                try
                {
                    return ToSimpleXmlNodeOrNull(BaseNode.NextSibling);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Warning: Returns null if there are no previous elements
        /// </summary>
        public SimpleXmlNode PreviousSibling
        {
            get
            {
                try
                {
                    return ToSimpleXmlNodeOrNull(BaseNode.PreviousSibling);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Warning: Returns null if there is no parent element
        /// </summary>
        public SimpleXmlNode ParentNode
        {
            get
            {
                try
                {
                    return ToSimpleXmlNodeOrNull(BaseNode.ParentNode);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private SimpleXmlNode ToSimpleXmlNodeOrNull(XmlNode xml_node)
        {
            if (xml_node == null) return null;
            return new SimpleXmlNode(_parentDocument, xml_node, _logger);
        }

        public string GetAttributeValue(string attribute_name)
        {
            try
            {
                // A missing attribute, a non-element node and an attribute with an empty value all
                // give an empty string. GetNamedItem matches the name exactly, unlike the
                // case-insensitive ContainsAttribute.
                return BaseNode.Attributes?.GetNamedItem(attribute_name)?.Value ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public string Value
        {
            get
            {
                return GetNodeText(BaseNode);
            }

            set
            {
                // An existing first text child is overwritten in place; without one, the text is
                // appended through the document.
                XmlNode text_node = SimpleXmlDocument.GetFirstChildTextNode(BaseNode);
                if (text_node != null)
                {
                    text_node.Value = value;
                }
                else
                {
                    _parentDocument.AppendTextToNode(this, value);
                }
            }
        }

        public static string GetNodeText(XmlNode xml_node)
        {
            try
            {
                // When there is no text child, the node's own Value is used; an element's Value is
                // null, so an element without text gives an empty string.
                XmlNode text_node = SimpleXmlDocument.GetFirstChildTextNode(xml_node) ?? xml_node;
                return text_node.Value ?? string.Empty;
            }
            catch (Exception)
            {
                // ignored
            }
            return string.Empty;
        }

        public XmlNode BaseNode { get; }

        public static string CleanNodeName(string node_name, string replace_spaces_with = "_")
        {
            // Exactly two non-empty parts around one colon are treated as prefix and local name
            // and encoded separately, keeping the colon; otherwise the whole name is encoded,
            // colons included. Spaces are replaced first, so xs:my elem becomes xs:my_elem.
            var parts = node_name.Split(':').ToArray();
            bool uri_reference = parts.Length == 2 && !parts.Any(v => string.IsNullOrEmpty(v));

            return uri_reference
                ? string.Join(":", parts.Select(v => EncodeLocalNameIfRequired(v.Replace(" ", replace_spaces_with))))
                : EncodeLocalNameIfRequired(node_name.Replace(" ", replace_spaces_with));
        }

        private static string EncodeLocalNameIfRequired(string name)
        {
            var decoded_name = XmlConvert.DecodeName(name);
            // Keeps a name that is already a valid encoding of another name. For 1abc,
            // EncodeLocalName gives _x0031_abc. Cleaning that again finds that it decodes to 1abc
            // and re-encodes to itself, so it is returned as is instead of becoming
            // _x005F_x0031_abc.
            return decoded_name != name && name == XmlConvert.EncodeLocalName(decoded_name)
                ? name
                : XmlConvert.EncodeLocalName(name);
        }
        /// <summary>
        /// LocalName excludes any prefix, so name comparisons against NodeName, as in RemoveChild
        /// by name, need the unprefixed name.
        /// </summary>
        public string NodeName => BaseNode.LocalName;

        public int GetNodeCount(string xpath_query)
        {
            try
            {
                // This runs without the namespace manager; an XPath error is logged and counts as
                // 0.
                var nodes = BaseNode.SelectNodes(xpath_query);
                return nodes?.Count ?? 0;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }   

            return 0;
        }

        public string[] GetNodesValues(string xpath_query)
        {
            try
            {
                XmlNodeList nodes = BaseNode.SelectNodes(xpath_query);
                if (nodes == null)
                    return Array.Empty<string>();

                // Values come back in document order, one per matched node, each read through
                // GetNodeText.
                var return_values = new string[nodes.Count];
                int index = 0;
                foreach(XmlNode xml_node in nodes)
                {
                    return_values[index] = GetNodeText(xml_node);
                    index++;
                }
                return return_values;
            }
                catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
            }   

            return Array.Empty<string>();
        }

        public void RemoveChild(SimpleXmlNode child)
        {
            // XmlNode.RemoveChild throws ArgumentException when the node is not a child of this
            // one, and that exception is not caught here.
            BaseNode.RemoveChild(child.BaseNode);
        }

        public void RemoveChild(string child_name, bool recursive = true)
        {
            // Matches children by local name, ignoring case, and by default searches the whole
            // subtree.
            RemoveChild(child => string.Equals(child.NodeName, child_name, StringComparison.CurrentCultureIgnoreCase), recursive);
        }

        /// <summary>
        /// Removes the child(ren) with the specified predicate.
        /// </summary>
        /// <param name="predicate">The predicate. Returns true if the child should be deleted</param>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        public void RemoveChild(Func<SimpleXmlNode, bool> predicate, bool recursive = true)
        {
            // ChildElements is rebuilt on every read, so the count and the indexing here always
            // reflect the live XML. A removed child's element children are reattached in its
            // place and the index is moved past them.
            int index = 0;
            while (index < ChildElements.Count)
            {
                SimpleXmlNode child = ChildElements[index];
                // Descendants are processed before the child itself is tested, so a matching
                // child's element children have already been checked by the time they are moved
                // up. With recursive false, they are moved up without being tested.
                if (recursive && child.ChildElements.Any())
                {
                    child.RemoveChild(predicate, recursive);
                }

                if (predicate(child))
                {
                    // Non-element children such as text are removed together with the matching
                    // node. For <a><b><c/></b><d/></a> with b matching, a's children become c then
                    // d, and the index moves from 0 to 1, landing on d.
                    var grand_children = child.ChildElements;
                    foreach (var grand_child in grand_children)
                        BaseNode.InsertBefore(grand_child.BaseNode, child.BaseNode);
                    RemoveChild(child);
                    index += grand_children.Count;
                    // Advances only past the reattached children, because removing the child
                    // moved the next sibling into the position after them.
                    continue;
                }
                index ++;
            }
        }
    }
}
