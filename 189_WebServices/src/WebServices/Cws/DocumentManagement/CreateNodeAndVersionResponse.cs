using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateNodeAndVersionResponse", IsWrapped = true)]
internal class CreateNodeAndVersionResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node CreateNodeAndVersionResult;

    public CreateNodeAndVersionResponse()
    {
    }

    public CreateNodeAndVersionResponse(OTAuthentication OTAuthentication, Node CreateNodeAndVersionResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateNodeAndVersionResult = CreateNodeAndVersionResult;
    }
}
