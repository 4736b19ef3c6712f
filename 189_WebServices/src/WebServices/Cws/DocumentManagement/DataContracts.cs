// The DocumentManagement proxy's data types that the shipped proxy files name and the generated remainder (not shipped)
// held: written for the build in the proxy's style, with the members the connector reads and sets.
#pragma warning disable 1591

namespace WebServices.Cws.DocumentManagement {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:api.ecm.alravia.com")]
    public class OTAuthentication {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string AuthenticationToken { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Attachment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PageHandle))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChunkedOperationContext))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="ServiceDataObject", Namespace="urn:Core.service.livelink.alravia.com")]
    public abstract class ServiceDataObject1 {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class Attachment : ServiceDataObject1 {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class PageHandle : ServiceDataObject1 {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class ChunkedOperationContext : ServiceDataObject1 {
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Node))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NodeContainerInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NodePermissions))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NodeVersionInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Version))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Metadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AttributeGroup))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AttributeGroupDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Attribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DataValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CategoryInheritance))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CollectionItem))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NodePosition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NodeRight))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NodeRights))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportResult))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public abstract class ServiceDataObject {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class Node : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<int> Catalog { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public NodeContainerInfo ContainerInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public Metadata Metadata { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Nickname { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public long ParentID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public NodePermissions Permissions { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public NodeVersionInfo VersionInfo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public long VolumeID { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodeContainerInfo : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ChildCount { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodePermissions : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool AddItemsPermission { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool DeletePermission { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool SeeContentsPermission { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool SeePermission { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodeVersionInfo : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool AdvancedVersionControl { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long VersionNum { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Versions", Order=2)]
        public Version[] Versions { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class Version : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FileName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string FileType { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long VerMajor { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long VerMinor { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class Metadata : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute("AttributeGroups", Order=0)]
        public AttributeGroup[] AttributeGroups { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class AttributeGroup : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Key { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", Order=3)]
        public DataValue[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class AttributeGroupDefinition : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute("Attributes", Order=0)]
        public Attribute[] Attributes { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long ID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Key { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SetAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BooleanAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DateAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IntegerAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MultiLineAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RealAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringAttribute))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UserAttribute))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class Attribute : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string DisplayName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Key { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public System.Nullable<int> MaxValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<int> MinValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public System.Nullable<bool> Required { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class SetAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute("Attributes", Order=0)]
        public Attribute[] Attributes { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class BooleanAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=0)]
        public System.Nullable<bool>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class DateAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<bool> ShowTime { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ValidValues", IsNullable=true, Order=1)]
        public System.Nullable<System.DateTime>[] ValidValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=2)]
        public System.Nullable<System.DateTime>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class IntegerAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute("ValidValues", IsNullable=true, Order=0)]
        public System.Nullable<long>[] ValidValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=1)]
        public System.Nullable<long>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class MultiLineAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<int> Columns { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public System.Nullable<int> Rows { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", Order=2)]
        public string[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class RealAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute("ValidValues", IsNullable=true, Order=0)]
        public System.Nullable<double>[] ValidValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=1)]
        public System.Nullable<double>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class StringAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<int> DisplayLength { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public System.Nullable<int> MaxLength { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ValidValues", Order=2)]
        public string[] ValidValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", Order=3)]
        public string[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class UserAttribute : Attribute {
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public System.Nullable<bool> AllowGroups { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ValidValues", IsNullable=true, Order=1)]
        public System.Nullable<long>[] ValidValues { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=2)]
        public System.Nullable<long>[] Values { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BooleanValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DateValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IntegerValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RealValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RowValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TableValue))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public abstract class DataValue : ServiceDataObject {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Description { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Key { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class BooleanValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=0)]
        public System.Nullable<bool>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class DateValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=0)]
        public System.Nullable<System.DateTime>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class IntegerValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=0)]
        public System.Nullable<long>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class RealValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", IsNullable=true, Order=0)]
        public System.Nullable<double>[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class StringValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", Order=0)]
        public string[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class RowValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", Order=0)]
        public DataValue[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:Core.service.livelink.alravia.com")]
    public class TableValue : DataValue {
        [System.Xml.Serialization.XmlElementAttribute("Values", Order=0)]
        public RowValue[] Values { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class CategoryItemsUpgradeInfo {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class CompoundDocRelease {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class CopyOptions {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class GetNodesInContainerOptions {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class MetadataLanguage {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class MoveOptions {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class MultilingualMetadata {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodeAuditRecord {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodePageResult {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodePageSpecification {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class NodeRightUpdateInfo {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class PagedNodeAuditData {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class RightOperation {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:DocMan.service.livelink.alravia.com")]
    public class RightPropagation {
    }
}

#pragma warning restore 1591
