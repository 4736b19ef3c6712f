namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class CategoryInheritance : ServiceDataObject {
        
        private long categoryIDField;
        
        private bool inheritanceField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long CategoryID {
            get {
                return this.categoryIDField;
            }
            set {
                this.categoryIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool Inheritance {
            get {
                return this.inheritanceField;
            }
            set {
                this.inheritanceField = value;
            }
        }
    }
}
