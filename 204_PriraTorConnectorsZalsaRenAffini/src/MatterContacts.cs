/*
 * Carries a matter's contact references, namely the bill-to party, the main contact, the referrer
 * and the bill-to contact, each as text from an element of the same name.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class MatterContacts
    {

        [System.Xml.Serialization.XmlElementAttribute("BillTo")]
        public string BillTo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Contact")]
        public string Contact { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RefferedBy")]
        public string RefferedBy { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BillToContact")]
        public string BillToContact { get; set; }
    }
}
