/*
 * WCF service contract with one untyped operation: Action and ReplyAction "*" let any raw request
 * Message through and return the raw reply.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace PriraTor.Connectors.SharePoint.Library
{
    [ServiceContract]
    internal interface IWSTrustFeb2005ChannelContract
    {
        [OperationContract(Action = "*", AsyncPattern = false, ReplyAction = "*")]
        Message Issue(Message request);
    }
}
