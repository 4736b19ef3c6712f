using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateFolderResponse", IsWrapped = true)]
internal class CreateFolderResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node CreateFolderResult;

    public CreateFolderResponse()
    {
    }

    public CreateFolderResponse(OTAuthentication OTAuthentication, Node CreateFolderResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateFolderResult = CreateFolderResult;
    }
}
