namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetFieldInfosResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetFieldInfosResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        public RMAttributeGroupDefinition RMGetFieldInfosResult;
        
        public RMGetFieldInfosResponse() {
        }
        
        public RMGetFieldInfosResponse(OTAuthentication OTAuthentication, RMAttributeGroupDefinition RMGetFieldInfosResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetFieldInfosResult = RMGetFieldInfosResult;
        }
    }
}
