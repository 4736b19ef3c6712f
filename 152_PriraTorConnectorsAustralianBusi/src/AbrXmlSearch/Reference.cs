namespace PriraTor.Connectors.AustralianBusinessRegister.AbrXmlSearch {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class Payload {
        
        private ExternalRequest requestField;
        
        private Response responseField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ExternalRequest request {
            get {
                return this.requestField;
            }
            set {
                this.requestField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Response response {
            get {
                return this.responseField;
            }
            set {
                this.responseField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestIdentifierSearch))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNEventFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNStatusFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNUpdateEventFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNCharityFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestNameSearchAdvanced2023))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestNameSearchAdvanced2017))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestNameSearchAdvanced2012))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestNameSearch))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestNameSearchAdvanced))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestNameSearchAdvanced2006))]
    public partial class ExternalRequest {
        
        private ExternalRequest itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("externalRequestABNCharityFilter", typeof(ExternalRequestABNCharityFilter), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("externalRequestABNEventFilter", typeof(ExternalRequestABNEventFilter), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("externalRequestABNFilter", typeof(ExternalRequestABNFilter), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("externalRequestABNStatusFilter", typeof(ExternalRequestABNStatusFilter), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("externalRequestABNUpdateEventFilter", typeof(ExternalRequestABNUpdateEventFilter), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("identifierSearchRequest", typeof(ExternalRequestIdentifierSearch), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("nameSearchRequest", typeof(ExternalRequestNameSearch), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("nameSearchRequestAdvanced", typeof(ExternalRequestNameSearchAdvanced), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("nameSearchRequestAdvanced2006", typeof(ExternalRequestNameSearchAdvanced2006), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("nameSearchRequestAdvanced2012", typeof(ExternalRequestNameSearchAdvanced2012), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("nameSearchRequestAdvanced2017", typeof(ExternalRequestNameSearchAdvanced2017), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("nameSearchRequestAdvanced2023", typeof(ExternalRequestNameSearchAdvanced2023), Order=0)]
        public ExternalRequest Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNEventFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNStatusFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNUpdateEventFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExternalRequestABNCharityFilter))]
    public abstract partial class ExternalRequestABNFilter : ExternalRequest {
        
        private string authenticationGUIDField;
        
        private string postcodeField;
        
        private string entityTypeCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string authenticationGUID {
            get {
                return this.authenticationGUIDField;
            }
            set {
                this.authenticationGUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string postcode {
            get {
                return this.postcodeField;
            }
            set {
                this.postcodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string entityTypeCode {
            get {
                return this.entityTypeCodeField;
            }
            set {
                this.entityTypeCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestABNEventFilter : ExternalRequestABNFilter {
        
        private string stateField;
        
        private int monthField;
        
        private int yearField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int month {
            get {
                return this.monthField;
            }
            set {
                this.monthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int year {
            get {
                return this.yearField;
            }
            set {
                this.yearField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestABNStatusFilter : ExternalRequestABNFilter {
        
        private string activeABNsField;
        
        private string currentGSTRegistrationOnlyField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string activeABNs {
            get {
                return this.activeABNsField;
            }
            set {
                this.activeABNsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string currentGSTRegistrationOnly {
            get {
                return this.currentGSTRegistrationOnlyField;
            }
            set {
                this.currentGSTRegistrationOnlyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestABNUpdateEventFilter : ExternalRequestABNFilter {
        
        private string stateField;
        
        private System.DateTime updateDateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime updateDate {
            get {
                return this.updateDateField;
            }
            set {
                this.updateDateField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestABNCharityFilter : ExternalRequestABNFilter {
        
        private string stateField;
        
        private string charityTypeCodeField;
        
        private string concessionTypeCodeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string state {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string charityTypeCode {
            get {
                return this.charityTypeCodeField;
            }
            set {
                this.charityTypeCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string concessionTypeCode {
            get {
                return this.concessionTypeCodeField;
            }
            set {
                this.concessionTypeCodeField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://abr.business.gov.au/ABRXMLSearch/")]
    public partial class ExternalRequestIdentifierSearch : ExternalRequest {
        
        private string authenticationGUIDField;
        
        private string identifierTypeField;
        
        private string identifierValueField;
        
        private string historyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string authenticationGUID {
            get {
                return this.authenticationGUIDField;
            }
            set {
                this.authenticationGUIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string identifierType {
            get {
                return this.identifierTypeField;
            }
            set {
                this.identifierTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string identifierValue {
            get {
                return this.identifierValueField;
            }
            set {
                this.identifierValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string history {
            get {
                return this.historyField;
            }
            set {
                this.historyField = value;
            }
        }
    }
}
