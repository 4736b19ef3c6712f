namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMRemoveClassification", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMRemoveClassificationRequest {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=1)]
        [XmlElementAttribute("ClassIDList")]
        public long[] ClassIDList;
        
        public RMRemoveClassificationRequest() {
        }
        
        public RMRemoveClassificationRequest(OTAuthentication OTAuthentication, long NodeID, long[] ClassIDList) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.ClassIDList = ClassIDList;
        }
    }
}
