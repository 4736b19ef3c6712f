/*
 * Deserializes a <ListClient> root straight into a list of Client items, one per child element.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ListClient")]
    [System.Xml.Serialization.XmlTypeAttribute("ListClient")]
    public class ListClients : List<Client>
    {
    }
}
