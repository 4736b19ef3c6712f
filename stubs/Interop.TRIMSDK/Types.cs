// Stand-in for the records system's COM type library (not served): the COM object types that 126's own interop interfaces
// (src/Interop/**, compiled into this assembly) name. Each object type is an interface over its I-interface, as the type
// library's classes are; TrimObject (TrimObject.cs) implements them, reading and saving the values through the workgroup
// server's JSON calls (stubs/TRIM.SDK's Database, stubs/TrimWorkgroupService serves them on 127.0.0.1).
using System.Collections;

namespace Interop.TRIMSDK
{
    public enum btyBaseObjectTypes { btyUnknown, btyRecord, btyLocation, btyRecordType, btyClassification, btyActionDef, btyLookupSet, btySavedSearch, btySchedule, btySecurityCaveat, btySecurityLevel, btyWorkflow, btyWorkflowTemplate, btyFieldDefinition }
    public enum ctContactType { ctAuthor, ctAddressee, ctClient, ctRepresentative, ctOther, ctCustom1, ctCustom2, ctCustom3, ctCustom4, ctCustom5, ctCustom6, ctCustom7, ctCustom8, ctCustom9, ctCustom10 }
    public enum dxRecordAccess { dxViewDocument, dxViewRecord, dxUpdateDocument, dxUpdateMetadata, dxModifyAccess, dxDeleteRecord, dxAddContents }
    public enum asAccessControlSettings { asInherited, asPrivate, asPublic }
    public enum atAddressTypes { atPostal, atStreet }
    public enum cpClassificationPurpose { cpRecordSelection, cpForRecordCreation }

    public interface Database : IDatabase { }
    /// <summary>The database object: the type library's Database in each of its versions.</summary>
    public interface DatabaseObject : Database, Interop.TRIMSDK82.Database { }
    public interface Record : IRecord { }
    public interface Location : ILocation { }
    public interface Locations : ILocations, IEnumerable { }
    public interface LookupSet : ILookupSet { }
    public interface PropertyDef : IPropertyDef { }
    public interface RecRenditions : IRecRenditions, IEnumerable { }
    public interface ActionDef : IActionDef { }
    public interface Classification : IClassification { }
    public interface Classifications : IClassifications, IEnumerable { }

    public enum bhRecordBehaviour { bhDocument, bhContainer }
    public enum etEAddressType { etMail, etWeb }

