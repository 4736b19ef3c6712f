// PriraTor.Xml: the project's own XML helper library, not among the shipped parts. SimpleXmlDocument is
// written from its callers (the KFI index file readers and builders, and SimpleXmlNode).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Xml;

/// <summary>
/// A simple wrapper around <see cref="System.Xml.XmlDocument"/> that hands out
/// <see cref="SimpleXmlNode"/>s. External DTDs and entities are never fetched.
/// </summary>
public class SimpleXmlDocument
{
    private readonly ILogger _logger;
    private XmlDocument _document;
    private string _defaultNamespace = string.Empty;

    public SimpleXmlDocument(ILogger logger)
    {
        _logger = logger;
        _document = NewXmlDocument(false);
        XmlNamespaceManager = new XmlNamespaceManager(_document.NameTable);
    }

    /// <summary>
    /// When true (the default), a loaded document's default namespace (xmlns="...") is dropped so
    /// that XPath without prefixes finds its elements.
    /// </summary>
    public bool RemoveDefaultNamespace { get; set; } = true;

    public XmlNamespaceManager XmlNamespaceManager { get; private set; }

    /// <summary>
    /// The document element, or null while the document has none.
    /// </summary>
    public SimpleXmlNode DocumentNode => _document.DocumentElement == null ? null : new SimpleXmlNode(this, _document.DocumentElement, _logger);

    public XmlDeclaration XmlDeclaration => _document.ChildNodes.OfType<XmlDeclaration>().FirstOrDefault();

    private static XmlDocument NewXmlDocument(bool preserve_whitespace) => new XmlDocument { XmlResolver = null, PreserveWhitespace = preserve_whitespace };

    private void Reset(XmlDocument document)
    {
        _document = document;
        _defaultNamespace = document.DocumentElement?.NamespaceURI ?? string.Empty;
        XmlNamespaceManager = new XmlNamespaceManager(_document.NameTable);
    }

    /// <summary>
    /// Starts a new document with a UTF-8 declaration and an empty document element.
    /// </summary>
    public SimpleXmlNode CreateDefaultDocumentNode(string document_node_name)
    {
        CreateEmptyDocument(string.Empty, false);
        return AddDocumentNode(document_node_name, string.Empty);
    }

    /// <summary>
    /// Starts a new document with the given declaration and its document element in 'namespace_uri' (the HTML reader's
    /// conversion of a page with an xmlns attribute).
    /// </summary>
    public SimpleXmlNode CreateDocumentWithRootNode(string root_node_name, string version, string encoding, string standalone, string namespace_uri,
        bool preserve_whitespace)
    {
        CreateEmptyDocument($"version=\"{version ?? "1.0"}\"" + (encoding == null ? "" : $" encoding=\"{encoding}\"") +
            (standalone == null ? "" : $" standalone=\"{standalone}\""), preserve_whitespace);
        return AddDocumentNode(root_node_name, namespace_uri);
    }

    /// <summary>
    /// Starts a new document holding only the declaration; 'xml_declaration' is its inner text,
    /// e.g. version="1.0" encoding="utf-8". Empty gives version 1.0, UTF-8.
    /// </summary>
    public void CreateEmptyDocument(string xml_declaration, bool preserve_whitespace)
    {
        var document = NewXmlDocument(preserve_whitespace);
        string Attribute(string name) => Regex.Match(xml_declaration ?? string.Empty, name + @"\s*=\s*[""']([^""']*)[""']").Groups[1].Value;
        var version = Attribute("version");
        var encoding = string.IsNullOrEmpty(xml_declaration) ? "utf-8" : Attribute("encoding");
        var standalone = Attribute("standalone");
        document.AppendChild(document.CreateXmlDeclaration(string.IsNullOrEmpty(version) ? "1.0" : version,
            string.IsNullOrEmpty(encoding) ? null : encoding, string.IsNullOrEmpty(standalone) ? null : standalone));
        Reset(document);
    }

    /// <summary>
    /// Adds the document element, in 'namespace_uri' when one is given.
    /// </summary>
    public SimpleXmlNode AddDocumentNode(string node_name, string namespace_uri)
    {
        var element = _document.CreateElement(SimpleXmlNode.CleanNodeName(node_name), namespace_uri ?? string.Empty);
        _document.AppendChild(element);
        _defaultNamespace = element.NamespaceURI;
        return new SimpleXmlNode(this, element, _logger);
    }

