using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateSimpleDocumentContext", IsWrapped = true)]
internal class CreateSimpleDocumentContextRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long parentID;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string name;

    public CreateSimpleDocumentContextRequest()
    {
    }

    public CreateSimpleDocumentContextRequest(OTAuthentication OTAuthentication, long parentID, string name)
    {
        this.OTAuthentication = OTAuthentication;
        this.parentID = parentID;
        this.name = name;
    }
}
