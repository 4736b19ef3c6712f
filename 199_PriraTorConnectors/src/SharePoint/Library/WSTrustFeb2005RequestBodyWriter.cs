/*
 * Writes a WS-Trust request as a WCF message body in the February 2005 Trust format, serialising
 * the stored request whenever the body is written.
 */
using Microsoft.IdentityModel.Protocols.WsTrust;
using System.ServiceModel.Channels;
using System.Xml;

namespace PriraTor.Connectors.SharePoint.Library
{
    internal sealed class WSTrustFeb2005RequestBodyWriter : BodyWriter
    {
        private readonly WsTrustSerializer _serializer = new WsTrustSerializer();
        private readonly WsTrustRequest _request;

        /// <summary>
        /// base(false) marks the body as unbuffered, so OnWriteBodyContents serialises the request
        /// on demand.
        /// </summary>
        public WSTrustFeb2005RequestBodyWriter(WsTrustRequest request)
            : base(false)
        {
            _request = request;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            _serializer.WriteRequest(writer, WsTrustVersion.TrustFeb2005, _request);
        }
    }
}
