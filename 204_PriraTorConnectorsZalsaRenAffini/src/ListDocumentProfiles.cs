/*
 * Deserializes a <ListDocumentProfile> root into a list of DocumentProfile items, one per child
 * element, with no count attributes.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ListDocumentProfile")]
    [System.Xml.Serialization.XmlTypeAttribute("ListDocumentProfile")]
    public class ListDocumentProfiles : List<DocumentProfile>
    {
    }
}
