// Stand-in for the WS-Trust protocol library: a token request (RequestSecurityToken) and its serializer for the
// WS-Trust February 2005 version, with only the members the SharePoint connector calls.
using System.Xml;

namespace Microsoft.IdentityModel.Protocols.WsTrust
{
    public sealed class WsTrustVersion
    {
        private WsTrustVersion(string ns, string prefix) { Namespace = ns; Prefix = prefix; }
        public string Namespace { get; }
        public string Prefix { get; }
        public static WsTrustVersion TrustFeb2005 { get; } = new WsTrustVersion("http://schemas.xmlsoap.org/ws/2005/02/trust", "t");
    }

    public static class WsTrustActions
    {
        public static class TrustFeb2005
        {
            public const string IssueRequest = "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue";
            public const string Issue = "http://schemas.xmlsoap.org/ws/2005/02/trust/Issue";
        }
    }

    public static class WsTrustKeyTypes
    {
        public static class TrustFeb2005
        {
            public const string Bearer = "http://schemas.xmlsoap.org/ws/2005/05/identity/NoProofKey";
        }
    }

    public class EndpointReference
    {
        public EndpointReference(string uri) { Uri = uri; }
        public string Uri { get; }
    }

    public class AppliesTo
    {
        public AppliesTo(EndpointReference endpointReference) { EndpointReference = endpointReference; }
        public EndpointReference EndpointReference { get; }
    }

    public class WsTrustRequest
    {
        public WsTrustRequest(string requestType) { RequestType = requestType; }
        public string RequestType { get; }
        public AppliesTo AppliesTo { get; set; }
        public string KeyType { get; set; }
        public string TokenType { get; set; }
    }

    public class WsTrustSerializer
    {
        private const string Wsp = "http://schemas.xmlsoap.org/ws/2004/09/policy";
        private const string Wsa = "http://www.w3.org/2005/08/addressing";

        /// <summary>Writes the RequestSecurityToken element of the request.</summary>
        public void WriteRequest(XmlDictionaryWriter writer, WsTrustVersion wsTrustVersion, WsTrustRequest trustRequest)
        {
            // The arguments are not null-checked, so a null writer, version or request ends in
            // NullReferenceException here, where the library throws ArgumentNullException.
            var ns = wsTrustVersion.Namespace;
            writer.WriteStartElement(wsTrustVersion.Prefix, "RequestSecurityToken", ns);
            if (trustRequest.AppliesTo != null)
            {
                writer.WriteStartElement("wsp", "AppliesTo", Wsp);
                writer.WriteStartElement("wsa", "EndpointReference", Wsa);
                writer.WriteElementString("wsa", "Address", Wsa, trustRequest.AppliesTo.EndpointReference.Uri);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            // Only AppliesTo, KeyType, RequestType and TokenType are written, in this fixed order,
            // while the library's serializer writes further request members such as lifetime,
            // claims or entropy when they are set.
            if (trustRequest.KeyType != null) writer.WriteElementString(wsTrustVersion.Prefix, "KeyType", ns, trustRequest.KeyType);
            writer.WriteElementString(wsTrustVersion.Prefix, "RequestType", ns, trustRequest.RequestType);
            if (trustRequest.TokenType != null) writer.WriteElementString(wsTrustVersion.Prefix, "TokenType", ns, trustRequest.TokenType);
            writer.WriteEndElement();
        }
    }
}
