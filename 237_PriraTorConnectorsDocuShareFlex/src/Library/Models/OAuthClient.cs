/*
 * Describes an OAuth client: name, ID, secret and redirect URI, plus the same three untagged
 * property groups as the token model.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("OAuthClient")]
    public class OAuthClient
    {
        public BaseProps BaseProps { get; set; }
        public AccessControlled AccessControlled { get; set; }
        public Owned Owned { get; set; }
        
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// The element is upper-case ID, unlike the property name.
        /// </summary>
        [XmlElement("ID")]
        public string Id { get; set; }

        [XmlElement("secret")]
        public string Secret { get; set; }

        [XmlElement("redirectURI")]
        public string RedirectURI { get; set; }

    }
}
