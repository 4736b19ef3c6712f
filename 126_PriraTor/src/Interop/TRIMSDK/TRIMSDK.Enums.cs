/*
 * Defines integer-backed enumerations whose members carry the numeric codes a COM type library
 * uses, so managed code can pass and read option, relationship, permission and type codes across
 * COM calls. Every enum carries a GuidAttribute and a TypeIdentifierAttribute with the same scope
 * GUID and its own full name, which lets the runtime treat it as equivalent to a same-named type
 * declared in another assembly. Only the number crosses the COM boundary, so each member's value
 * must stay exactly as written, while renaming a member affects managed code alone. No enum is
 * marked Flags, and several have gaps or out-of-order values, so treat each value as one code, not
 * a bit mask or a range.
 */
namespace Interop.TRIMSDK {
    
    
    /// <summary>
    /// Type equivalence rests on the scope GUID and the identifier string below, not on the C#
    /// name, so renaming the enum or namespace without matching the identifier breaks equivalence.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("8A354502-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.tsUseStoreType")]
    public enum tsUseStoreType {
        
        /// <summary>
        /// A zero-initialized field or default(tsUseStoreType) reads as tsNoStore, not tsUseDefault
        /// (2), so an unset option means no store unless it is assigned.
        /// </summary>
        tsNoStore = 0,
        
        tsUseStore = 1,
        
        tsUseDefault = 2,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A354778-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.rfRecordTypeFilter")]
    public enum rfRecordTypeFilter {
        
        /// <summary>
        /// rfAll is 0, so default(rfRecordTypeFilter) applies no filtering until a specific filter
        /// value is assigned.
        /// </summary>
        rfAll = 0,
        
        rfElectronic = 1,
        
        rfAllForCreate = 2,
        
        rfElectronicForCreate = 3,
        
        rfAllForCreateNoManual = 4,
        
        rfElectronicForCreateNoManual = 5,
        
        rfSuitableForNumberingBy = 6,
        
        rfForRecordSearch = 7,
        
        rfOdmaCreateDirect = 8,
        
        rfFolderToCreate = 9,
        
        rfFolderToCreateElectronic = 10,
        
        rfRecordWithinClassification = 11,
        
        rfRecordWithinClassificationElectronic = 12,
        
        rfDefaultForBlueprint = 13,
        
        rfCreateFromBlueprint = 14,
    }
    
    /// <summary>
    /// Member names overlap with ptLocationPurpose but the numbers differ: rlHome is 1 while ptHome
    /// is 2, and rlContact is 4 while ptContact is 1. Converting between the two enums with an
    /// integer cast therefore picks the wrong member; map them by name instead.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("8A354770-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.rlRecordLocationType")]
    public enum rlRecordLocationType {
        
        rlCurrent = 0,
        
        rlHome = 1,
        
        rlOwner = 2,
        
        rlCreator = 3,
        
        rlContact = 4,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A3547F6-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.gnGender")]
    public enum gnGender {
        
        /// <summary>
        /// gnUnknown (0) and gnUnspecified (9) are distinct codes; a zero-initialized value is
        /// gnUnknown, never gnUnspecified.
        /// </summary>
        gnUnknown = 0,
        
        gnMale = 1,
        
        gnFemale = 2,
        
        /// <summary>
        /// The custom slots gnCustom1 to gnCustom6 are contiguous from 3 to 8, so gnCustom1 + (n -
        /// 1) yields slot n.
        /// </summary>
        gnCustom1 = 3,
        
        gnCustom2 = 4,
        
        gnCustom3 = 5,
        
        gnCustom4 = 6,
        
        gnCustom5 = 7,
        
        gnCustom6 = 8,
        
        gnUnspecified = 9,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A354774-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.rrRecordRelationship")]
    public enum rrRecordRelationship {
        
        rrIsRelatedTo = 0,
        
        /// <summary>
        /// Value 2 has no member, so (rrRecordRelationship)2 prints as "2" and Enum.IsDefined
        /// returns false for it.
        /// </summary>
        rrIsTempCopy = 1,
        
        rrIsRootPart = 3,
        
        rrDoesSupersede = 4,
        
        rrIsInSeries = 5,
        
        rrIsAttachmentOf = 6,
        
        rrIsVersion = 7,
        
        rrIsAltIn = 8,
        
        /// <summary>
        /// rrCustom1 to rrCustom10 run contiguously from 9 to 18, so offset arithmetic works here:
        /// rrCustom1 + 4 is 13, which is rrCustom5.
        /// </summary>
        rrCustom1 = 9,
        
