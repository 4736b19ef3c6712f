/*
 * Answers field lookups on XML document metadata by running an XPath query over a document that is
 * parsed once, in the constructor. The XPath comes from the module's field map when a field whose
 * TRIMField matches the name, ignoring case, has one set. Otherwise the field name becomes a
 * search of the whole document, such as //Title. A node that is not found gives null rather than
 * an exception.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using PriraTor.PluginUtils;
using PriraTor.PluginUtils.Common;
using CalneTix.Pathway.Schema;

namespace CalneTix.Pathway.DocMetaData
{
    internal sealed class XmlDocumentMetaDataFieldQuery : IDocumentMetaDataFieldQuery
    {
        private readonly XmlDocument _xmlDocument;
        private readonly Module _module;
        private readonly PluginLogger _logging;

        public XmlDocumentMetaDataFieldQuery(string xml_document_metadata, Module module, PluginLogger logging)
        {
            // Parsing happens here, so malformed XML throws from the constructor rather than later
            // from QueryValue.
            _xmlDocument = LoadXmlDocumentWithoutDefaultNamespace(xml_document_metadata);
            _module = module;
            _logging = logging;
        }

        private static XmlDocument LoadXmlDocumentWithoutDefaultNamespace(string xml)
        {
            // PW XML has default namespace declaration, which makes XPath confusing
            // so we will lazily remove the namespace
            var no_namespace_xml = Regex.Replace(
                xml, 
                "\\bxmlns=\"[^\"]*\"", 
                string.Empty, 
                RegexOptions.IgnoreCase | RegexOptions.Multiline);

            var xml_document = new XmlDocument();
            // A null resolver stops LoadXml from fetching any external DTD or entity that the text
            // refers to.
            xml_document.XmlResolver = null;
            xml_document.LoadXml(no_namespace_xml);

            return xml_document;
        }
        
        public string QueryValue(string field_name)
        {
            var xpath = GetXPathForField(field_name);
            _logging.LogInfoNormal($"Selecting XML document metadata node using XPath '{xpath}'");
            var xml_node = _xmlDocument.SelectSingleNode(xpath);
            if (xml_node == null)
            {
                _logging.LogInfoNormal($"No matches found using XPath '{xpath}'");
                return null;
            }
            
            // InnerText joins the text of every descendant, so an element with child elements
            // returns their combined text.
            return xml_node.InnerText;
        }

        private string GetXPathForField(string field_name)
        {
            _logging.LogInfoDetail($"Finding XPath mapping for field '{field_name}'");
            if (_module != null && _module.Fields != null)
            {
                // If several fields share a TRIMField, the first one wins, and a null _module or
                // Fields list goes straight to the fallback below.
                var module_field = _module.Fields.FirstOrDefault(x => string.Equals(x.TRIMField, field_name, StringComparison.CurrentCultureIgnoreCase));
                if (module_field != null)
                {
                    if (!string.IsNullOrEmpty(module_field.DocMetaDataXPath))
                    {
                        return module_field.DocMetaDataXPath;
                    }
                    else
                    {
                        _logging.LogInfoDetail($"Module field '{field_name}' does not have DocMetaDataXPath configured. Converting name to XPath");
                        // For field_name "Title" this gives "//Title", which selects the first
                        // Title element anywhere in the document after its namespace is removed.
                        return $"//{field_name}";    
                    }
                }
            }

            _logging.LogInfoDetail($"Could not find module field '{field_name}'. Converting name to XPath");
            // Lazily convert field name to xpath used in Pathway by default
            return $"//{field_name}";
        }
    }
}
