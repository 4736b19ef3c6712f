namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetClassificationChildrenResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetClassificationChildrenResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("RMGetClassificationChildrenResult", IsNullable=true)]
        public RMClassDefInfo[] RMGetClassificationChildrenResult;
        
        public RMGetClassificationChildrenResponse() {
        }
        
        public RMGetClassificationChildrenResponse(OTAuthentication OTAuthentication, RMClassDefInfo[] RMGetClassificationChildrenResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetClassificationChildrenResult = RMGetClassificationChildrenResult;
        }
    }
}
