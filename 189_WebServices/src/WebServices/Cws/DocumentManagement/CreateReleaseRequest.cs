using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace WebServices.Cws.DocumentManagement;

[DebuggerStepThrough]
[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
[MessageContract(WrapperNamespace = "urn:DocMan.service.livelink.alravia.com", WrapperName = "CreateRelease", IsWrapped = true)]
internal class CreateReleaseRequest
{
    [MessageHeader(Namespace = "urn:api.ecm.alravia.com")]
    public OTAuthentication OTAuthentication;

    [MessageBodyMember(Order = 0, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public long ID;

    [MessageBodyMember(Order = 1, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public bool major;

    [MessageBodyMember(Order = 2, Namespace = "urn:DocMan.service.livelink.alravia.com")]
    public string releaseName;

    public CreateReleaseRequest()
    {
    }

    public CreateReleaseRequest(OTAuthentication OTAuthentication, long ID, bool major, string releaseName)
    {
        this.OTAuthentication = OTAuthentication;
        this.ID = ID;
        this.major = major;
        this.releaseName = releaseName;
    }
}
