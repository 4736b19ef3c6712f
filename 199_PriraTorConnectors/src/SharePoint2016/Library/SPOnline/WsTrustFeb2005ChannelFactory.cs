/*
 * Configures a WCF channel factory for a WS-Trust security token service using a user name and
 * password, then hands out WsTrustFeb2005Channel wrappers whose Issue call sends the token
 * request. Construct it, call CreateChannel, and dispose the factory when done.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using PriraTor.Connectors.SharePoint.Library;


namespace PriraTor.Connectors.SharePoint2016.Library.SPOnline
{
    /// 
    /// The WsTrustFeb2005ChannelFactory is a support class that mediates between the consumer
    /// and the producer of the WsTrustFeb2005Channel.
    /// 
    /// This class provides support for the sometimes complex implementation of
    /// the ChannelFactory implementation.
    /// 
    internal sealed class WsTrustFeb2005ChannelFactory : IDisposable
    {
        private readonly ChannelFactory<IWSTrustFeb2005ChannelContract> _channelFactory;

        public WsTrustFeb2005ChannelFactory(String secure_token_service_url,
                                            String user_name,
                                            String password)
        {
            EndpointAddress endpointAddress = new EndpointAddress(secure_token_service_url);
            // TransportWithMessageCredential means HTTPS protects the connection while the user
            // name and password travel in the SOAP message's security header; the transport itself
            // sends no client credential.
            WSHttpBinding binding = new WSHttpBinding(SecurityMode.TransportWithMessageCredential);
            binding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            // With no security context session and no service credential negotiation, each request
            // carries the credentials directly in a single exchange.
            binding.Security.Message.EstablishSecurityContext = false;
            binding.Security.Message.NegotiateServiceCredential = false;
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            _channelFactory = new ChannelFactory<IWSTrustFeb2005ChannelContract>(binding, endpointAddress);
            _channelFactory.Credentials.UserName.UserName = user_name;
            _channelFactory.Credentials.UserName.Password = password;
        }

        public WsTrustFeb2005Channel CreateChannel()
        {
            // Each call makes a new proxy, and the returned wrapper disposes that proxy when it is
            // disposed itself.
            return new WsTrustFeb2005Channel(_channelFactory.CreateChannel());
        }

        public void Dispose()
        {
            ((IDisposable)_channelFactory).Dispose();
        }
    }
}
