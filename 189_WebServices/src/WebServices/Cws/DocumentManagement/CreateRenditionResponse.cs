using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateRenditionResponse", IsWrapped = true)]
internal class CreateRenditionResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Version CreateRenditionResult;

    public CreateRenditionResponse()
    {
    }

    public CreateRenditionResponse(OTAuthentication OTAuthentication, Version CreateRenditionResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateRenditionResult = CreateRenditionResult;
    }
}
