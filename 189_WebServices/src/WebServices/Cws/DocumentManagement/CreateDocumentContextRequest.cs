using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateDocumentContext", IsWrapped = true)]
internal class CreateDocumentContextRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long parentID;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string name;

    [MessageBodyMember(Order = 2, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string comment;

    [MessageBodyMember(Order = 3, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public bool advancedVersionControl;

    [MessageBodyMember(Order = 4, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Metadata metadata;

    public CreateDocumentContextRequest()
    {
    }

    public CreateDocumentContextRequest(OTAuthentication OTAuthentication, long parentID, string name, string comment, bool advancedVersionControl, Metadata metadata)
    {
        this.OTAuthentication = OTAuthentication;
        this.parentID = parentID;
        this.name = name;
        this.comment = comment;
        this.advancedVersionControl = advancedVersionControl;
        this.metadata = metadata;
    }
}
