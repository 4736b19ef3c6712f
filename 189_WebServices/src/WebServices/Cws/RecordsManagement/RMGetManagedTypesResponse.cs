namespace WebServices.Cws.RecordsManagement {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [MessageContractAttribute(WrapperName="RMGetManagedTypesResponse", WrapperNamespace="urn:RecMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RMGetManagedTypesResponse {
        
        [MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        [MessageBodyMemberAttribute(Namespace="urn:RecMan.service.livelink.alravia.com", Order=0)]
        [XmlElementAttribute("RMGetManagedTypesResult", IsNullable=true)]
        public RMManagedTypeInfo[] RMGetManagedTypesResult;
        
        public RMGetManagedTypesResponse() {
        }
        
        public RMGetManagedTypesResponse(OTAuthentication OTAuthentication, RMManagedTypeInfo[] RMGetManagedTypesResult) {
            this.OTAuthentication = OTAuthentication;
            this.RMGetManagedTypesResult = RMGetManagedTypesResult;
        }
    }
}
