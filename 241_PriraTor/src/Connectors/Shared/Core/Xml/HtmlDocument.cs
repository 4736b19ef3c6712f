/*
 * Holds the tag tree that HtmlReader builds and converts it into a SimpleXmlDocument.
 * ToXmlDocument creates the document around Root. ConvertTagToXml then copies attributes and walks
 * the child tags recursively, turning node tags into elements, text tags into text and comment
 * tags into comments. Conditional blocks, and everything nested under them, are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Xml;

internal class HtmlDocument
{
    private readonly ILogger _logger;

    public HtmlDocument(ILogger logger)
    {
        _logger = logger;
    }
    
    public HtmlTag Root { get; set; }

    public SimpleXmlDocument ToXmlDocument()
    {
        if (Root == null)
        {
            throw new InvalidOperationException("Root is not set");
        }
        
        SimpleXmlDocument document = new SimpleXmlDocument(_logger);

        // An xmlns attribute on the root becomes the document namespace and is removed from
        // Root.Attributes, so it is not copied again as a plain attribute. This changes the tag
        // tree, so a second call takes the default branch.
        HtmlAttribute xnamespace = Root.Attributes.FirstOrDefault(a => a.Name == "xmlns");

        SimpleXmlNode xroot;

        if (xnamespace != null)
        {
            xroot = document.CreateDocumentWithRootNode(Root.Value, "1.0", "UTF-8", null, xnamespace.Value, false);
            Root.Attributes.Remove(xnamespace);
        }
        else
        {
            xroot = document.CreateDefaultDocumentNode(Root.Value);
        }
        
        ConvertTagToXml(Root, xroot);

        return document;
    }

    private static void ConvertTagToXml(HtmlTag tag, SimpleXmlNode? node)
    {
        // Conditional blocks are not converted
        if (tag.TagType == HtmlTagTypes.Condition)
        {
            return;
        }
        
        foreach (HtmlAttribute attribute in tag.Attributes)
        {
            node.AppendAttribute(attribute.Name, attribute.Value);
        }

        // Children are emitted in Tags order. A child of type Condition matches none of the
        // branches and is skipped, together with its subtree.
        foreach (HtmlTag child_tag in tag.Tags)
        {
            if (child_tag.TagType == HtmlTagTypes.Text)
            {
                node.AppendText(child_tag.Value);
            }
            else
            {
                if (child_tag.TagType == HtmlTagTypes.Node)
                {
                    SimpleXmlNode child_node = node.AppendRawChildNode(child_tag.Value);
                    ConvertTagToXml(child_tag, child_node);
                }
                else if (child_tag.TagType == HtmlTagTypes.Comment)
                {
                    node.AppendCommentNode(child_tag.Value);
                }
            }
        }
    }
}
