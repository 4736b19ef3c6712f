using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateRenditionContextResponse", IsWrapped = true)]
internal class CreateRenditionContextResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string CreateRenditionContextResult;

    public CreateRenditionContextResponse()
    {
    }

    public CreateRenditionContextResponse(OTAuthentication OTAuthentication, string CreateRenditionContextResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateRenditionContextResult = CreateRenditionContextResult;
    }
}