        rrCustom2 = 10,
        
        rrCustom3 = 11,
        
        rrCustom4 = 12,
        
        rrCustom5 = 13,
        
        rrCustom6 = 14,
        
        rrCustom7 = 15,
        
        rrCustom8 = 16,
        
        rrCustom9 = 17,
        
        rrCustom10 = 18,
        
        /// <summary>
        /// The values after the custom block continue from 19, so a range check of 9 to 18 isolates
        /// exactly the custom relationships.
        /// </summary>
        rrRedactionOf = 19,
        
        rrDerivedFrom = 20,
        
        rrContainsClause = 21,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A354777-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.rtRenditionType")]
    public enum rtRenditionType {
        
        /// <summary>
        /// Value 0 makes rtDsignature the default of an unassigned rtRenditionType field.
        /// </summary>
        rtDsignature = 0,
        
        rtOcr = 1,
        
        rtAnnotation = 2,
        
        rtMif = 3,
        
        rtMultimedia = 4,
        
        rtNativeMail = 5,
        
        /// <summary>
        /// rtOther1 to rtOther6 are contiguous from 6 to 11.
        /// </summary>
        rtOther1 = 6,
        
        rtOther2 = 7,
        
        rtOther3 = 8,
        
        rtOther4 = 9,
        
        rtOther5 = 10,
        
        rtOther6 = 11,
        
        rtRedaction = 12,
        
        rtLongevity = 13,
        
        rtRedactable = 14,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A354780-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.ptLocationPurpose")]
    public enum ptLocationPurpose {
        
        /// <summary>
        /// ptCurrent is 0, the default. This enum's numbering differs from rlRecordLocationType
        /// even where the names match.
        /// </summary>
        ptCurrent = 0,
        
        ptContact = 1,
        
        ptHome = 2,
        
        ptOwner = 3,
        
        ptRequester = 4,
        
        ptSearchOwner = 5,
        
        ptWorkflowAssignee = 6,
        
        ptWorkflowSupervisor = 7,
        
        ptWorkflowStatsGroup = 8,
        
        ptMailRecipient = 9,
        
        ptMailRecipientSupervisor = 10,
        
        ptReplacementFor = 11,
        
        ptAddToMemberOf = 12,
        
        ptAddToBossedBy = 13,
        
        /// <summary>
        /// Value 14 is skipped between ptAddToBossedBy and ptAddToOtherOf, and 18 is skipped before
        /// ptAddToHasOthers, so casts of those integers give unnamed values.
        /// </summary>
        ptAddToOtherOf = 15,
        
        ptAddToHasMembers = 16,
        
        ptAddToBossOf = 17,
        
        ptAddToHasOthers = 19,
        
        ptProfileProvider = 20,
        
        ptAccessControl = 21,
        
        ptAddressProvider = 22,
        
        /// <summary>
        /// The ptMaintain* members are not one block: they span 23, 26 to 34, 37, 38, 40 and 41,
        /// with other purposes between them, so a numeric range test does not select them all.
        /// </summary>
        ptMaintainLocations = 23,
        
        ptNoPurpose = 24,
        
        ptLocationDirectory = 25,
        
        ptMaintainStaff = 26,
        
        ptMaintainExternal = 27,
        
        ptMaintainInternal = 28,
        
        ptMaintainContacts = 29,
        
        ptMaintainOrganizations = 30,
        
        ptMaintainUnits = 31,
        
        ptMaintainPositions = 32,
        
        ptMaintainGroups = 33,
        
        ptMaintainUnknown = 34,
        
        ptAddToDelegateOf = 35,
        
        ptAddToHasDelegates = 36,
        
        ptMaintainCommittees = 37,
        
        ptMaintainProjectTeams = 38,
        
        ptCommunicator = 39,
        
        ptMaintainVenues = 40,
        
        ptMaintainWorkgroups = 41,
        
        ptApproveAgendaItems = 42,
        
        ptMeetingVenue = 43,
        
        ptTodoAssignee = 44,
        
        ptApproveClassification = 45,
        
        ptAddToAdministeredBy = 46,
        
        ptAddToAdministratorOf = 47,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A354782-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.ufUserFieldFormats")]
    public enum ufUserFieldFormats {
        
        ufString = 0,
        
        ufNumber = 1,
        
        ufBoolean = 2,
        
