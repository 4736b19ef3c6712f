/*
 * Holds the four text values of a matter's analysis group, each read from an element of the same
 * name and left null when that element is absent.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterAnalysis
    {

        [System.Xml.Serialization.XmlElementAttribute("Branch")]
        public string Branch { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Department")]
        public string Department { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Entity")]
        public string Entity { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SourceCountry")]
        public string SourceCountry { get; set; }
    }
}
