// PriraTor.Xml: the project's own XML helper library, not among the shipped parts. SimpleXmlNode is joined
// from its copy under 137_PriraTorConnectors/src/Shared/Core/Xml as a public library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Xml;

/// <summary>
/// A simple wrapper around <see cref="System.Xml.XmlNode"/>.
/// </summary>
public class SimpleXmlNode
{
    private readonly ILogger _logger;
    private readonly SimpleXmlDocument _parentDocument;

    /// <inheritdoc />
    public SimpleXmlNode(SimpleXmlDocument parent_document, XmlNode xml_node, ILogger logger)
    {
        // All three dependencies are required up front, so no member needs to null-check them
        // later.
        _parentDocument = parent_document ?? throw new ArgumentNullException(nameof(parent_document));
        BaseNode = xml_node ?? throw new ArgumentNullException(nameof(xml_node));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Appends text to this node.
    /// </summary>
    /// <param name="text">The text to append.</param>
    public void AppendText(string text)
    {
        _parentDocument.AppendTextToNode(this, text);
    }

    /// <summary>
    /// Adds a new child node with text.
    /// </summary>
    /// <param name="node_name">The name of the node to add.</param>
    /// <param name="node_text">The values of the node to add.</param>
    public SimpleXmlNode AppendChildNodeWithText(string node_name, string node_text)
    {
        // Cleaning here and again inside AppendChildNode is harmless: EncodeLocalNameIfRequired
        // leaves an already-encoded name unchanged, so a second pass yields the same name.
        node_name = CleanNodeName(node_name);

        SimpleXmlNode new_node = AppendChildNode(node_name);
        _parentDocument.AppendTextToNode(new_node, node_text);
        return new_node;
    }

    /// <summary>
    /// Adds a new child node with text considering a namespace.
    /// </summary>
    /// <param name="node_name">The name of the node to add.</param>
    /// <param name="node_text">The values of the node to add.</param>
    /// <param name="namespace_uri">The namespace.</param>
    public SimpleXmlNode AppendChildNodeWithText(string node_name, string node_text, string namespace_uri)
    {
        node_name = CleanNodeName(node_name);

        SimpleXmlNode new_node = AppendChildNode(node_name, namespace_uri);
        _parentDocument.AppendTextToNode(new_node, node_text);
        return new_node;
    }

    /// <summary>
    /// Gets or sets the inner xml of the node.
    /// </summary>
    public string InnerXml
    {
        get { return BaseNode.InnerXml; }
        set { BaseNode.InnerXml = value; }
    }

    /// <summary>
    /// Appends new child node to this node.
    /// </summary>
    /// <param name="node_name">The name of the child node to create.</param>
    public SimpleXmlNode AppendChildNode(string node_name)
    {
        node_name = CleanNodeName(node_name);

        return AppendRawChildNode(node_name);
    }

    /// <summary>
    /// Appends new child node to this node.
    /// </summary>
    /// <param name="node_name">The name of the child node to create.</param>
    /// <param name="node_uri">The child node URI.</param>
    public SimpleXmlNode AppendChildNode(string node_name, string node_uri)
    {
        node_name = CleanNodeName(node_name);

        return AppendRawChildNode(node_name, node_uri);
    }

    /// <summary>
    /// Appends new child node to this node.
    /// </summary>
    /// <param name="node_name">The name of the child node to create.</param>
    /// <remarks>
    /// Doesn't clean the node name so you can use this for creating child nodes for the xml defs
    /// e.g. customData:Item (to create something that looks like a namespace).
    /// </remarks>
    public SimpleXmlNode AppendRawChildNode(string node_name)
    {
        SimpleXmlNode new_node = _parentDocument.CreateNode(node_name);
        BaseNode.AppendChild(new_node.BaseNode);
        return new_node;
    }

    /// <summary>
    /// Appends new child node to this node.
    /// </summary>
    /// <param name="node_name">The name of the child node to create.</param>
    /// <param name="node_uri">The node URI.</param>
    /// <remarks>
    /// Doesn't clean the node name so you can use this for creating child nodes for the xml defs
    /// e.g. customData:Item (to create something that looks like a namespace).
    /// </remarks>
    public SimpleXmlNode AppendRawChildNode(string node_name, string node_uri)
    {
        SimpleXmlNode new_node = _parentDocument.CreateNode(node_name, node_uri);
        BaseNode.AppendChild(new_node.BaseNode);
        return new_node;
    }

    /// <summary>
    /// Appends the new attribute to this node.
    /// </summary>
    /// <param name="attribute_name">The name of the attribute to add.</param>
    /// <param name="attribute_value">The value of the attribute to add.</param>
    /// <returns>True for sucess else false.</returns>
    public bool AppendAttribute(string attribute_name, string attribute_value)
    {
        try
        {
            // Any exception from the document is logged and turned into false, so callers must
            // check the return value rather than catch.
            return _parentDocument.AppendAttributeToNode(this, attribute_name, attribute_value);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }

        return false;
    }

    /// <summary>
    /// Appends the new attribute to this node.
    /// </summary>
    /// <param name="attribute_name">The name of the attribute to add.</param>
    /// <param name="attribute_value">The value of the attribute to add.</param>
    /// <param name="namespace_uri">The namespace.</param>
    /// <returns>True for sucess else false.</returns>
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
    
    /// <summary>
    /// Clones the source node and appends the clone to this node.
    /// </summary>
    /// <param name="source_node">The node to clone and append.</param>
    /// <returns>The clone, else null on error.</returns>
    public SimpleXmlNode AppendNodeCopy(ref SimpleXmlNode source_node)
    {
        // Only forwards the value. The ref argument is never reassigned.
        return AppendNodeCopy(source_node);
    }

    /// <summary>
    /// Clones the source node and appends the clone to this node.
    /// </summary>
    /// <param name="source_node">The node to clone and append.</param>
    /// <returns>The clone, else null on error.</returns>
    public SimpleXmlNode AppendNodeCopy(SimpleXmlNode source_node)
    {
        try
        {
            // A null clone is returned as is and nothing is appended. Errors are logged and also
            // give null.
            SimpleXmlNode clone_node = _parentDocument.CloneNode(source_node);
            if (clone_node != null) BaseNode.AppendChild(clone_node.BaseNode);
            return clone_node;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Appends the comment node to this node.
    /// </summary>
    /// <param name="comment">The comment to append.</param>
    public SimpleXmlNode AppendCommentNode(string comment)
    {
        SimpleXmlNode new_node = _parentDocument.CreateCommentNode(comment);
        BaseNode.AppendChild(new_node.BaseNode);
        return new_node;
    }

    /// <summary>
    /// Copies the attributes from the source node to attributes on this node.
    /// </summary>
    /// <param name="source_node">The source node that has the attribute(s) to copy.</param>
    public bool CopyAttributesFrom(ref SimpleXmlNode source_node)
    {
        return CopyAttributesFrom(source_node);
    }

    /// <summary>
    /// Copies the attributes from the source node to attributes on this node.
    /// </summary>
    /// <param name="source_node">The source node that has the attribute(s) to copy.</param>
    public bool CopyAttributesFrom(SimpleXmlNode source_node)
    {
        try
        {
            // Attributes is null for non-element nodes. The resulting exception is logged and the
            // method returns false, possibly after some attributes were already copied.
            foreach (XmlAttribute attribute in source_node.BaseNode.Attributes)
            {
                // Only transfer the local name
                _parentDocument.AppendAttributeToNode(this, attribute.LocalName, attribute.Value);
            }

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }

        return false;
    }

    /// <summary>
    /// Returns whether this node contains the specified attribute name.
    /// </summary>
    /// <param name="attribute_name">The name of the attribute to find.</param>
    public bool ContainsAttribute(string attribute_name)
    {
        if (BaseNode.Attributes == null) return false;

        foreach (XmlAttribute attribute in BaseNode.Attributes)
        {
            // This matches the qualified Name, prefix included, ignoring case under the current
            // culture. A null attribute_name throws.
            if (attribute_name.Equals(attribute.Name, StringComparison.CurrentCultureIgnoreCase)) return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the attribute from this node.
    /// </summary>
    /// <param name="attribute_name">The name of the attribute to delete.</param>
    public bool DeleteAttribute(string attribute_name)
    {
        if (BaseNode.Attributes == null) return false;

        for (int i = 0; i < BaseNode.Attributes.Count; i++)
        {
            // Only the first case-insensitive match is removed, and the loop stops there.
            if (attribute_name.Equals(BaseNode.Attributes[i].Name, StringComparison.CurrentCultureIgnoreCase))
            {
                BaseNode.Attributes.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns whether this node has child nodes.
    /// </summary>
    public bool HasChildNodes => BaseNode.HasChildNodes;

    /// <summary>
    /// Selects a single node matching the passed XPath query.
    /// </summary>
    /// <param name="xpath_query">The XPath query to run.</param>
    /// <returns>If found a node that matches the XPath string. NULL if not found or on ERROR.</returns>
    public SimpleXmlNode SelectSingleNode(string xpath_query)
    {
        try
        {
            XmlNode result_node = BaseNode.SelectSingleNode(xpath_query);
            return result_node == null ? null : new SimpleXmlNode(_parentDocument, result_node, _logger);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }

        return null;
    }

    /// <summary>
    /// Selects all nodes matching the passed XPath query.
    /// </summary>
    /// <param name="xpath_query">The XPath query to run.</param>
    /// <remarks>Even if this selector can match many, or zero nodes, always checks a list is returned.</remarks>
    public IEnumerable<SimpleXmlNode> SelectNodes(string xpath_query)
    {
        // This is an iterator, so the query runs only when the result is enumerated. An invalid
        // XPath throws at that point and is not caught here.
        XmlNodeList result_nodes = _parentDocument.XmlNamespaceManager != null
            ? BaseNode.SelectNodes(xpath_query, _parentDocument.XmlNamespaceManager)
            : BaseNode.SelectNodes(xpath_query);

        if (result_nodes == null)
        {
            yield break;
        }

        foreach (XmlNode node in result_nodes)
        {
            yield return new SimpleXmlNode(_parentDocument, node, _logger);
        }
    }

    /// <summary>
    /// Gets the child nodes of this element, without child nodes of different types
    /// e.g. comments and document types.
    /// </summary>
    public List<SimpleXmlNode> ChildElements
    {
        get
        {
            // A new list of fresh wrappers is built on every access, so each read walks all child
            // nodes again.
            List<SimpleXmlNode> element_children = new List<SimpleXmlNode>(BaseNode.ChildNodes.Count);

            for (int i = 0; i < BaseNode.ChildNodes.Count; i++)
            {
                // Only element nodes are kept. Text, comments, CDATA and processing instructions
                // are skipped.
                if (BaseNode.ChildNodes[i]?.NodeType == XmlNodeType.Element)
                {
                    element_children.Add(new SimpleXmlNode(_parentDocument, BaseNode.ChildNodes[i], _logger));
                }
            }

            return element_children;
        }
    }
    
    /// <summary>
    /// Gets the first child node of this node.
    /// </summary>
    public SimpleXmlNode FirstChild
    {
        get
        {
            try
            {
                // Any failure reads as "no child", the same as a null FirstChild.
                return ToSimpleXmlNodeOrNull(BaseNode.FirstChild);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Gets the last child node of this node.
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
    /// Gets the sibling of this node.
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
    /// Gets the previous sibling node of this node.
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
    /// Gets the parent of this node.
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

    /// <summary>
    /// Convert a native XmlNode to a SimpleXmlNode.
    /// </summary>
    /// <param name="xml_node">The XmlNode to convert.</param>
    private SimpleXmlNode ToSimpleXmlNodeOrNull(XmlNode xml_node)
    {
        return xml_node == null ? null : new SimpleXmlNode(_parentDocument, xml_node, _logger);
    }
    
    /// <summary>
    /// Gets the value of an attribute.
    /// </summary>
    /// <param name="attribute_name">The name of the attribute to get the value of.</param>
    /// <returns>String containing the value, else empty string if error or not found.</returns>
    public string GetAttributeValue(string attribute_name)
    {
        try
        {
            // GetNamedItem matches the qualified name exactly and case-sensitively, unlike
            // ContainsAttribute. Missing attributes, non-elements and errors all give an empty
            // string.
            return BaseNode.Attributes?.GetNamedItem(attribute_name)?.Value ?? string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The text value of this node, created if not found.
    /// </summary>
    public string Value
    {
        get => GetNodeText(BaseNode);
        set
        {
            // Only the first text child is overwritten. Any further text children keep their old
            // text.
            XmlNode text_node = SimpleXmlDocument.GetFirstChildTextNode(BaseNode);
            if (text_node != null)
            {
                text_node.Value = value;
                return;
            }

            // With no text child present, a new text node is appended instead.
            _parentDocument.AppendTextToNode(this, value);
        }
    }

    /// <summary>
    /// Gets the text value of 'xml_node' by returning the value of the text child node.
    /// Else returns the value of 'xml_node'.
    /// </summary>
    /// <param name="xml_node">The xml to get the text from.</param>
    /// <returns>The value of the text component, else the value of the node, else empty string.</returns>
    public static string GetNodeText(XmlNode xml_node)
    {
        try
        {
            XmlNode text_node = SimpleXmlDocument.GetFirstChildTextNode(xml_node);
            // Without a text child, the node's own Value is used. For an element that is null,
            // which becomes an empty string.
            return (text_node ?? xml_node).Value ?? string.Empty;
        }
        catch (Exception)
        {
        }

        return string.Empty;
    }

    public XmlNode BaseNode { get; }

    /// <summary>
    /// Spaces are replaced and each part is XML-encoded. Exactly one colon with both sides
    /// non-empty keeps a prefix, e.g. "my ns:item 1" gives "my_ns:item_1". Otherwise the whole
    /// string is encoded, so "a:b:c" has its colons escaped. A null node_name throws.
    /// </summary>
    public static string CleanNodeName(string node_name, string replace_spaces_with = "_")
    {
        // Split off any namespace
        string[] node_names = node_name.Split(':').ToArray();

        if (node_names.Length != 2 || node_names.Any(v => string.IsNullOrEmpty(v)))
        {
            return EncodeLocalNameIfRequired(node_name.Replace(" ", replace_spaces_with));
        }

        return string.Join(":", node_names.Select(v => EncodeLocalNameIfRequired(v.Replace(" ", replace_spaces_with))));
    }

    private static string EncodeLocalNameIfRequired(string name)
    {
        // Only re-encode names that are not already encoded. "_x0031_abc" decodes to "1abc", which
        // encodes back to the same string, so it is kept rather than being escaped a second time.
        string decoded_name = XmlConvert.DecodeName(name);

        if (decoded_name != name && name == XmlConvert.EncodeLocalName(decoded_name))
        {
            // Encoded name already, leave it as it is.
            return name;
        }

        return XmlConvert.EncodeLocalName(name);
    }

    /// <summary>
    /// Gets the name of this node.
    /// </summary>
    public string NodeName => BaseNode.LocalName;

    /// <summary>
    /// Gets count of all nodes matching the specified XPath query.
    /// </summary>
    /// <param name="xpath_query">The XPath query to find nodes matching.</param>
    public int GetNodeCount(string xpath_query)
    {
        try
        {
            // An invalid query or other error is logged and counts as 0 matches.
            return BaseNode.SelectNodes(xpath_query)?.Count ?? 0;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }

        return 0;
    }

    /// <summary>
    /// Looks for nodes by the XPath and returns an array of all values.
    /// </summary>
    /// <param name="xpath_query">The XPath to find the nodes by.</param>
    /// <returns>An array of node values for the node name, else an empty array if not found, or error.</returns>
    public string[] GetNodesValues(string xpath_query)
    {
        try
        {
            XmlNodeList nodes = BaseNode.SelectNodes(xpath_query);
            if (nodes == null) return Array.Empty<string>();

            // The array is sized from the node list count, and each slot takes the node's text as
            // defined by GetNodeText.
            string[] results = new string[nodes.Count];
            int idx = 0;
            foreach (XmlNode node in nodes)
            {
                results[idx] = GetNodeText(node);
                ++idx;
            }

            return results;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.Message);
        }

        return Array.Empty<string>();
    }

    /// <summary>
    /// Deletes the child node.
    /// </summary>
    /// <param name="child">The child node to delete.</param>
    public void RemoveChild(SimpleXmlNode child)
    {
        // The child must be a direct child of this node, otherwise XmlNode.RemoveChild throws.
        BaseNode.RemoveChild(child.BaseNode);
    }

    /// <summary>
    /// Removes the children from this node that have the specified name.
    /// </summary>
    /// <param name="child_name">The node name to remove.</param>
    /// <param name="recursive">true to recurse into child nodes, else false.</param>
    public void RemoveChild(string child_name, bool recursive = true)
    {
        RemoveChild(
            child => string.Equals(child.NodeName, child_name, StringComparison.CurrentCultureIgnoreCase),
            recursive);
    }

    /// <summary>
    /// Removes the children from this node that match the specified predicate.
    /// </summary>
    /// <param name="predicate">The predicate to match child nodes by.</param>
    /// <param name="recursive">true to recurse into child nodes, else false.</param>
    public void RemoveChild(Func<SimpleXmlNode, bool> predicate, bool recursive = true)
    {
        //If doing recursively, then can't use ForEach lambda because the child element
        //collection will update after each deletion, which will cause an ERROR as the list
        //will no longer be the expected size. Therefore, using an index loop.
        int i = 0;
        // ChildElements is rebuilt on every check, so the count reflects removals and hoisted
        // grandchildren.
        while (i < ChildElements.Count)
        {
            SimpleXmlNode child = ChildElements[i];

            // Descendants are processed first. Matching grandchildren are already gone before a
            // matching child is lifted out.
            if (recursive && child.ChildElements.Any())
            {
                child.RemoveChild(predicate, recursive);
            }

            if (!predicate(child))
            {
                i++;
                continue;
            }

            // Since removing the node from the parent, make sure to add back the grand children
            List<SimpleXmlNode> grand_children = child.ChildElements;
            foreach (SimpleXmlNode grand_child in grand_children)
            {
                // Inserting moves each element grandchild out of the child and places it before
                // the child, in order. The child's non-element content is discarded along with it.
                BaseNode.InsertBefore(grand_child.BaseNode, child.BaseNode);
            }

            RemoveChild(child);
            // Skips the hoisted grandchildren, which were already handled by the recursion. For
            // example, removing index 2 with 3 grandchildren puts them at 2..4, and the next check
            // is index 5.
            i += grand_children.Count;
        }
    }
}
