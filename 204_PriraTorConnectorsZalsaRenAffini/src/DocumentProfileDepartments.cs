/*
 * Holds the selected department as text plus the available departments. XmlElement on the list
 * writes each department as its own Available element.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class DocumentProfileDepartments
    {
        [System.Xml.Serialization.XmlElement("Selected")]
        public string Selected { get; set; }

        [System.Xml.Serialization.XmlElement("Available")]
        public AvailableDepartments Available { get; set; }
    }
}
