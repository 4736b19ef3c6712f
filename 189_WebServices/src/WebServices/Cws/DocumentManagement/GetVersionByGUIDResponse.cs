namespace WebServices.Cws.DocumentManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVersionByGUIDResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class GetVersionByGUIDResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public Version GetVersionByGUIDResult;
        
        public GetVersionByGUIDResponse() {
        }
        
        public GetVersionByGUIDResponse(OTAuthentication OTAuthentication, Version GetVersionByGUIDResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetVersionByGUIDResult = GetVersionByGUIDResult;
        }
    }
}
