/*
 * The email and website of a detailed client, kept as text. This Email is separate from the one in
 * the address model.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    [System.Xml.Serialization.XmlRootAttribute("ClientInternet")]
    [System.Xml.Serialization.XmlTypeAttribute("ClientInternet")]
    public class ClientInternet
    {
        [System.Xml.Serialization.XmlElement("Email")]
        public string Email { get; set; }

        [System.Xml.Serialization.XmlElement("WebSite")]
        public string WebSite { get; set; }
    }
}
