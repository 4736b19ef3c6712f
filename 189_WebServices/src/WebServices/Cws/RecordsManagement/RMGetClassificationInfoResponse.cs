namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetClassificationInfoResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetClassificationInfoResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public RMClassDefInfo RMGetClassificationInfoResult;
        
        public RMGetClassificationInfoResponse() {
        }
        
        public RMGetClassificationInfoResponse(OTAuthentication OTAuthentication, RMClassDefInfo RMGetClassificationInfoResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetClassificationInfoResult = RMGetClassificationInfoResult;
        }
    }
}