        ufDate = 3,
        
        ufDatetime = 4,
        
        ufDecimal = 5,
        
        ufText = 6,
        
        ufCurrency = 7,
        
        /// <summary>
        /// Value 8 has no member, so ufObject is 9, not the next number after ufCurrency.
        /// </summary>
        ufObject = 9,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A35477B-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.ttTrayType")]
    public enum ttTrayType {
        
        ttFavorites = 0,
        
        ttWorktray = 1,
        
        ttDocuments = 2,
        
        ttContainers = 3,
        
        ttDue = 4,
        
        ttIn = 5,
        
        /// <summary>
        /// ttDueOrIn is a separate code, not a combination: ttDue | ttIn is 4 | 5 = 5, which is
        /// ttIn, not 6.
        /// </summary>
        ttDueOrIn = 6,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A3547E5-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.nuNotesUpdateType")]
    public enum nuNotesUpdateType {
        
        /// <summary>
        /// Append variants occupy 1 to 3 and prepend variants 4 to 6 in matching order, so the
        /// plain, new-line and user-stamp forms differ by 3 between the two groups. The default, 0,
        /// overwrites.
        /// </summary>
        nuOverwrite = 0,
        
        nuAppendOnly = 1,
        
        nuAppendWithNewLine = 2,
        
        nuAppendWithUserStamp = 3,
        
        nuPrependOnly = 4,
        
        nuPrependWithNewLine = 5,
        
        nuPrependWithUserStamp = 6,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A3546AE-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.prmUserPermissions")]
    public enum prmUserPermissions {
        
        /// <summary>
        /// Members are listed out of numeric order, with gaps such as 32, 35, 43, 44 and 58 absent,
        /// but no two share a value. Because they are single codes, prmRecordModify |
        /// prmRecordDelete gives 1 | 2 = 3, which is prmUnfinalize rather than a set of two
        /// permissions.
        /// </summary>
        prmRecordCreate = 0,
        
        prmRecordModify = 1,
        
        prmRecordDelete = 2,
        
        prmUnfinalize = 3,
        
        prmCreatePartFiles = 5,
        
        prmModifyAnyClass = 6,
        
        prmManageRequests = 7,
        
        prmRecordAdmin = 8,
        
        /// <summary>
        /// Values in this block are not consecutive: 60, 65, 55 and 64 follow prmRecordAdmin (8).
        /// Compare by member, never by position or ordering.
        /// </summary>
        prmRecordAdminRestricted = 60,
        
        prmRecordArchivist = 65,
        
        prmDocumentUpdate = 55,
        
        prmDocumentDelete = 64,
        
        prmAnnotateRecord = 56,
        
        prmCanSaveSearches = 57,
        
        prmRecordRelate = 62,
        
        prmRemoveRecordRelate = 71,
        
        prmAttachContacts = 25,
        
        prmRemoveContacts = 72,
        
        prmSetContainer = 73,
        
        prmChangeContainer = 74,
        
        prmRemoveFromContainer = 68,
        
        prmModifyRecordSecurity = 69,
        
        prmSetArchiveDates = 70,
        
        prmDocumentAssemblyAdmin = 75,
        
        prmAddCommunication = 81,
        
        prmManageCommunications = 82,
        
        prmCreateInternalLocation = 9,
        
        prmModifyInternalLocation = 10,
        
        prmLimitedModInternalLocation = 85,
        
        prmDeleteInternalLocation = 11,
        
        prmCreateExternalLocation = 12,
        
        prmModifyExternalLocation = 13,
        
        prmDeleteExternalLocation = 14,
        
        prmViewProfile = 15,
        
        prmModifyProfile = 16,
        
        prmRecordTypes = 21,
        
        prmLookupSets = 24,
        
        prmDefineFields = 40,
        
        prmClassificationAdmin = 17,
        
        prmApproveClassification = 86,
        
        prmScheduleAdmin = 18,
        
        prmLitigation = 27,
        
        prmSpaceAdmin = 19,
        
        prmDocumentStoreAdmin = 20,
        
        prmWordIndexing = 22,
        
        prmZipCodes = 23,
        
        prmThesaurus = 26,
        
        prmSearches = 67,
        
        prmMeetings = 77,
        
        prmMeetingContributor = 87,
        
        prmSecurityGuide = 79,
        
        prmMailTemplates = 80,
        
        prmDataCleanup = 84,
        
        prmWorkflowAdmin = 34,
        
