namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetRSIRetentionResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetRSIRetentionResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public RMRSIRetention RMGetRSIRetentionResult;
        
        public RMGetRSIRetentionResponse() {
        }
        
        public RMGetRSIRetentionResponse(OTAuthentication OTAuthentication, RMRSIRetention RMGetRSIRetentionResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetRSIRetentionResult = RMGetRSIRetentionResult;
        }
    }
}
