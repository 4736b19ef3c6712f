/*
 * The result of a document creation call, read from a CreateDocument root with a Response value
 * and error text.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("CreateDocument")]
    [XmlType("CreateDocument")]
    public class CreateDocumentResponse
    {
        [XmlElement("Response")]
        public SafeBool Response { get; set; }

        [XmlElement("ErrorMessage")]
        public string ErrorMessage { get; set; }
    }
}
