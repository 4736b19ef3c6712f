namespace WebServices.Cws.SecurityClearance
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Xml.Serialization.XmlType(Namespace = "urn:api.ecm.alravia.com")]
    public class OTAuthentication
    {
        private string authenticationTokenField;

        [System.Xml.Serialization.XmlElement(Order = 0)]
        public string AuthenticationToken
        {
            get
            {
                return this.authenticationTokenField;
            }
            set
            {
                this.authenticationTokenField = value;
            }
        }

        public OTAuthentication()
        {
        }
    }

    [System.Xml.Serialization.XmlInclude(typeof(RMSecServiceDataObject))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecClearanceInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecDodInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecLevelInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecSettingInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecSuppMarkInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecSupportedSubType))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecDefinedRule))]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Xml.Serialization.XmlType(Namespace = "urn:RMSecManagement.service.livelink.alravia.com")]
    public abstract class ServiceDataObject
    {
        protected ServiceDataObject()
        {
        }
    }

    [System.Xml.Serialization.XmlInclude(typeof(RMSecClearanceInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecDodInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecLevelInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecSettingInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecSuppMarkInfo))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecSupportedSubType))]
    [System.Xml.Serialization.XmlInclude(typeof(RMSecDefinedRule))]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Xml.Serialization.XmlType(Namespace = "urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecServiceDataObject : ServiceDataObject
    {
        public RMSecServiceDataObject()
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Xml.Serialization.XmlType(Namespace = "urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecClearanceInfo : RMSecServiceDataObject
    {
        private RMSecDodInfo dodInfoField;

        private int levelField;

        private string[] suppMarksField;

        [System.Xml.Serialization.XmlElement(IsNullable = true, Order = 0)]
        public RMSecDodInfo DodInfo
        {
            get
            {
                return this.dodInfoField;
            }
            set
            {
                this.dodInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlElement(Order = 1)]
        public int Level
        {
            get
            {
                return this.levelField;
            }
            set
            {
                this.levelField = value;
            }
        }

        [System.Xml.Serialization.XmlElement("SuppMarks", Order = 2)]
        public string[] SuppMarks
        {
            get
            {
                return this.suppMarksField;
            }
            set
            {
                this.suppMarksField = value;
            }
        }

        public RMSecClearanceInfo()
        {
        }
    }
}
