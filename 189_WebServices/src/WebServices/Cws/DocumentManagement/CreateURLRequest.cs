using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateURL", IsWrapped = true)]
internal class CreateURLRequest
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
    public string location;

    [MessageBodyMember(Order = 4, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Metadata metadata;

    public CreateURLRequest()
    {
    }

    public CreateURLRequest(OTAuthentication OTAuthentication, long parentID, string name, string comment, string location, Metadata metadata)
    {
        this.OTAuthentication = OTAuthentication;
        this.parentID = parentID;
        this.name = name;
        this.comment = comment;
        this.location = location;
        this.metadata = metadata;
    }
}
