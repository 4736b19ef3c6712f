using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateNodeResponse", IsWrapped = true)]
internal class CreateNodeResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node CreateNodeResult;

    public CreateNodeResponse()
    {
    }

    public CreateNodeResponse(OTAuthentication OTAuthentication, Node CreateNodeResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateNodeResult = CreateNodeResult;
    }
}
