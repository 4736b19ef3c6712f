namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMRemoveClassificationResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveClassificationResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public bool RMRemoveClassificationResult;
        
        public RMRemoveClassificationResponse() {
        }
        
        public RMRemoveClassificationResponse(OTAuthentication OTAuthentication, bool RMRemoveClassificationResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMRemoveClassificationResult = RMRemoveClassificationResult;
        }
    }
}
