/*
 * Describes an OAuth access token with its client, expiry and refresh token.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("OAuthAccessToken")]
    public class OAuthAccessToken
    {
        /// <summary>
        /// Without XmlElement these three groups take their property names, BaseProps,
        /// AccessControlled and Owned, as element names.
        /// </summary>
        public BaseProps BaseProps { get; set; }
        public AccessControlled AccessControlled { get; set; }
        public Owned Owned { get; set; }
        
        [XmlElement("token")]
        public string Token { get; set; }

        [XmlElement("client")]
        public OAuthClient Client { get; set; }

        /// <summary>
        /// A missing expirationDate leaves DateTime.MinValue.
        /// </summary>
        [XmlElement("expirationDate")]
        public DateTime ExpirationDate { get; set; }

        [XmlElement("refreshToken")]
        public string RefreshToken { get; set; }
    }
}