    /// <summary>
    /// Adds a comment at document level, after the nodes already there.
    /// </summary>
    public SimpleXmlNode AppendCommentNode(string comment)
    {
        var node = CreateCommentNode(comment);
        _document.AppendChild(node.BaseNode);
        return node;
    }

    /// <summary>
    /// Adds a document type from its markup, e.g. &lt;!DOCTYPE note SYSTEM "note.dtd"&gt;. False
    /// when the fragment is not a document type.
    /// </summary>
    public bool AppendDtdFragmentNode(string dtd_fragment)
    {
        var match = Regex.Match(dtd_fragment ?? string.Empty,
            @"^\s*<!DOCTYPE\s+([^\s\[>]+)(?:\s+PUBLIC\s+[""']([^""']*)[""']\s+[""']([^""']*)[""']|\s+SYSTEM\s+[""']([^""']*)[""'])?\s*(?:\[(.*)\])?\s*>\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (!match.Success)
        {
            _logger.LogWarning($"Invalid DOCTYPE fragment '{dtd_fragment}'");
            return false;
        }

        string Group(int index) => match.Groups[index].Success ? match.Groups[index].Value : null;
        var system_id = Group(3) ?? Group(4);
        _document.AppendChild(_document.CreateDocumentType(match.Groups[1].Value, Group(2), system_id, Group(5)));
        return true;
    }

    /// <summary>
    /// Loads the document from the XML text 'xml_text' (the IMAP connector's serialised index). False, with the
    /// reason in 'error_message', when the text is not XML.
    /// </summary>
    public bool LoadDocumentNodeFromText(string xml_text, bool preserve_whitespace, out string error_message)
    {
        error_message = string.Empty;
        try
        {
            var document = NewXmlDocument(preserve_whitespace);
            using (var reader = XmlReader.Create(new StringReader(xml_text ?? string.Empty), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                document.Load(reader);
            }
            Reset(document);
            return true;
        }
        catch (XmlException ex)
        {
            error_message = $"Unable to load the XML text - {ex.Message}";
            return false;
        }
    }

    /// <summary>The document as text, with its declaration; 'indent' lays it out one node a line.</summary>
    public string Text(bool indent)
    {
        var settings = new XmlWriterSettings { Indent = indent, Encoding = new UTF8Encoding(false) };
        using var stream = new MemoryStream();
        using (var writer = XmlWriter.Create(stream, settings))
        {
            _document.Save(writer);
        }
        return new UTF8Encoding(false).GetString(stream.ToArray());
    }

    /// <summary>
    /// Loads the file at 'path'; 'xml_namespace' gets the document element's namespace as it was in
    /// the file. False (with the error logged) when the file can't be read as XML.
    /// </summary>
    public bool LoadDocumentNode(string path, bool preserve_whitespace, out string xml_namespace)
    {
        xml_namespace = string.Empty;
        try
        {
            var document = NewXmlDocument(preserve_whitespace);
            using (var reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                document.Load(reader);
            }

            xml_namespace = document.DocumentElement?.NamespaceURI ?? string.Empty;
            if (RemoveDefaultNamespace && !string.IsNullOrEmpty(xml_namespace) && string.IsNullOrEmpty(document.DocumentElement.Prefix))
            {
                var without_namespace = NewXmlDocument(preserve_whitespace);
                without_namespace.LoadXml(Regex.Replace(document.OuterXml, @"\sxmlns\s*=\s*(""[^""]*""|'[^']*')", string.Empty));
                document = without_namespace;
            }

            Reset(document);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Unable to load XML document '{path}': {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Writes the document to 'path', replacing any file there.
    /// </summary>
    public void Save(string path, bool indent)
    {
        var settings = new XmlWriterSettings { Indent = indent, Encoding = new UTF8Encoding(false) };
        using var writer = XmlWriter.Create(path, settings);
        _document.Save(writer);
    }

    /// <summary>
    /// Writes the document to 'writer' (the ODBC connector's index stream), which stays open.
    /// </summary>
    public void Save(TextWriter writer, bool indent)
    {
        var settings = new XmlWriterSettings { Indent = indent, CloseOutput = false };
        using var xml_writer = XmlWriter.Create(writer, settings);
        _document.Save(xml_writer);
    }

    public SimpleXmlNode SelectSingleNode(string xpath_query)
    {
        var node = _document.SelectSingleNode(xpath_query, XmlNamespaceManager);
        return node == null ? null : new SimpleXmlNode(this, node, _logger);
    }

    public IEnumerable<SimpleXmlNode> SelectNodes(string xpath_query)
    {
        var nodes = _document.SelectNodes(xpath_query, XmlNamespaceManager);
        return nodes == null ? Enumerable.Empty<SimpleXmlNode>() : nodes.Cast<XmlNode>().Select(n => new SimpleXmlNode(this, n, _logger)).ToList();
    }

    /// <summary>
    /// Text of the first node the XPath finds, or null when it finds none.
    /// </summary>
    public string GetFirstValueByXPath(string xpath_query)
    {
        var node = _document.SelectSingleNode(xpath_query, XmlNamespaceManager);
        return node == null ? null : SimpleXmlNode.GetNodeText(node);
    }

    internal SimpleXmlNode CreateNode(string node_name) => CreateNode(node_name, _defaultNamespace);

    internal SimpleXmlNode CreateNode(string node_name, string node_uri)
        => new SimpleXmlNode(this, _document.CreateElement(node_name, node_uri ?? string.Empty), _logger);

    internal SimpleXmlNode CreateCommentNode(string comment) => new SimpleXmlNode(this, _document.CreateComment(comment), _logger);

    /// <summary>
    /// A deep copy of 'source_node' that belongs to this document (it may come from another one).
    /// </summary>
    internal SimpleXmlNode CloneNode(SimpleXmlNode source_node)
        => source_node == null ? null : new SimpleXmlNode(this, _document.ImportNode(source_node.BaseNode, true), _logger);

    internal void AppendTextToNode(SimpleXmlNode node, string text)
    {
        node.BaseNode.AppendChild(_document.CreateTextNode(SanitizeXmlString(text ?? string.Empty)));
    }

    internal bool AppendAttributeToNode(SimpleXmlNode node, string attribute_name, string attribute_value)
        => AppendAttributeToNode(node, attribute_name, attribute_value, string.Empty);

    internal bool AppendAttributeToNode(SimpleXmlNode node, string attribute_name, string attribute_value, string namespace_uri)
    {
        if (node.BaseNode is not XmlElement element) return false;
        var attribute = _document.CreateAttribute(attribute_name, namespace_uri ?? string.Empty);
        attribute.Value = SanitizeXmlString(attribute_value ?? string.Empty);
        element.Attributes.SetNamedItem(attribute);
        return true;
    }

    /// <summary>
    /// The first text or CDATA child of 'xml_node', or null when it has none.
    /// </summary>
    public static XmlNode GetFirstChildTextNode(XmlNode xml_node)
        => xml_node?.ChildNodes.Cast<XmlNode>().FirstOrDefault(n => n.NodeType is XmlNodeType.Text or XmlNodeType.CDATA);

    /// <summary>
    /// Drops the characters that XML 1.0 does not allow (control characters, lone surrogates).
    /// </summary>
    public static string SanitizeXmlString(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var result = new StringBuilder(text.Length);
        for (var i = 0; i < text.Length; i++)
        {
            if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
            {
                result.Append(text, i, 2);
                i++;
            }
            else if (XmlConvert.IsXmlChar(text[i]))
            {
                result.Append(text[i]);
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Escapes &amp;, &lt;, &gt;, " and ' as XML entities.
    /// </summary>
    public static string XmlEncode(string text)
        => text?.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");

    /// <summary>
    /// Turns entity and character references back into characters.
    /// </summary>
    public static string XmlDecode(string text) => text == null ? null : WebUtility.HtmlDecode(text);
}

/// <summary>
/// Save in the form the POP3 connector (245) calls it: 'overwrite' false leaves a file already at 'path' in place and fails.
/// </summary>
public static class SimpleXmlDocumentExtensions
{
    public static void Save(this SimpleXmlDocument document, string path, bool overwrite)
    {
        if (!overwrite && File.Exists(path))
        {
            throw new IOException($"The file '{path}' already exists");
        }
        document.Save(path, false);
    }
}
