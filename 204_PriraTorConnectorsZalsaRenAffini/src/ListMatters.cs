/*
 * Reads a <ListMatter> root as a list whose items are the <Matter> elements beneath it.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ListMatter")]
    [System.Xml.Serialization.XmlTypeAttribute("ListMatter")]
    public class ListMatters : List<Matter>
    {
    }
}
