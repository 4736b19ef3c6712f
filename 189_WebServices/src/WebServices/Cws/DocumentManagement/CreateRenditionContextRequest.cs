using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateRenditionContext", IsWrapped = true)]
internal class CreateRenditionContextRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long nodeID;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long versionNum;

    [MessageBodyMember(Order = 2, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string renditionType;

    public CreateRenditionContextRequest()
    {
    }

    public CreateRenditionContextRequest(OTAuthentication OTAuthentication, long nodeID, long versionNum, string renditionType)
    {
        this.OTAuthentication = OTAuthentication;
        this.nodeID = nodeID;
        this.versionNum = versionNum;
        this.renditionType = renditionType;
    }
}
