using System.Linq;
using System.Xml;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Library
{
    /// <summary>
    /// SimpleXmlNode.RemoveChild in the form EmailImporter calls it: removes the direct children of that name, and with
    /// keepTag their content stays in their place (only the element itself goes).
    /// </summary>
    internal static class SimpleXmlNodeExtensions
    {
        public static void RemoveChild(this SimpleXmlNode node, string child_name, bool keepTag)
        {
            var parent = node.BaseNode;
            foreach (var child in parent.ChildNodes.OfType<XmlElement>().Where(x => string.Equals(x.Name, child_name, System.StringComparison.OrdinalIgnoreCase)).ToList())
            {
                if (keepTag)
                {
                    while (child.FirstChild != null)
                        parent.InsertBefore(child.FirstChild, child);
                }
                parent.RemoveChild(child);
            }
        }
    }
}
