/*
 * The security section of a profile, holding only the nested employees block.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class DocumentProfileSecurity
    {
        [System.Xml.Serialization.XmlElement("Employees")]
        public DocumentProfileEmployees Employees { get; set; }
    }
}
