using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateNodeAndVersionContextResponse", IsWrapped = true)]
internal class CreateNodeAndVersionContextResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string CreateNodeAndVersionContextResult;

    public CreateNodeAndVersionContextResponse()
    {
    }

    public CreateNodeAndVersionContextResponse(OTAuthentication OTAuthentication, string CreateNodeAndVersionContextResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateNodeAndVersionContextResult = CreateNodeAndVersionContextResult;
    }
}
