using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Microsoft.IdentityModel.Protocols.WsTrust;

using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePoint2016.Library.SPOnline
{
    /// 
    /// The WsTrustFeb2005Channel is a custom implementation of the WS_Trust_February_2005 
    /// protocol.
    /// 
    /// The feb2005 protocol is per the WS_Trust_February_2005 spec.  This class implements
    /// the necessary access to the Security Token Service in order to perform a FEDBA
    /// Authentication with SharePoint Online.
    /// 
    /// Accessing SPO via the Client Object Model requires an Authenticated connection.
    /// This class provides this capability.
    /// 
    internal sealed class WsTrustFeb2005Channel : IDisposable
    {
        private const string WSSE = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WSU = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        private readonly IWSTrustFeb2005ChannelContract _requestChannel;

        public WsTrustFeb2005Channel(IWSTrustFeb2005ChannelContract request_channel)
        {
            _requestChannel = request_channel;
        }

        public SecureTokenResult Issue(WsTrustRequest request)
        {
            Message requestMessage = this.GetRequestMessage(request);
            Message responseMessage = _requestChannel.Issue(requestMessage);
            return this.GetTokenResult(responseMessage);
        }

        private Message GetRequestMessage(WsTrustRequest request)
        {
            WSTrustFeb2005RequestBodyWriter bodyWriter = new WSTrustFeb2005RequestBodyWriter(request);
            return Message.CreateMessage(MessageVersion.Default, WsTrustActions.TrustFeb2005.IssueRequest, bodyWriter);
        }

        private SecureTokenResult GetTokenResult(Message response_message)
        {
            using (XmlDictionaryReader xmlReader = response_message.GetReaderAtBodyContents())
            {
                XDocument xml = XDocument.Parse(xmlReader.ReadOuterXml());
                // First() throws if the token or the Expires element is missing from the response.
                XElement binarySecurityTokenElem = xml.Descendants(XName.Get("BinarySecurityToken", WSSE)).First();
                XElement expiresElem = xml.Descendants(XName.Get("Expires", WSU)).First();

                return new SecureTokenResult
                {
                    Token = Encoding.UTF8.GetBytes(binarySecurityTokenElem.Value),
                    Expires = Convert.ToDateTime(expiresElem.Value)
                };
            }
        }

        public void Dispose()
        {
            (_requestChannel as IDisposable)?.Dispose();
        }
    }
}
