// Stand-in for the records system's COM SDK type library: the enumerations the connector names.
namespace Interop.TRIMSDK
{
    public enum btyBaseObjectTypes { btyUnknown, btyLocation, btyRecord, btyWorkflow }
    public enum ctContactType { ctAddressee, ctAuthor, ctClient, ctOther, ctRepresentative, ctCustom1, ctCustom2, ctCustom3, ctCustom4, ctCustom5, ctCustom6, ctCustom7, ctCustom8, ctCustom9, ctCustom10 }
    public enum dxRecordAccess { dxViewDocument, dxViewRecord, dxUpdateDocument, dxUpdateMetadata, dxModifyAccess, dxDeleteRecord, dxAddContents }
    public enum asAccessControlSettings { asInherited, asPrivate, asPublic }
    public enum cpClassificationPurpose { cpRecordSelection, cpForRecordCreation }
    public enum atAddressTypes { atPostal, atStreet }
    public enum rtRenditionType { rtLongevity, rtMultimedia, rtNativeMail, rtOther1 }
    public enum rrRecordRelationship { rrIsRelatedTo, rrIsAltIn, rrIsAttachmentOf, rrRedactionOf, rrCustom1 }
    public enum rfRecordTypeFilter { rfAll, rfAllForCreate, rfElectronicForCreate, rfFolderToCreate, rfFolderToCreateElectronic }
    public enum gnGender { gnUnknown, gnUnspecified, gnMale, gnFemale }
    public enum rlRecordLocationType { rlContact }
    public enum ptLocationPurpose { ptWorkflowAssignee }
    public enum ufUserFieldFormats { ufString, ufNumber, ufBoolean, ufDate, ufDatetime, ufDecimal, ufText, ufCurrency, ufObject }
    public enum ttTrayType { ttDocuments, ttContainers }
    public enum nuNotesUpdateType { nuAppendWithNewLine, nuAppendWithUserStamp }
    public enum prmUserPermissions { prmRecordAdminRestricted }
    public enum lsRecLocSubTypes { lsUnknown }
    public enum wasActivityStates { wasReadyToStart }
    public enum sdStringDisplayType { sdDefault }
    public enum lcLocationType { lcUnspecified, lcPerson, lcOrganization }
    public enum sfSearchFilterTypes { sfRecordType }
}
