namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetHoldsResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetHoldsResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("RMGetHoldsResult", IsNullable=true)]
        public RMHoldInfo[] RMGetHoldsResult;
        
        public RMGetHoldsResponse() {
        }
        
        public RMGetHoldsResponse(OTAuthentication OTAuthentication, RMHoldInfo[] RMGetHoldsResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetHoldsResult = RMGetHoldsResult;
        }
    }
}
