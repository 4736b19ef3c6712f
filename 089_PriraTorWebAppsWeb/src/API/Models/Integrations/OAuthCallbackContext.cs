/*
 * Shape of the OAuth state value, naming the session and integration instance that an
 * authorisation callback belongs to.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.API.Models.Integrations
{
    [DataContract]
    public class OAuthCallbackContext
    {
        [DataMember(Name = "SessionId")]
        public string SessionId { get; set; }

        [DataMember(Name = "IntegrationId")]
        public Guid IntegrationId { get; set; }
    }
}
