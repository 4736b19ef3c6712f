/*
 * Deserializes a <ListDocument> root into a list of Document items, one per child element.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ListDocument")]
    [System.Xml.Serialization.XmlTypeAttribute("ListDocument")]
    public class ListDocuments : List<Document>
    {
    }
}
