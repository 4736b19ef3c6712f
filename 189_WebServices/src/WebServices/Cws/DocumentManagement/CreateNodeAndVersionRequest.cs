using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateNodeAndVersion", IsWrapped = true)]
internal class CreateNodeAndVersionRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Node node;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Attachment attach;

    public CreateNodeAndVersionRequest()
    {
    }

    public CreateNodeAndVersionRequest(OTAuthentication OTAuthentication, Node node, Attachment attach)
    {
        this.OTAuthentication = OTAuthentication;
        this.node = node;
        this.attach = attach;
    }
}
