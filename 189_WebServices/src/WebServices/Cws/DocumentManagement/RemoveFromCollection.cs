namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveFromCollection", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RemoveFromCollectionRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=0)]
        public long collectionID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:DocMan.service.livelink.alravia.com", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("collectionItems", IsNullable=true)]
        public CollectionItem[] collectionItems;
        
        public RemoveFromCollectionRequest() {
        }
        
        public RemoveFromCollectionRequest(OTAuthentication OTAuthentication, long collectionID, CollectionItem[] collectionItems) {
            this.OTAuthentication = OTAuthentication;
            this.collectionID = collectionID;
            this.collectionItems = collectionItems;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveFromCollectionResponse", WrapperNamespace="urn:DocMan.service.livelink.alravia.com", IsWrapped=true)]
    internal class RemoveFromCollectionResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public OTAuthentication OTAuthentication;
        
        public RemoveFromCollectionResponse() {
        }
        
        public RemoveFromCollectionResponse(OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
}
