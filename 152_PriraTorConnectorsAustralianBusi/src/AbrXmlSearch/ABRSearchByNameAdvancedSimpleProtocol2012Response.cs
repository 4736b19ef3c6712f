namespace PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ABRSearchByNameAdvancedSimpleProtocol2012Response", WrapperNamespace="http://abr.business.gov.au/ABRXMLSearch/", IsWrapped=true)]
    internal partial class ABRSearchByNameAdvancedSimpleProtocol2012Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch.Payload ABRPayloadSearchResults;
        
        public ABRSearchByNameAdvancedSimpleProtocol2012Response() {
        }
        
        public ABRSearchByNameAdvancedSimpleProtocol2012Response(PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch.Payload ABRPayloadSearchResults) {
            this.ABRPayloadSearchResults = ABRPayloadSearchResults;
        }
    }
}
