using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateRendition", IsWrapped = true)]
internal class CreateRenditionRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long nodeID;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long versionNum;

    [MessageBodyMember(Order = 2, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string renditionType;

    [MessageBodyMember(Order = 3, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public Attachment attach;

    public CreateRenditionRequest()
    {
    }

    public CreateRenditionRequest(OTAuthentication OTAuthentication, long nodeID, long versionNum, string renditionType, Attachment attach)
    {
        this.OTAuthentication = OTAuthentication;
        this.nodeID = nodeID;
        this.versionNum = versionNum;
        this.renditionType = renditionType;
        this.attach = attach;
    }
}
