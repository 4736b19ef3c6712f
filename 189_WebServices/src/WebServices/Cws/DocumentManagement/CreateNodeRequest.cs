using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateNode", IsWrapped = true)]
internal class CreateNodeRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node node;

    public CreateNodeRequest()
    {
    }

    public CreateNodeRequest(OTAuthentication OTAuthentication, Node node)
    {
        this.OTAuthentication = OTAuthentication;
        this.node = node;
    }
}
