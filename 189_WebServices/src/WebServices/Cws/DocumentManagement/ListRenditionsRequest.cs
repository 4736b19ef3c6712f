namespace WebServices.Cws.DocumentManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListRenditions", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class ListRenditionsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        public long versionNum;
        
        public ListRenditionsRequest() {
        }
        
        public ListRenditionsRequest(OTAuthentication OTAuthentication, long nodeID, long versionNum) {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.versionNum = versionNum;
        }
    }
}
