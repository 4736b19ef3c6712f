namespace WebServices.Cws.DocumentManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListNodesByPageResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class ListNodesByPageResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public NodePageResult ListNodesByPageResult;
        
        public ListNodesByPageResponse() {
        }
        
        public ListNodesByPageResponse(OTAuthentication OTAuthentication, NodePageResult ListNodesByPageResult) {
            this.OTAuthentication = OTAuthentication;
            this.ListNodesByPageResult = ListNodesByPageResult;
        }
    }
}
