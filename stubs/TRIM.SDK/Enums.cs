// Stand-in for the records system's .NET SDK (TRIM.SDK): the enumerations its callers (209) name.
namespace Ez.Common { internal static class NamespaceMarker { } }

namespace TRIM.SDK
{
    public enum BaseObjectTypes { Unknown, Record, Location, RecordType, Classification, ActionDef, LookupSet, SavedSearch, Schedule, SecurityCaveat, SecurityLevel, Workflow, WorkflowTemplate, FieldDefinition }
    public enum ClientAuthenticationMechanism { Integrated, Explicit, Adfs, GoogleApps, OpenIdConnect }
    public enum RecordBehaviour { Document, Container }
    public enum RecordAccess { ViewDocument, ViewRecord, UpdateDocument, UpdateMetadata, ModifyAccess, DeleteRecord, AddContents }
    public enum AccessControlSettings { Inherited, Private, Public }
    public enum AddressTypes { Postal, Delivery }
    public enum Gender { Unknown, Male, Female, NotApplicable }
    public enum ContactType { Author, Addressee, Client, Representative, Other, OtherContact, Custom1, Custom2, Custom3, Custom4, Custom5, Custom6, Custom7, Custom8, Custom9, Custom10 }
    public enum RecordRelationshipType { General, Related, RelatedTo, Synonym, Attachment, ParentAttachment, AlternativeContainer, Redaction, OriginalRedacted, IsRedactedVersionOfRecord }
    public enum RecordTypeFilter { kAllRecords, kForContainers, Containers, RecordsOnly, Enabled, FilterContainers, FilterRecords, ETofRecordsOrContainers }
    public enum RenditionType { LongTermStoragePDF, Multimedia, NativeMail, OtherRendition }
    public enum SearchClauseIds
    {
        Unknown, Title, RecordTitle, RecordNumber, RecordUri, RecordType, RecordExternalDocumentNumber, RecordDateCreated, RecordDateClosed,
        RecContainerRecUri, RecContainerExRecUri, Container, Classification, ParentClassification, DocumentFileType, DocumentRecord, Disabled,
        RecordIsContainerOrDocumentOrFolder, RecordIsContainerOrFolder, CompanyName, GivenNames, Surname, IdNumber, LocationEMailAddress,
        LocationForm, LocationIDNumber, LocationIsExternal, LocationLoginName, LocationUri, WorkflowRecord, ExternalDocumentNumber2, InternalBarcode
    }
    public enum PropertyIds { Unknown, ExternalDocumentNumber2, InternalBarcode }
    public enum UserFieldFormats { String, Text, MultiLineText, Number, Decimal, Currency, Date, DateTime, Boolean, Location, Object }
    public enum ActivityStates { NotStarted, RunningActivity, Completed }
    public enum ClassificationSelectionLimit { None, ContainersAllowedForClassification, ContainersAllowedForRecordType }
    public enum EAddressType { Email }
    public enum LocationPurpose { None, WorkflowAssignee }
    public enum LocationType { Unknown, Person, Organization }
    public enum NotesUpdateType { AppendWithNewLine, AppendWithUserStamp }
    public enum RecLocSubTypes { None, ReadOnly }
    public enum RecordLocationType { Contact }
    public enum RecordStoreType { NEVER, Any }
    public enum UserPermissions { RecordAdminRestricted }
}
