namespace PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ABRSearchByNameAdvancedSimpleProtocol2023", WrapperNamespace="http://abr.business.gov.au/ABRXMLSearch/", IsWrapped=true)]
    internal partial class ABRSearchByNameAdvancedSimpleProtocol2023Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=0)]
        public string name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=1)]
        public string postcode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=2)]
        public string legalName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=3)]
        public string businessName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=4)]
        public string activeABNsOnly;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=5)]
        public string NSW;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=6)]
        public string SA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=7)]
        public string ACT;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=8)]
        public string VIC;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=9)]
        public string WA;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=10)]
        public string NT;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=11)]
        public string QLD;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=12)]
        public string TAS;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=13)]
        public string authenticationGuid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=14)]
        public string searchWidth;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=15)]
        public string minimumScore;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=16)]
        public string maxSearchResults;
        
        public ABRSearchByNameAdvancedSimpleProtocol2023Request() {
        }
        
        public ABRSearchByNameAdvancedSimpleProtocol2023Request(string name, string postcode, string legalName, string businessName, string activeABNsOnly, string NSW, string SA, string ACT, string VIC, string WA, string NT, string QLD, string TAS, string authenticationGuid, string searchWidth, string minimumScore, string maxSearchResults) {
            this.name = name;
            this.postcode = postcode;
            this.legalName = legalName;
            this.businessName = businessName;
            this.activeABNsOnly = activeABNsOnly;
            this.NSW = NSW;
            this.SA = SA;
            this.ACT = ACT;
            this.VIC = VIC;
            this.WA = WA;
            this.NT = NT;
            this.QLD = QLD;
            this.TAS = TAS;
            this.authenticationGuid = authenticationGuid;
            this.searchWidth = searchWidth;
            this.minimumScore = minimumScore;
            this.maxSearchResults = maxSearchResults;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ABRSearchByNameAdvancedSimpleProtocol2023Response", WrapperNamespace="http://abr.business.gov.au/ABRXMLSearch/", IsWrapped=true)]
    internal partial class ABRSearchByNameAdvancedSimpleProtocol2023Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch.Payload ABRPayloadSearchResults;
        
        public ABRSearchByNameAdvancedSimpleProtocol2023Response() {
        }
        
        public ABRSearchByNameAdvancedSimpleProtocol2023Response(PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch.Payload ABRPayloadSearchResults) {
            this.ABRPayloadSearchResults = ABRPayloadSearchResults;
        }
    }
}