    public interface IRecordType
    {
        string Name { get; set; }
        object Uri { get; }
        bool AllowReplace { get; set; }
        bool AllowVersions { get; set; }
        tsUseStoreType StoreType { get; set; }
        bhRecordBehaviour UsualBehaviour { get; set; }
        FieldDefinitions UserFields();
    }
    public interface RecordType : IRecordType { }
    public interface RecordTypes : IEnumerable
    {
        int Count { get; }
        RecordType Item(int Index);
        void SelectAll();
        void SetFilter(rfRecordTypeFilter Filter);
        RecordType ChooseOneUI(int ParentHWND);
    }
    public interface IRecordSearch
    {
        string Name { get; set; }
        object Uri { get; }
        int ErrorCode { get; }
        string ErrorMessage { get; }
        void Start();
        void And();
        void Or();
        void FilterClear(sfSearchFilterTypes FilterType);
        void FilterFileTypes(string FileTypes);
        void FilterRecordType(RecordType RecordType, bool Include);
        void AddBarcodeClause(string Barcode, bool Internal = false);
        void AddClassificationClause(Classification Classification);
        void AddContainedWithinAltClause(Record Container, bool IncludeAll);
        void AddContainedWithinClause(Record Container);
        void AddDateClosedClause(DateTime From, DateTime To);
        void AddDateCreatedClause(DateTime From, DateTime To);
        void AddExternalIDClause(string From, string To);
        void AddRecordNumberClause(string Number);
        void AddTitleWordClause(string Words);
        void AddTrayClause(ttTrayType Tray);
        void AddUrisClause(string Uris);
        void AddUserFieldClause(FieldDefinition Field, object Value, object ValueTo = null);
        bool EditQueryUI(int ParentHWND);
        Record GetNext();
        Records GetRecords();
    }
    public interface RecordSearch : IRecordSearch { }
    public interface RecordSearches : IEnumerable
    {
        RecordSearch ChooseOneUI(int ParentHWND);
    }
    public interface Records : IEnumerable
    {
        int Count { get; }
        Record Item(int Index);
        Record Next();
        void SelectContentsOf(Record Container);
        void SelectFavorites();
        Record ChooseOneUI(int ParentHWND);
    }
    public interface ActionDefs : IEnumerable
    {
        void SelectAll();
        ActionDef ChooseOneUI(int ParentHWND);
    }
    public interface FieldDefinition
    {
        string Name { get; set; }
        object Uri { get; }
        bool Enabled { get; set; }
        ufUserFieldFormats Format { get; set; }
        int Length { get; set; }
        LookupSet LookupSet { get; set; }
        btyBaseObjectTypes ObjectType { get; set; }
    }
    public interface FieldDefinitions : IEnumerable
    {
        int Count { get; }
        FieldDefinition Item(int Index);
    }
    public interface Field { }
    public interface LookupSets : IEnumerable
    {
        LookupSet ChooseOneUI(int ParentHWND);
    }
    public interface ISchedule
    {
        string Name { get; set; }
        object Uri { get; }
    }
    public interface Schedule : ISchedule { }
    public interface Schedules : IEnumerable
    {
        Schedule ChooseOneUI(int ParentHWND);
    }
    public interface ISecurityCaveat
    {
        string Name { get; set; }
        object Uri { get; }
    }
    public interface SecurityCaveat : ISecurityCaveat { }
    public interface SecurityCaveats : IEnumerable
    {
        int Count { get; }
        SecurityCaveat Item(int Index);
        void SelectAll();
        SecurityCaveats ChooseManyUI(int ParentHWND);
    }
    public interface ISecurityLevel
    {
        string Name { get; set; }
        object Uri { get; }
    }
    public interface SecurityLevel : ISecurityLevel { }
    public interface SecurityLevels : IEnumerable
    {
        void SelectAll();
        SecurityLevel ChooseOneUI(int ParentHWND);
    }
    public interface Workflow
    {
        string Name { get; set; }
        object Uri { get; }
        string JobNumber { get; set; }
        int ErrorCode { get; }
        string ErrorMessage { get; }
        int ActivityCount { get; }
        Activity GetActivity(int Index);
        WkfDocuments WkfDocuments { get; }
        void Save();
    }
    public interface WkfDocuments : IEnumerable
    {
        void NewReference(Record Record);
    }
    public interface Workflows : IEnumerable
    {
        int Count { get; }
        Workflow Item(int Index);
        void Start();
        void SelectByWorkflowRecords(Record Record);
    }
    public interface IWorkflowTemplate
    {
        string Name { get; set; }
        object Uri { get; }
        Workflow NewWorkflow(Record ReferenceDocument);
    }
    public interface WorkflowTemplate : IWorkflowTemplate { }
    public interface WorkflowTemplates : IEnumerable
    {
        WorkflowTemplate ChooseOneUI(int ParentHWND);
    }
    public interface Activity
    {
        string Name { get; set; }
        Location AssignedTo { get; set; }
        wasActivityStates State { get; set; }
        void Save();
    }
    public interface RecRendition { }
    public interface RecRelationship
    {
        Record RelatedRecord { get; set; }
        rrRecordRelationship RelationType { get; set; }
    }
    public interface RecRelationships : IEnumerable
    {
        int Count { get; }
        RecRelationship Item(int Index);
    }
    public interface RecLocations : IEnumerable
    {
        int Count { get; }
        RecLocation Item(int Index);
    }
    public interface RecLocation
    {
        rlRecordLocationType RecLocType { get; set; }
        ctContactType SubType { get; set; }
        Location Location { get; set; }
    }
    public interface LocAddress
    {
        atAddressTypes AddressType { get; set; }
        string AddressLines { get; set; }
        string City { get; set; }
        string Country { get; set; }
        string Postcode { get; set; }
        string State { get; set; }
        string Suburb { get; set; }
    }
    public interface LocAddresses : IEnumerable
    {
        LocAddress New();
    }
    public interface LocEAddresses : IEnumerable
    {
        LocEAddress New();
    }
    public interface LocEAddress
    {
        string EAddress { get; set; }
        etEAddressType EAddressType { get; set; }
    }
    public interface CdsLookupItems : IEnumerable
    {
        LookupItem ChooseOneUI(int ParentHWND);
    }
    public interface LookupItem
    {
        string Name { get; set; }
    }
}

namespace Interop.TRIMSDK82
{
    public interface Database : IDatabase { }
    public interface InputDocument : IInputDocument { }
    public interface Classification : Interop.TRIMSDK.Classification { }
    public interface Classifications : IClassifications, Interop.TRIMSDK.Classifications { }
    public interface LookupSet : ILookupSet { }
    public interface LookupItems : System.Collections.IEnumerable
    {
        string SearchString { get; set; }
        Interop.TRIMSDK.LookupItem ChooseOneUI(int ParentHWND);
    }
}

namespace Interop.TRIMSDK92
{
    public interface Classification : IClassification, Interop.TRIMSDK.Classification { }
    public interface PlnOnlyRecordTypes : System.Collections.IEnumerable
    {
        int Count { get; }
        PlnOnlyRecordType Item(int Index);
    }
    public interface PlnOnlyRecordType
    {
        Interop.TRIMSDK.RecordType RecordType { get; set; }
    }
}
