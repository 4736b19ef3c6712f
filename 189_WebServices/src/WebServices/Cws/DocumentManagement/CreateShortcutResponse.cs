using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateShortcutResponse", IsWrapped = true)]
internal class CreateShortcutResponse
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node CreateShortcutResult;

    public CreateShortcutResponse()
    {
    }

    public CreateShortcutResponse(OTAuthentication OTAuthentication, Node CreateShortcutResult)
    {
        this.OTAuthentication = OTAuthentication;
        this.CreateShortcutResult = CreateShortcutResult;
    }
}
