using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateSimpleDocument", IsWrapped = true)]
internal class CreateSimpleDocumentRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long parentID;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string name;

    [MessageBodyMember(Order = 2, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Attachment attach;

    public CreateSimpleDocumentRequest()
    {
    }

    public CreateSimpleDocumentRequest(OTAuthentication OTAuthentication, long parentID, string name, Attachment attach)
    {
        this.OTAuthentication = OTAuthentication;
        this.parentID = parentID;
        this.name = name;
        this.attach = attach;
    }
}
