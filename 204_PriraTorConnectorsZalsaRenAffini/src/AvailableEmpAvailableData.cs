/*
 * One employee entry read from XML. Its identifier comes from the Nemployee element and is kept as
 * text along with the description.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class AvailableEmpAvailableData
    {
        [XmlElement(ElementName = "Nemployee")]
        public string Nemployee { get; set; }

        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }
    }
}
