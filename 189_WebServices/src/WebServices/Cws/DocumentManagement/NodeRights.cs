namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodeRights : ServiceDataObject {
        
        private NodeRight[] aCLRightsField;
        
        private NodeRight ownerGroupRightField;
        
        private NodeRight ownerRightField;
        
        private NodeRight publicRightField;
        
        [System.Xml.Serialization.XmlElementAttribute("ACLRights", Order=0)]
        public NodeRight[] ACLRights {
            get {
                return this.aCLRightsField;
            }
            set {
                this.aCLRightsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public NodeRight OwnerGroupRight {
            get {
                return this.ownerGroupRightField;
            }
            set {
                this.ownerGroupRightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public NodeRight OwnerRight {
            get {
                return this.ownerRightField;
            }
            set {
                this.ownerRightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public NodeRight PublicRight {
            get {
                return this.publicRightField;
            }
            set {
                this.publicRightField = value;
            }
        }
    }
}
