namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class ReportResult : ServiceDataObject {
        
        private RowValue[] contentsField;
        
        private bool isLimitField;
        
        private System.Nullable<long> subReportIDField;
        
        private string[] subReportParametersField;
        
        private string titleField;
        
        [System.Xml.Serialization.XmlElementAttribute("Contents", Order=0)]
        public RowValue[] Contents {
            get {
                return this.contentsField;
            }
            set {
                this.contentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsLimit {
            get {
                return this.isLimitField;
            }
            set {
                this.isLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<long> SubReportID {
            get {
                return this.subReportIDField;
            }
            set {
                this.subReportIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SubReportParameters", Order=3)]
        public string[] SubReportParameters {
            get {
                return this.subReportParametersField;
            }
            set {
                this.subReportParametersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
    }
}
