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
    public interface Record : IRecord { }
    public interface Location : ILocation { }
    public interface Locations : ILocations, IEnumerable { }
    public interface LookupSet : ILookupSet { }
    public interface PropertyDef : IPropertyDef { }
    public interface RecRenditions : IRecRenditions, IEnumerable { }
    public interface ActionDef : IActionDef { }
    public interface Classification : IClassification { }
    public interface Classifications : IClassifications, IEnumerable { }

    public interface IRecordType { }
    public interface RecordType : IRecordType { }
    public interface RecordTypes : IEnumerable { }
    public interface IRecordSearch { }
    public interface RecordSearch : IRecordSearch { }
    public interface RecordSearches : IEnumerable { }
    public interface Records : IEnumerable { }
    public interface ActionDefs : IEnumerable { }
    public interface FieldDefinition { }
    public interface Field { }
    public interface LookupSets : IEnumerable { }
    public interface Schedule { }
    public interface Schedules : IEnumerable { }
    public interface SecurityCaveat { }
    public interface SecurityCaveats : IEnumerable { }
    public interface SecurityLevel { }
    public interface SecurityLevels : IEnumerable { }
    public interface Workflow { }
    public interface Workflows : IEnumerable { }
    public interface WorkflowTemplate { }
    public interface WorkflowTemplates : IEnumerable { }
    public interface Activity { }
    public interface RecRendition { }
    public interface RecRelationship { }
    public interface RecRelationships : IEnumerable { }
    public interface RecLocations : IEnumerable { }
    public interface LocAddress { }
    public interface LocAddresses : IEnumerable { }
    public interface LocEAddresses : IEnumerable { }
    public interface CdsLookupItems : IEnumerable { }
}

namespace Interop.TRIMSDK82
{
    public interface Database : IDatabase, Interop.TRIMSDK.Database { }
    public interface Classification : Interop.TRIMSDK.Classification { }
    public interface Classifications : IClassifications, Interop.TRIMSDK.Classifications { }
    public interface LookupSet : ILookupSet, Interop.TRIMSDK.LookupSet { }
    public interface LookupItems : System.Collections.IEnumerable { }
}

namespace Interop.TRIMSDK92
{
    public interface Classification : IClassification, Interop.TRIMSDK.Classification { }
    public interface PlnOnlyRecordTypes : System.Collections.IEnumerable { }
}
