namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetClassProvider", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetClassProviderRequest {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("ClassIDList")]
        public long[] ClassIDList;
        
        public RMGetClassProviderRequest() {
        }
        
        public RMGetClassProviderRequest(OTAuthentication OTAuthentication, long[] ClassIDList) {
            this.OTAuthentication = OTAuthentication;
            this.ClassIDList = ClassIDList;
        }
    }
}
