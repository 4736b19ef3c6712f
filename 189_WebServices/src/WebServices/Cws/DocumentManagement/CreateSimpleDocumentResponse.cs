using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateSimpleDocumentResponse", IsWrapped = true)]
internal class CreateSimpleDocumentResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long CreateSimpleDocumentResult;

    public CreateSimpleDocumentResponse()
    {
    }

    public CreateSimpleDocumentResponse(OTAuthentication OTAuthentication, long CreateSimpleDocumentResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateSimpleDocumentResult = CreateSimpleDocumentResult;
    }
}
