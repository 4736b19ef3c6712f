namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMListProvenancesResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMListProvenancesResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("RMListProvenancesResult", IsNullable=true)]
        public ProvenanceInfo[] RMListProvenancesResult;
        
        public RMListProvenancesResponse() {
        }
        
        public RMListProvenancesResponse(OTAuthentication OTAuthentication, ProvenanceInfo[] RMListProvenancesResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMListProvenancesResult = RMListProvenancesResult;
        }
    }
}
