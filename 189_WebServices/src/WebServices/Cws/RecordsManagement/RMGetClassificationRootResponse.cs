namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetClassificationRootResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetClassificationRootResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public RMClassDefInfo RMGetClassificationRootResult;
        
        public RMGetClassificationRootResponse() {
        }
        
        public RMGetClassificationRootResponse(OTAuthentication OTAuthentication, RMClassDefInfo RMGetClassificationRootResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetClassificationRootResult = RMGetClassificationRootResult;
        }
    }
}
