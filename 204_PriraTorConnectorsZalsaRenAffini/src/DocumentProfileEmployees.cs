/*
 * Holds the selected employee as text, the available employees as repeated Available elements, and
 * a nested departments block.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class DocumentProfileEmployees
    {
        [System.Xml.Serialization.XmlElement("Selected")]
        public string Selected { get; set; }

        [System.Xml.Serialization.XmlElement("Available")]
        public AvailableEmployees Available { get; set; }

        [System.Xml.Serialization.XmlElement("Departments")]
        public DocumentProfileDepartments Departments { get; set; }
    }
}
