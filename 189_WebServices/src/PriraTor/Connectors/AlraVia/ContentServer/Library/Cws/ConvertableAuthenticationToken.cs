/*
 * Bridges one token string to the per-service authentication header classes of seven service
 * proxies: Authentication, ContentService, DocumentManagement, MemberService, RecordsManagement,
 * SecurityClearance and WorkflowService. Client code assigns this type directly to a request's
 * OTAuthentication property, and the matching implicit operator builds a fresh header object for
 * that service. Every conversion, in either direction, copies only the AuthenticationToken string.
 * A null source does not produce a null result. It produces a new object whose token is null.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    public class ConvertableAuthenticationToken
    {
        /// <summary>
        /// Holds the raw token string. It is the only state the operators read or write.
        /// </summary>
        public string AuthenticationToken { get; set; }

        /// <summary>
        /// Each outward operator allocates a new header per call, so requests never share a header
        /// instance. Passing a null ConvertableAuthenticationToken gives a header with a null
        /// token, not a null header.
        /// </summary>
        public static implicit operator WebServices.Cws.Authentication.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.Authentication.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator WebServices.Cws.ContentService.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.ContentService.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator WebServices.Cws.DocumentManagement.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.DocumentManagement.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator WebServices.Cws.MemberService.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.MemberService.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator WebServices.Cws.RecordsManagement.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.RecordsManagement.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator WebServices.Cws.SecurityClearance.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.SecurityClearance.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator WebServices.Cws.WorkflowService.OTAuthentication(ConvertableAuthenticationToken authentication) => new WebServices.Cws.WorkflowService.OTAuthentication { AuthenticationToken = authentication?.AuthenticationToken };

        /// <summary>
        /// Inbound operators let a header object from any of the seven services become this type,
        /// so it can be passed straight to methods taking ConvertableAuthenticationToken such as
        /// SetAuthenticationToken. A null header gives an instance whose token is null.
        /// </summary>
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.Authentication.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.ContentService.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.DocumentManagement.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.MemberService.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.RecordsManagement.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.SecurityClearance.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
        public static implicit operator ConvertableAuthenticationToken(WebServices.Cws.WorkflowService.OTAuthentication authentication) => new ConvertableAuthenticationToken { AuthenticationToken = authentication?.AuthenticationToken };
    }
}
