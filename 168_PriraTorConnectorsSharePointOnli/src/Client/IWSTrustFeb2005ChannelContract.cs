/*
 * WCF contract whose single Issue operation exchanges raw request and reply messages under any
 * SOAP action.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    [ServiceContract]
    interface IWSTrustFeb2005ChannelContract
    {
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Issue(Message request);
    }
}
