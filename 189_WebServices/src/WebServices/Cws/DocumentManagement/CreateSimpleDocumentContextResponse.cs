using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateSimpleDocumentContextResponse", IsWrapped = true)]
internal class CreateSimpleDocumentContextResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string CreateSimpleDocumentContextResult;

    public CreateSimpleDocumentContextResponse()
    {
    }

    public CreateSimpleDocumentContextResponse(OTAuthentication OTAuthentication, string CreateSimpleDocumentContextResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateSimpleDocumentContextResult = CreateSimpleDocumentContextResult;
    }
}
