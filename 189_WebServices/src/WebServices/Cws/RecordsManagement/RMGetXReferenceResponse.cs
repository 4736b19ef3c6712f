namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetXReferenceResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetXReferenceResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("RMGetXReferenceResult", IsNullable=true)]
        public RMXRefInfo[] RMGetXReferenceResult;
        
        public RMGetXReferenceResponse() {
        }
        
        public RMGetXReferenceResponse(OTAuthentication OTAuthentication, RMXRefInfo[] RMGetXReferenceResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetXReferenceResult = RMGetXReferenceResult;
        }
    }
}
