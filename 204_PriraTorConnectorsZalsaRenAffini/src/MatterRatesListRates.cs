/*
 * Holds one rate together with its commencement and expiry text, read from elements of the same
 * name without any date parsing.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterRatesListRates
    {

        [System.Xml.Serialization.XmlElementAttribute("Rate")]
        public string Rate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Commence")]
        public string Commence { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Expire")]
        public string Expire { get; set; }
    }
}
