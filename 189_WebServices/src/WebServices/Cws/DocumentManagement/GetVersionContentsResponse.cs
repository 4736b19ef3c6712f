namespace WebServices.Cws.DocumentManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVersionContentsResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetVersionContentsResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public Attachment GetVersionContentsResult;
        
        public GetVersionContentsResponse() {
        }
        
        public GetVersionContentsResponse(OTAuthentication OTAuthentication, Attachment GetVersionContentsResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetVersionContentsResult = GetVersionContentsResult;
        }
    }
}
