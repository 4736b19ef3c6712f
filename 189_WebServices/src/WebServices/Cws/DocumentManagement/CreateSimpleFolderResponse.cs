using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateSimpleFolderResponse", IsWrapped = true)]
internal class CreateSimpleFolderResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long CreateSimpleFolderResult;

    public CreateSimpleFolderResponse()
    {
    }

    public CreateSimpleFolderResponse(OTAuthentication OTAuthentication, long CreateSimpleFolderResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateSimpleFolderResult = CreateSimpleFolderResult;
    }
}
