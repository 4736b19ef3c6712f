/*
 * One collection entry of a detailed client, holding two text values.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    /// <summary>
    /// The root name applies only when this type is serialized on its own. Inside Client2 the
    /// element is Collection.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ClientCollection")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientCollection")]
    public class ClientCollection
    {
        [System.Xml.Serialization.XmlElement("CollectionPlan")]
        public string CollectionPlan { get; set; }

        [System.Xml.Serialization.XmlElement("AccountsRendered")]
        public string AccountsRendered { get; set; }
    }
}
