namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetCategoryInheritance", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetCategoryInheritanceRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("categoryInheritanceObjs", IsNullable=true)]
        public CategoryInheritance[] categoryInheritanceObjs;
        
        public SetCategoryInheritanceRequest() {
        }
        
        public SetCategoryInheritanceRequest(OTAuthentication OTAuthentication, long nodeID, CategoryInheritance[] categoryInheritanceObjs) {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
            this.categoryInheritanceObjs = categoryInheritanceObjs;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetCategoryInheritanceResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class SetCategoryInheritanceResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        public SetCategoryInheritanceResponse() {
        }
        
        public SetCategoryInheritanceResponse(OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
}
