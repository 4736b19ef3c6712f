namespace WebServices.Cws.SecurityClearance {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecDodInfo : RMSecServiceDataObject {
        
        private string classifiedByField;
        
        private string classifyingAgencyField;
        
        private System.Nullable<int> currentSecurityField;
        
        private string declassifiedByField;
        
        private System.Nullable<System.DateTime> declassifiedOnField;
        
        private System.Nullable<System.DateTime> declassifyDateField;
        
        private string declassifyEventField;
        
        private System.Nullable<int> declassifyTypeField;
        
        private string derivedFromField;
        
        private System.Nullable<System.DateTime> downgradeDateField;
        
        private string downgradedByField;
        
        private System.Nullable<System.DateTime> downgradedOnField;
        
        private string downgradeEventField;
        
        private string downgradeInstField;
        
        private System.Nullable<int> downgradeTypeField;
        
        private string exemptionCatsField;
        
        private System.Nullable<int> initialSecurityField;
        
        private string reasonsForField;
        
        private string reviewedByField;
        
        private System.Nullable<System.DateTime> reviewedOnField;
        
        private string upgradedByField;
        
        private System.Nullable<System.DateTime> upgradedOnField;
        
        private string upgradeReasonsField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string ClassifiedBy {
            get {
                return this.classifiedByField;
            }
            set {
                this.classifiedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string ClassifyingAgency {
            get {
                return this.classifyingAgencyField;
            }
            set {
                this.classifyingAgencyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<int> CurrentSecurity {
            get {
                return this.currentSecurityField;
            }
            set {
                this.currentSecurityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string DeclassifiedBy {
            get {
                return this.declassifiedByField;
            }
            set {
                this.declassifiedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<System.DateTime> DeclassifiedOn {
            get {
                return this.declassifiedOnField;
            }
            set {
                this.declassifiedOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public System.Nullable<System.DateTime> DeclassifyDate {
            get {
                return this.declassifyDateField;
            }
            set {
                this.declassifyDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=6)]
        public string DeclassifyEvent {
            get {
                return this.declassifyEventField;
            }
            set {
                this.declassifyEventField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=7)]
        public System.Nullable<int> DeclassifyType {
            get {
                return this.declassifyTypeField;
            }
            set {
                this.declassifyTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public string DerivedFrom {
            get {
                return this.derivedFromField;
            }
            set {
                this.derivedFromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
        public System.Nullable<System.DateTime> DowngradeDate {
            get {
                return this.downgradeDateField;
            }
            set {
                this.downgradeDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public string DowngradedBy {
            get {
                return this.downgradedByField;
            }
            set {
                this.downgradedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public System.Nullable<System.DateTime> DowngradedOn {
            get {
                return this.downgradedOnField;
            }
            set {
                this.downgradedOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=12)]
        public string DowngradeEvent {
            get {
                return this.downgradeEventField;
            }
            set {
                this.downgradeEventField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
        public string DowngradeInst {
            get {
                return this.downgradeInstField;
            }
            set {
                this.downgradeInstField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=14)]
        public System.Nullable<int> DowngradeType {
            get {
                return this.downgradeTypeField;
            }
            set {
                this.downgradeTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=15)]
        public string ExemptionCats {
            get {
                return this.exemptionCatsField;
            }
            set {
                this.exemptionCatsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=16)]
        public System.Nullable<int> InitialSecurity {
            get {
                return this.initialSecurityField;
            }
            set {
                this.initialSecurityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=17)]
        public string ReasonsFor {
            get {
                return this.reasonsForField;
            }
            set {
                this.reasonsForField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=18)]
        public string ReviewedBy {
            get {
                return this.reviewedByField;
            }
            set {
                this.reviewedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=19)]
        public System.Nullable<System.DateTime> ReviewedOn {
            get {
                return this.reviewedOnField;
            }
            set {
                this.reviewedOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=20)]
        public string UpgradedBy {
            get {
                return this.upgradedByField;
            }
            set {
                this.upgradedByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=21)]
        public System.Nullable<System.DateTime> UpgradedOn {
            get {
                return this.upgradedOnField;
            }
            set {
                this.upgradedOnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=22)]
        public string UpgradeReasons {
            get {
                return this.upgradeReasonsField;
            }
            set {
                this.upgradeReasonsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecLevelInfo : RMSecServiceDataObject {
        
        private string descriptionField;
        
        private int levelField;
        
        private string nameField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Level {
            get {
                return this.levelField;
            }
            set {
                this.levelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecSettingInfo : RMSecServiceDataObject {
        
        private System.Nullable<int> declassifyOnFrameField;
        
        private System.Nullable<int> dodFlagField;
        
        private string formRSuppMarkField;
        
        private string restrSuppMarkField;
        
        private System.Nullable<long> secOffGroupIDField;
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<int> DeclassifyOnFrame {
            get {
                return this.declassifyOnFrameField;
            }
            set {
                this.declassifyOnFrameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public System.Nullable<int> DodFlag {
            get {
                return this.dodFlagField;
            }
            set {
                this.dodFlagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string FormRSuppMark {
            get {
                return this.formRSuppMarkField;
            }
            set {
                this.formRSuppMarkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string RestrSuppMark {
            get {
                return this.restrSuppMarkField;
            }
            set {
                this.restrSuppMarkField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<long> SecOffGroupID {
            get {
                return this.secOffGroupIDField;
            }
            set {
                this.secOffGroupIDField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecSuppMarkInfo : RMSecServiceDataObject {
        
        private string descriptionField;
        
        private string suppMarkField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string SuppMark {
            get {
                return this.suppMarkField;
            }
            set {
                this.suppMarkField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecSupportedSubType : RMSecServiceDataObject {
        
        private bool containerField;
        
        private bool inheritableField;
        
        private bool mandatoryLevelField;
        
        private bool mandatoryMarkingsField;
        
        private string nameField;
        
        private int objTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Container {
            get {
                return this.containerField;
            }
            set {
                this.containerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool Inheritable {
            get {
                return this.inheritableField;
            }
            set {
                this.inheritableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool MandatoryLevel {
            get {
                return this.mandatoryLevelField;
            }
            set {
                this.mandatoryLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool MandatoryMarkings {
            get {
                return this.mandatoryMarkingsField;
            }
            set {
                this.mandatoryMarkingsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int ObjType {
            get {
                return this.objTypeField;
            }
            set {
                this.objTypeField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com")]
    public class RMSecDefinedRule : RMSecServiceDataObject {
        
        private System.DateTime ruleDateField;
        
        private long ruleIDField;
        
        private string ruleReasonField;
        
        private int ruleTypeField;
        
        private string ruleValueField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime RuleDate {
            get {
                return this.ruleDateField;
            }
            set {
                this.ruleDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long RuleID {
            get {
                return this.ruleIDField;
            }
            set {
                this.ruleIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string RuleReason {
            get {
                return this.ruleReasonField;
            }
            set {
                this.ruleReasonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int RuleType {
            get {
                return this.ruleTypeField;
            }
            set {
                this.ruleTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string RuleValue {
            get {
                return this.ruleValueField;
            }
            set {
                this.ruleValueField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleAssign", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleAssignRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        public int ruleType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=2)]
        public System.DateTime ruleDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=3)]
        public string ruleValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=4)]
        public string ruleReason;
        
        public DefinedRuleAssignRequest() {
        }
        
        public DefinedRuleAssignRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long NodeID, int ruleType, System.DateTime ruleDate, string ruleValue, string ruleReason) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.ruleType = ruleType;
            this.ruleDate = ruleDate;
            this.ruleValue = ruleValue;
            this.ruleReason = ruleReason;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleAssignResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleAssignResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool DefinedRuleAssignResult;
        
        public DefinedRuleAssignResponse() {
        }
        
        public DefinedRuleAssignResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool DefinedRuleAssignResult) {
            this.OTAuthentication = OTAuthentication;
            this.DefinedRuleAssignResult = DefinedRuleAssignResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleEdit", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleEditRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        public long RuleID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=2)]
        public System.DateTime newRuleDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=3)]
        public string newRuleReason;
        
        public DefinedRuleEditRequest() {
        }
        
        public DefinedRuleEditRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long NodeID, long RuleID, System.DateTime newRuleDate, string newRuleReason) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.RuleID = RuleID;
            this.newRuleDate = newRuleDate;
            this.newRuleReason = newRuleReason;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleEditResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleEditResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool DefinedRuleEditResult;
        
        public DefinedRuleEditResponse() {
        }
        
        public DefinedRuleEditResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool DefinedRuleEditResult) {
            this.OTAuthentication = OTAuthentication;
            this.DefinedRuleEditResult = DefinedRuleEditResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleGetAll", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleGetAllRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        public DefinedRuleGetAllRequest() {
        }
        
        public DefinedRuleGetAllRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long NodeID) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleGetAllResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleGetAllResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("DefinedRuleGetAllResult", IsNullable=true)]
        public WebServices.Cws.SecurityClearance.RMSecDefinedRule[] DefinedRuleGetAllResult;
        
        public DefinedRuleGetAllResponse() {
        }
        
        public DefinedRuleGetAllResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecDefinedRule[] DefinedRuleGetAllResult) {
            this.OTAuthentication = OTAuthentication;
            this.DefinedRuleGetAllResult = DefinedRuleGetAllResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleRemove", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleRemoveRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long NodeID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=1)]
        public long RuleID;
        
        public DefinedRuleRemoveRequest() {
        }
        
        public DefinedRuleRemoveRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long NodeID, long RuleID) {
            this.OTAuthentication = OTAuthentication;
            this.NodeID = NodeID;
            this.RuleID = RuleID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DefinedRuleRemoveResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class DefinedRuleRemoveResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public bool DefinedRuleRemoveResult;
        
        public DefinedRuleRemoveResponse() {
        }
        
        public DefinedRuleRemoveResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, bool DefinedRuleRemoveResult) {
            this.OTAuthentication = OTAuthentication;
            this.DefinedRuleRemoveResult = DefinedRuleRemoveResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemSec", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetItemSecRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        
        public GetItemSecRequest() {
        }
        
        public GetItemSecRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long nodeID) {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemSecResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetItemSecResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.SecurityClearance.RMSecClearanceInfo GetItemSecResult;
        
        public GetItemSecResponse() {
        }
        
        public GetItemSecResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecClearanceInfo GetItemSecResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetItemSecResult = GetItemSecResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemSuppMarks", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetItemSuppMarksRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public long nodeID;
        
        public GetItemSuppMarksRequest() {
        }
        
        public GetItemSuppMarksRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, long nodeID) {
            this.OTAuthentication = OTAuthentication;
            this.nodeID = nodeID;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetItemSuppMarksResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetItemSuppMarksResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetItemSuppMarksResult", IsNullable=true)]
        public WebServices.Cws.SecurityClearance.RMSecSuppMarkInfo[] GetItemSuppMarksResult;
        
        public GetItemSuppMarksResponse() {
        }
        
        public GetItemSuppMarksResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecSuppMarkInfo[] GetItemSuppMarksResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetItemSuppMarksResult = GetItemSuppMarksResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecSetting", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetSecSettingRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        public GetSecSettingRequest() {
        }
        
        public GetSecSettingRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecSettingResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetSecSettingResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        public WebServices.Cws.SecurityClearance.RMSecSettingInfo GetSecSettingResult;
        
        public GetSecSettingResponse() {
        }
        
        public GetSecSettingResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecSettingInfo GetSecSettingResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetSecSettingResult = GetSecSettingResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSupportedSubTypes", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetSupportedSubTypesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        public GetSupportedSubTypesRequest() {
        }
        
        public GetSupportedSubTypesRequest(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication) {
            this.OTAuthentication = OTAuthentication;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSupportedSubTypesResponse", WrapperNamespace="urn:RMSecManagement.service.livelink.alravia.com", 
        IsWrapped=true)]
    internal class GetSupportedSubTypesResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:api.ecm.alravia.com")]
        public WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:RMSecManagement.service.livelink.alravia.com", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("GetSupportedSubTypesResult", IsNullable=true)]
        public WebServices.Cws.SecurityClearance.RMSecSupportedSubType[] GetSupportedSubTypesResult;
        
        public GetSupportedSubTypesResponse() {
        }
        
        public GetSupportedSubTypesResponse(WebServices.Cws.SecurityClearance.OTAuthentication OTAuthentication, WebServices.Cws.SecurityClearance.RMSecSupportedSubType[] GetSupportedSubTypesResult) {
            this.OTAuthentication = OTAuthentication;
            this.GetSupportedSubTypesResult = GetSupportedSubTypesResult;
        }
    }
}
