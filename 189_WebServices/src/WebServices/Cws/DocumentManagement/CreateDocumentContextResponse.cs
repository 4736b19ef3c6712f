using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateDocumentContextResponse", IsWrapped = true)]
internal class CreateDocumentContextResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string CreateDocumentContextResult;

    public CreateDocumentContextResponse()
    {
    }

    public CreateDocumentContextResponse(OTAuthentication OTAuthentication, string CreateDocumentContextResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateDocumentContextResult = CreateDocumentContextResult;
    }
}
