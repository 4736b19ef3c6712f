namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetCodesResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetCodesResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public RMCodesInfo RMGetCodesResult;
        
        public RMGetCodesResponse() {
        }
        
        public RMGetCodesResponse(OTAuthentication OTAuthentication, RMCodesInfo RMGetCodesResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetCodesResult = RMGetCodesResult;
        }
    }
}
