/*
 * Appends a text-only child element to an XML node.
 */
using System.Xml;

namespace PriraTor.WebApps.Util.Xml
{
    /// <summary>
    /// This class contains common Xml methods that are used throughout all of the Work Platform Core Plugins
    /// </summary>
    public static class XmlNodeExtensions
    {
        /// <summary>
        /// This method takes an inputted nodeName and nodeValue and appends it to the inputted XmlNode.
        /// </summary>
        /// <param name="output">The XmlNode which the node will be appended to.</param>
        /// <param name="nodeName">The name of the node that will be created.</param>
        /// <param name="nodeValue">The value of the node that will be created.</param>
        /// <param name="xmlDocument">The XmlDocument that will be used as the parent document when creating the node.</param>
        public static void AddNode(this XmlNode output, string nodeName, string nodeValue, XmlDocument xmlDocument)
        {
            // The element gets no namespace and must be created by the document that owns output,
            // otherwise AppendChild throws; an invalid element name makes CreateNode throw.
            // InnerText stores the value as text, so markup characters are escaped rather than
            // parsed.
            XmlNode firstNameNode = xmlDocument.CreateNode(XmlNodeType.Element, nodeName, "");
            firstNameNode.InnerText = nodeValue;
            output.AppendChild(firstNameNode);
        }
    }
}
