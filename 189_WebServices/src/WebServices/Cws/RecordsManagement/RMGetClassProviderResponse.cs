namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetClassProviderResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetClassProviderResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("RMGetClassProviderResult", IsNullable=true)]
        public RMClassProvider[] RMGetClassProviderResult;
        
        public RMGetClassProviderResponse() {
        }
        
        public RMGetClassProviderResponse(OTAuthentication OTAuthentication, RMClassProvider[] RMGetClassProviderResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetClassProviderResult = RMGetClassProviderResult;
        }
    }
}
