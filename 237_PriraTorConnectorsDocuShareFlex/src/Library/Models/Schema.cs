/*
 * Maps a schema document: a classes root holds class, mixin and sequence definitions, classes and
 * mixins hold properties, and each property's type child describes storage and reference rules.
 * Several members are object arrays fed by multiple XmlElement attributes, so each item's runtime
 * type tells which element it came from and consumers must test types, not positions. Unmodeled
 * markup is kept in XmlElement or XmlAttribute members so it survives a read and write.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("label", Namespace = "", IsNullable = false)]
    public class Label
    {
        /// <summary>
        /// Collects every attribute of the label element, since none is mapped by name, so they
        /// round-trip unchanged.
        /// </summary>
        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr { get; set; }
        [XmlText]
        public string Value { get; set; }
    }


    [XmlRoot("labelPlural", Namespace = "", IsNullable = false)]
    public class LabelPlural
    {
        /// <summary>
        /// Same split as Label: any attributes into AnyAttr, text into Value.
        /// </summary>
        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr { get; set; }
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Holds help text with the same attribute capture as Label and LabelPlural.
    /// </summary>
    [XmlRoot("help", Namespace = "", IsNullable = false)]
    public class Help
    {
        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlRoot("readRestrictions", Namespace = "", IsNullable = false)]
    public class ReadRestrictions
    {
        /// <summary>
        /// ownerOnly children become bool items and permission children become string items in one
        /// array that keeps document order; e.g. ownerOnly then two permissions yields [true, "a",
        /// "b"].
        /// </summary>
        [XmlElement("ownerOnly", typeof(bool))]
        [XmlElement("permission", typeof(string))]
        public object[] Items { get; set; }
    }
    [XmlRoot("deleteRestrictions", Namespace = "", IsNullable = false)]
    public class DeleteRestrictions
    {
        /// <summary>
        /// Repeated permission elements, with no wrapper, collected as strings.
        /// </summary>
        [XmlElement("permission")]
        public string[] Permission { get; set; }
    }

    [XmlRoot("writeRestrictions", Namespace = "", IsNullable = false)]
    public class WriteRestrictions
    {
        /// <summary>
        /// Like ReadRestrictions, but permission items are WriteRestrictionsPermission objects so
        /// their onReferenceTarget attribute is kept.
        /// </summary>
        [XmlElement("ownerOnly", typeof(bool))]
        [XmlElement("permission", typeof(WriteRestrictionsPermission))]
        public object[] Items { get; set; }
    }

    public class WriteRestrictionsPermission
    {
        /// <summary>
        /// A missing onReferenceTarget leaves false, and the attribute is always written since
        /// there is no Specified companion.
        /// </summary>
        [XmlAttribute("onReferenceTarget")]
        public bool OnReferenceTarget { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlRoot("applicationData", Namespace = "", IsNullable = false)]
    public class ApplicationData
    {
        /// <summary>
        /// Each data child becomes one Data entry, in order.
        /// </summary>
        [XmlElement("data")]
        public Data[] Data { get; set; }
    }

    [XmlRoot("data", Namespace = "", IsNullable = false)]
    public class Data
    {
        /// <summary>
        /// Catches an unmapped child element as raw XML so its content passes through without a
        /// typed model.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement Any { get; set; }

        [XmlAttribute("name", DataType = "NCName")]
        public string Name { get; set; }
    }

    [XmlRoot("mixin", Namespace = "", IsNullable = false)]
    public class Mixin
    {
        /// <summary>
        /// applicationData children become ApplicationData items and capabilities children stay raw
        /// XmlElement items, sharing one ordered array.
        /// </summary>
        [XmlElement("applicationData", typeof(ApplicationData))]
        [XmlElement("capabilities", typeof(System.Xml.XmlElement))]
        public object[] Items { get; set; }

        [XmlElement("help")]
        public Help Help { get; set; }

        [XmlElement("label")]
        public Label Label { get; set; }

        [XmlElement("labelPlural")]
        public LabelPlural LabelPlural { get; set; }

        /// <summary>
        /// property children appear directly under mixin, one Property each.
        /// </summary>
        [XmlElement("property")]
        public Property[] Properties { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [XmlRoot("property", Namespace = "", IsNullable = false)]
    public class Property
    {

        /// <summary>
        /// Eight element names feed one array; XmlSerializer records which name each item had in
        /// ItemsElementName at the same index, so Items[i] and ItemsElementName[i] must stay
        /// aligned when building a property to serialize.
        /// </summary>
        [XmlElement("applicationData", typeof(ApplicationData))]
        [XmlElement("auditReportable", typeof(AuditReportable))]
        [XmlElement("capabilities", typeof(System.Xml.XmlElement))]
        [XmlElement("default", typeof(string))]
        [XmlElement("help", typeof(Help))]
        [XmlElement("label", typeof(Label))]
        [XmlElement("readRestrictions", typeof(ReadRestrictions))]
        [XmlElement("writeRestrictions", typeof(WriteRestrictions))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        /// <summary>
        /// XmlIgnore keeps this parallel array out of the XML; it exists only as the choice
        /// identifier named on Items.
        /// </summary>
        [XmlElement("ItemsElementName")]
        [XmlIgnore()]
        public ItemsChoiceType[] ItemsElementName { get; set; }

        /// <summary>
        /// Binds to this namespace's Type class below, not System.Type.
        /// </summary>
        [XmlElement("type")]
        public Type Type { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [XmlRoot("auditReportable", Namespace = "", IsNullable = false)]
    public class AuditReportable
    {
        /// <summary>
        /// Repeated eventType elements collected as strings.
        /// </summary>
        [XmlElement("eventType")]
        public string[] EventType { get; set; }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        [XmlAttribute("storeAlways")]
        public bool StoreAlways { get; set; }

        /// <summary>
        /// XmlSerializer sets this true when storeAlways is present on read and writes storeAlways
        /// only when this is true, so setting StoreAlways alone does not emit the attribute.
        /// </summary>
        [XmlIgnore()]
        public bool StoreAlwaysSpecified { get; set; }
    }

    [XmlRoot("type", Namespace = "", IsNullable = false)]
    public class Type
    {
        /// <summary>
        /// Numeric size, defaulting to 0; null stands for an empty or nil size element.
        /// </summary>
        [XmlIgnore()]
        public int? Size { get; set; } = 0;

        /// <summary>
        /// Text proxy for Size: reading "" or nil sets null, reading "12" sets 12, and non-numeric
        /// text makes int.Parse throw. Writing emits Size's digits, or a nil element when Size is
        /// null. If the element is absent the setter never runs, so Size keeps its default 0.
        /// </summary>
        [XmlElement("size", IsNullable = true)]
        public string SizeAsText
        {
            get { return Size?.ToString() ?? null; }
            set { Size = string.IsNullOrEmpty(value) ? (int?) null : int.Parse(value); }
        }

        [XmlElement("regex")]
        public string Regex { get; set; }

        [XmlElement("aclConferring")]
        public string AclConferring { get; set; }

        [XmlElement("lockConferring")]
        public string LockConferring { get; set; }

        [XmlElement("uniquePropOnReferenceSharers")]
        public string UniquePropOnReferenceSharers { get; set; }

        [XmlElement("noCycles")]
        public string NoCycles { get; set; }

        [XmlElement("ancestor")]
        public string Ancestor { get; set; }

        [XmlElement("pathToFirstClass")]
        public string PathToFirstClass { get; set; }

        [XmlElement("eventScope")]
        public string EventScope { get; set; }

        /// <summary>
        /// Numeric bounds, precision and scale are kept as raw text; nothing here parses or checks
        /// them.
        /// </summary>
        [XmlElement("minValue")]
        public string MinValue { get; set; }

        [XmlElement("maxValue")]
        public string MaxValue { get; set; }

        [XmlElement("precision")]
        public string Precision { get; set; }

        [XmlElement("scale")]
        public string Scale { get; set; }

        /// <summary>
        /// autoIncrement elements repeat directly under type, unlike the wrapped lists below.
        /// </summary>
        [XmlElement("autoIncrement")]
        public TypeAutoIncrement[] AutoIncrement { get; set; }

        /// <summary>
        /// menuItems wraps its item elements; with IsNullable false, null entries are left out
        /// instead of written as nil items.
        /// </summary>
        [XmlArray("menuItems")]
        [XmlArrayItem("item", typeof(TypeMenuItemsItem), IsNullable = false)]
        public TypeMenuItemsItem[] MenuItems { get; set; }

        [XmlArray("legalTargetClassOrMixin")]
        [XmlArrayItem("legalTarget", typeof(TypeLegalTargetClassOrMixinLegalTarget), IsNullable = false)]
        public TypeLegalTargetClassOrMixinLegalTarget[] LegalTargetClassOrMixin { get; set; }

        /// <summary>
        /// These three action lists each have their own wrapper element with action text items;
        /// vetoWithoutWhatIReference, by contrast, repeats unwrapped with an action child.
        /// </summary>
        [XmlArray("alsoIncludeReferenceTargets")]
        [XmlArrayItem("action", typeof(Action))]
        public Action[] AlsoIncludeReferenceTargets { get; set; }

        [XmlArray("alsoIncludeReferenceHolder")]
        [XmlArrayItem("action", typeof(Action))]
        public Action[] AlsoIncludeReferenceHolder { get; set; }

        [XmlElement("vetoWithoutWhatIReference")]
        public TypeVetoWithoutWhatIReference[] VetoWithoutWhatIReference { get; set; }

        [XmlArray("vetoWhileAnythingReferencesMe")]
        [XmlArrayItem("action", typeof(Action))]
        public Action[] VetoWhileAnythingReferencesMe { get; set; }

        /// <summary>
        /// Repeated schema elements, each described only by type, src and start attributes.
        /// </summary>
        [XmlElement("schema")]
        public TypeSchema[] Schema { get; set; }

        [XmlAttribute("dstype")]
        public string Dstype { get; set; }

        [XmlAttribute("basetype")]
        public string Basetype { get; set; }
    }

    /// <summary>
    /// No element name is set here; the action name comes from the XmlArrayItem attributes that use
    /// this class.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = true)]
    public class Action
    {

        [XmlText]
        public string Value { get; set; }
    }

    public class TypeAutoIncrement
    {
        /// <summary>
        /// enabled is kept as a string, so any attribute text is accepted as is.
        /// </summary>
        [XmlAttribute("enabled")]
        public string Enabled { get; set; }
    }

    public class TypeMenuItemsItem
    {
        /// <summary>
        /// Menu item label, help and plural label are plain strings here, unlike the
        /// attribute-carrying Label and Help classes.
        /// </summary>
        [XmlElement("label")]
        public string Label { get; set; }

        [XmlElement("help")]
        public string Help { get; set; }

        [XmlElement("labelPlural")]
        public string LabelPlural { get; set; }

        [XmlElement("value")]
        public string Value { get; set; }
    }

    public class TypeLegalTargetClassOrMixinLegalTarget
    {

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    public class TypeVetoWithoutWhatIReference
    {
        [XmlElement("action")]
        public string Action { get; set; }
    }


    public class TypeSchema
    {
        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("src")]
        public string Src { get; set; }

        [XmlAttribute("start")]
        public string Start { get; set; }
    }

    [XmlRoot("class", Namespace = "", IsNullable = false)]
    public class Class
    {
        /// <summary>
        /// Nine element kinds share one array in document order, so labels, mixins, properties and
        /// restrictions come back interleaved as written; filter by item type to find, for example,
        /// all Property entries.
        /// </summary>
        [XmlElement("applicationData", typeof(ApplicationData))]
        [XmlElement("classType", typeof(ClassType))]
        [XmlElement("deleteRestrictions", typeof(DeleteRestrictions))]
        [XmlElement("help", typeof(Help))]
        [XmlElement("label", typeof(Label))]
        [XmlElement("labelPlural", typeof(LabelPlural))]
        [XmlElement("mixin", typeof(Mixin))]
        [XmlElement("property", typeof(Property))]
        [XmlElement("readRestrictions", typeof(ReadRestrictions))]
        public object[] Items { get; set; }

        /// <summary>
        /// capabilities is not among the Items choices, so it binds only to this typed member.
        /// </summary>
        [XmlElement("capabilities")]
        public ClassCapabilities Capabilities { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [XmlRoot("classType", Namespace = "", IsNullable = false)]
    public class ClassType
    {
        /// <summary>
        /// Captures an unmapped child element alongside the typed mixin list.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement Any { get; set; }

        [XmlElement("mixin", typeof(Mixin))]
        public Mixin[] Mixins { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [XmlRoot("capabilities", Namespace = "", IsNullable = false)]
    public class ClassCapabilities
    {
        /// <summary>
        /// Keeps an unmapped capability element as raw XML next to the two typed ones.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement Any { get; set; }

        /// <summary>
        /// Element text must be an xsd:boolean such as true or false; other text fails
        /// deserialization.
        /// </summary>
        [XmlElement("schemaPermanent")]
        public ClassCapability<bool> SchemaPermanent { get; set; }

        [XmlElement("directExpungeEligible")]
        public ClassCapability<bool> DirectExpungeEligible { get; set; }
    }

    public class ClassCapability<T>
    {
        /// <summary>
        /// The whole element text is parsed as T, so T has to be a type XmlSerializer can read from
        /// text.
        /// </summary>
        [XmlText]
        public T Value { get; set; }
    }

    [XmlRoot("sequence", Namespace = "", IsNullable = false)]
    public class Sequence
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// initial is a long and increment an int; absent attributes leave 0, and both are always
        /// written.
        /// </summary>
        [XmlAttribute("initial")]
        public long Initial { get; set; }

        [XmlAttribute("increment")]
        public int Increment { get; set; }
    }

    [XmlRoot("classes", Namespace = "", IsNullable = false)]
    public class Classes
    {

        /// <summary>
        /// Top-level class, mixin and sequence entries share one array in document order.
        /// </summary>
        [XmlElement("class", typeof(Class))]
        [XmlElement("mixin", typeof(Mixin))]
        [XmlElement("sequence", typeof(Sequence))]
        public object[] Items { get; set; }

        [XmlAttribute("generationId")]
        public string GenerationId { get; set; }

        [XmlAttribute("schemaID")]
        public string SchemaID { get; set; }

        [XmlAttribute("schemaDocVersion")]
        public int SchemaDocVersion { get; set; }

        /// <summary>
        /// Set true on read when schemaDocVersion is present; when false the attribute is not
        /// written.
        /// </summary>
        [XmlIgnore()]
        public bool SchemaDocVersionSpecified { get; set; }

        [XmlAttribute("schemaFormatVersion")]
        public int SchemaFormatVersion { get; set; }

        /// <summary>
        /// Same rule for schemaFormatVersion.
        /// </summary>
        [XmlIgnore()]
        public bool SchemaFormatVersionSpecified { get; set; }

        /// <summary>
        /// Typed as anyURI but held as a plain string.
        /// </summary>
        [XmlAttribute("rnc", DataType = "anyURI")]
        public string Rnc { get; set; }
    }
}
