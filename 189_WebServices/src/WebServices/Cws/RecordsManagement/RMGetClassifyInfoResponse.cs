namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetClassifyInfoResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetClassifyInfoResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public RMAdditionalInfo RMGetClassifyInfoResult;
        
        public RMGetClassifyInfoResponse() {
        }
        
        public RMGetClassifyInfoResponse(OTAuthentication OTAuthentication, RMAdditionalInfo RMGetClassifyInfoResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetClassifyInfoResult = RMGetClassifyInfoResult;
        }
    }
}
