using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateURLResponse", IsWrapped = true)]
internal class CreateURLResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node CreateURLResult;

    public CreateURLResponse()
    {
    }

    public CreateURLResponse(OTAuthentication OTAuthentication, Node CreateURLResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateURLResult = CreateURLResult;
    }
}