        prmActionsAdmin = 28,
        
        prmAttachActions = 59,
        
        prmReassignActions = 29,
        
        prmRescheduleActions = 76,
        
        prmCompleteActions = 63,
        
        prmWorkflowCreate = 31,
        
        prmWorkflowCreateBlank = 66,
        
        prmWorkflowModify = 33,
        
        prmReports = 36,
        
        prmActionStats = 30,
        
        prmCalendar = 37,
        
        prmSystemOptions = 38,
        
        prmSystemCaptions = 39,
        
        prmSecurityAdmin = 41,
        
        prmBarcodeScanners = 45,
        
        prmDownloadFromScanner = 88,
        
        prmWebLayouts = 46,
        
        prmBypassViewAccess = 42,
        
        /// <summary>
        /// prmBypassAllAccess is 4 even though it is listed near the end, filling the gap between
        /// prmUnfinalize and prmCreatePartFiles.
        /// </summary>
        prmBypassAllAccess = 4,
        
        prmImportExport = 61,
        
        prmByPassLockDown = 78,
        
        prmRunSQLQuery = 83,
        
        prmCanImpersonate = 90,
        
        /// <summary>
        /// prmCanBeHome through prmCanBeAccess are contiguous from 47 to 54, but
        /// prmCanBeImpersonated is 89, so a 47 to 54 range test misses it.
        /// </summary>
        prmCanBeHome = 47,
        
        prmCanBeOwner = 48,
        
        prmCanBeCurrent = 49,
        
        prmCanBeContact = 50,
        
        prmCanBeRequestor = 51,
        
        prmCanBeAssignee = 52,
        
        prmCanBeSupervisor = 53,
        
        prmCanBeAccess = 54,
        
        prmCanBeImpersonated = 89,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A35478B-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.lsRecLocSubTypes")]
    public enum lsRecLocSubTypes {
        
        lsAtLocation = 0,
        
        lsAtHome = 1,
        
        lsInContainer = 2,
        
        lsInSpace = 3,
        
        /// <summary>
        /// lsUnknown is 4 while lcLocationType.lcUnknown is 0. A zero-initialized lsRecLocSubTypes
        /// therefore reads as lsAtLocation, not as unknown.
        /// </summary>
        lsUnknown = 4,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A3547C8-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.wasActivityStates")]
    public enum wasActivityStates {
        
        /// <summary>
        /// The default, 0, is wasNotReadyToStart.
        /// </summary>
        wasNotReadyToStart = 0,
        
        wasReadyToStart = 1,
        
        wasStarted = 2,
        
        wasSuspended = 3,
        
        wasReadyToResume = 4,
        
        wasPendingAuthorization = 5,
        
        wasCompleteAndAuthorized = 6,
        
        wasSkipped = 7,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A35451E-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.sdStringDisplayType")]
    public enum sdStringDisplayType {
        
        /// <summary>
        /// sdDefault is 0, so an unassigned display type falls back to it.
        /// </summary>
        sdDefault = 0,
        
        sdViewPane = 1,
        
        sdTreeColumn = 2,
        
        sdReporter = 3,
        
        sdDataEntry = 4,
        
        sdErrorMessage = 5,
        
        sdExport = 6,
        
        sdMerge = 7,
        
        sdWebService = 8,
        
        sdWebPublish = 9,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A35477C-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.lcLocationType")]
    public enum lcLocationType {
        
        /// <summary>
        /// lcUnknown is 0, so an uninitialized lcLocationType reads as unknown.
        /// </summary>
        lcUnknown = 0,
        
        lcOrganization = 1,
        
        lcGroup = 2,
        
        lcPosition = 3,
        
        lcPerson = 4,
        
        lcProjectTeam = 5,
        
        lcCommittee = 6,
        
        lcVenue = 7,
        
        lcWorkgroup = 8,
    }
    
    [System.Runtime.InteropServices.GuidAttribute("8A354783-6BCB-11D3-B273-00A0C9FC3DC0")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("8A354540-6BCB-11D3-B273-00A0C9FC3DC0", "Interop.TRIMSDK.sfSearchFilterTypes")]
    public enum sfSearchFilterTypes {
        
        /// <summary>
        /// sfAll is 0 and is the default of an unassigned filter field.
        /// </summary>
        sfAll = 0,
        
        sfRecordType = 1,
        
        sfClass = 2,
        
        sfDisposition = 3,
        
        sfFinalized = 4,
    }
}
