using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32;
#pragma warning disable 1591

namespace Therefore.API
{
/// <summary>
/// An enumeration that specifies the type of a category field.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.TheCategoryFieldType")]
public enum TheCategoryFieldType
{
    /// <summary>
    /// A string field (unicode string)
    /// </summary>
    StringField = 1,
    /// <summary>
    /// An integer field (32bit)
    /// </summary>
    IntField = 2,
    /// <summary>
    /// A date field
    /// </summary>
    DateField = 3,
    /// <summary>
    /// A non-editable text
    /// </summary>
    LabelField = 4,
    /// <summary>
    /// Field for monetary values
    /// </summary>
    MoneyField = 5,
    /// <summary>
    /// Logical values true/false
    /// </summary>
    LogicalField = 6,
    /// <summary>
    /// Numeric Counter field
    /// </summary>
    NumericCounter = 8,
    /// <summary>
    /// Text Counter field
    /// </summary>
    TextCounter = 9,
    /// <summary>
    /// Table Field (only use for programming in XML, so not for calling GetFieldByIndex() method because it returns a TheCategoryField)
    /// </summary>
    TableField = 10,
    /// <summary>
    /// Unknown type (e.g. if returned by WebClient interface and assembly TheAPI is not loaded)
    /// </summary>
    CustomField = 99,
};

/// <summary>
/// An enumeration which specifies the method that new append pages are added.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.TheAutoAppendMode")]
public enum TheAutoAppendMode
{
    /// <summary>
    /// default mode, equal to the AppendInsertMode properity value in the Server MMC Snap-In
    /// </summary>
    DefaultMode = 0,
    /// <summary>
    /// add new append pages prior to current append pages
    /// </summary>
    Begin = 1,
    /// <summary>
    /// add new append pages after current append pages
    /// </summary>
    End = 2,
    /// <summary>
    /// append new append pages to the image and just insert the first original page
    /// </summary>
    Replace = 3,
    /// <summary>
    /// do not do autoappend
    /// </summary>
    Disabled = 4,
};

/// <summary>
/// An enumeration which specifies the client type. The server can decide whether the client has to provide certain functionality, e.g. the client needs to provide a category selection in the ShowCategorySelectionDialog method.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.TheClientType")]
public enum TheClientType
{
    /// <summary>
    /// TheNavigator, default mode, standard functionality 
    /// </summary>
    NavigatorClient = 1,
    /// <summary>
    /// TheWebViewer (not in use anymore)
    /// </summary>
    ViewerClient = 2,
    /// <summary>
    /// TheCapture
    /// </summary>
    CaptureClient = 4,
    /// <summary>
    /// A minimal category selection dialog which provides no client - server communication
    /// </summary>
    CustomApplication = 6,
    /// <summary>
    /// A category selection dialog similar to TheCapture which provides client - server communication by server notification functions (not in use anymore, replaced by client TheNavigator with SelectSingleGroup flag)
    /// </summary>
    CategoryDialogClient = 6,
    /// <summary>
    /// TheCaseManager
    /// </summary>
    CaseManagerClient = 7,
    /// <summary>
    /// WorkflowDLL
    /// </summary>
    WorkflowDLL = 41,
    /// <summary>
    /// Custom service
    /// </summary>
    CustomService = 42,
};

/// <summary>
/// An enumeration which specifies the method in which a document content is extracted by the main interface ITheSelExtractStream::Extract.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.TheFullTextContext")]
public enum TheFullTextContext
{
    /// <summary>
    /// modify the result only by the autoappend method
    /// </summary>
    FTContextOff = 0,
    /// <summary>
    /// modify the result by autoappend and occured highlighters
    /// </summary>
    FTContextOn = 1,
    /// <summary>
    /// return a part of the content specified by the nFTContextSize properity of ITheSelExtractStream
    /// </summary>
    FTContextSize = 2,
};

/// <summary>
/// An enumeration which is used for GetObject: Determines the prefered result that is returned. If both flags are given, more than one folder list is returned and can be accessed by the vSubFolderIndex parameter of the GetObject method.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.TheGetObjectFlags")]
public enum TheGetObjectFlags
{
    /// <summary>
    /// Only folders in the top level are considered for retrieving the ppWorkflowList output parameter. A subfolder that has the same name is not regarded.
    /// </summary>
    GetNoFolders = 1,
    /// <summary>
    /// For each folder in the top level that has the same name as the requested workflow a folder list containing all the sub folders is returned. The method returns then more than one folder list which can be accessed by the vSubFolderIndex parameter.
    /// </summary>
    GetAllFolders = 2,
};

/// <summary>
/// An enumeration which specifies the type of an object in the Therefore object hierarchy.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.TheObjectType")]
public enum TheObjectType
{
    ServerObject = 1,
    DocumentObject = 2,
    CategoryObject = 3,
    FieldObject = 4,
    DataTypeObject = 5,
    MediaPoolObject = 6,
    MediaObject = 7,
    IndexingProfileObject = 8,
    SpoolTypeObject = 9,
    QueryObject = 10,
    UserObject = 11,
    GroupObject = 12,
    CaptureProfileObject = 13,
    PreProcessorObject = 14,
    COLDFormObject = 15,
    QueryTemplateObject = 16,
    FolderObject = 17,
    LoaderProfileObject = 18,
    WorkflowProcessObject = 19,
    WorkflowTaskObject = 20,
    WorkflowInstanceObject = 21,
    KeyDictObject = 22,
    StoragePolicyObject = 23,
    DeviceObject = 24,
    StorageAreaObject = 25,
    CountObject = 26,
    CaseDefinition = 37,
    CaseObject = 38,
    ReportDefinition = 41,
    UnknownObject = -1,
    FormImageObject = 99,
    KeywordObject = 100,
    MigrateObject = 101,
    ConnectorsObject = 900,
    StorageCtgryObject = 901,
    ServerMediaPoolsObject = 902,
    StorageAreaMediaObject = 903,
    ServerDevicesObject = 904,
    ServerMediaObject = 905,
    TheSystemObject = 1000,
    COLDObject = 1001,
    ExchangeConnectorObject = 1002,
    LotusConnectorObject = 1003,
    SAPConnectorObject = 1004,
};

/// <summary>
/// An enumeration which defines permissions for a Therefore user group. A user group can either provide one of the operator or admin permissions, or a combination of more specific right access types.
/// </summary>
[TypeIdentifierAttribute("37687F89-8603-4E42-A5F4-4FBAB011D5F3", "Therefore.API.ThePermissionType")]
public enum ThePermissionType
{
    /// <summary>
    /// Ignore permissions, only to be used in the ServerConnect method
    /// </summary>
    IgnorePermissions = 0,
    /// <summary>
    /// User - all operator rights in TheNavigator. Members of the administrators group are authorized for all operator rights in TheNavigator and additionally for TheAdministrator.
    /// </summary>
    OperatorPermission = 1,
    /// <summary>
    /// Administrator - all admin rights in the Therefore administration tool. Members of the administrator group (and only the administrator group) explicitly gain all administration rights regardless of their personal permissions.
    /// </summary>
    AdminPermission = 2,
    /// <summary>
    /// administrate folder automation rights in the server configuration console (own permission type since Therefore 4.9a).
    /// </summary>
    SetPermPermission = 4,
    /// <summary>
    /// at least one of the explicitly possible rights to access TheSystem. If all other permissions are simply granted, no access is possible.
    /// </summary>
    AccessPermission = 8,
    /// <summary>
    /// a connection to the TheSystem object is permitted.
    /// </summary>
    TheSystemConnectPermission = 16,
    /// <summary>
    /// the TheSystem object can be changed. However, the connection has to be established with the TheSystemConnectPermission in a separate call first.
    /// </summary>
    TheSystemWritePermission = 32,
    /// <summary>
    /// category archive access in TheNavigator. If not provided, only the archive search is possible though.
    /// </summary>
    CategoryArchivePermission = 64,
    /// <summary>
    /// allows to open the category list in TheNavigator. A user with the QueryAdminPermission is considered to have the other two query permissions (QueryExecutePermission and QueryCtgrytabsPermission) implicitly.
    /// </summary>
    QueryAdminPermission = 128,
    /// <summary>
    /// queries can be executed.
    /// </summary>
    QueryExecutePermission = 256,
    /// <summary>
    /// queries that are deployed in special tabs are executed.
    /// </summary>
    QueryCtgrytabsPermission = 512,
    /// <summary>
    /// keywords can be added or deleted.
    /// </summary>
    KeywordDictionaryChangePermission = 1024,
    /// <summary>
    /// query templates may be opened.
    /// </summary>
    QueryTemplatesReadPermission = 2048,
    /// <summary>
    /// document views are permitted in the hit list.
    /// </summary>
    DocViewinHitListPermission = 4096,
    /// <summary>
    /// a document can be viewed. To show the document in the crystal reports viewer, the user must also have another rights.
    /// </summary>
    DocViewDocPermission = 8192,
    /// <summary>
    /// printing documents is permitted.
    /// </summary>
    DocPrintPermission = 16384,
    /// <summary>
    /// exporting or sending documents by mails is permitted.
    /// </summary>
    DocExportSendPermission = 32768,
    /// <summary>
    /// Annotations may be viewed.
    /// </summary>
    DocViewAnnotationPermission = 65536,
    /// <summary>
    /// Annotations may be hidden from view.
    /// </summary>
    DocHideAnnotationPermission = 131072,
    /// <summary>
    /// Previous document versions may be viewed.
    /// </summary>
    DocViewHistoryPermission = 262144,
    /// <summary>
    /// Annotations can be added to documents.
    /// </summary>
    DocAddAnnotationsPermission = 524288,
    /// <summary>
    /// Document Annotations may be deleted or changed.
    /// </summary>
    DocDeleteAnnotationsPermission = 1048576,
    /// <summary>
    /// Document pages may be changed (turn, delete, add archive pages in TheCapture - apword).
    /// </summary>
    DocEditPermission = 2097152,
    /// <summary>
    /// Document metadata may be changed.
    /// </summary>
    DocUpdateIndexDataPermission = 4194304,
    /// <summary>
    /// Document pages may be added.
    /// </summary>
    DocAddPagePermission = 8388608,
    /// <summary>
    /// Document pages may be deleted.
    /// </summary>
    DocDeletePagePermission = 16777216,
    /// <summary>
    /// Documents may be deleted.
    /// </summary>
    DocDeleteDocPermission = 33554432,
    /// <summary>
    /// take part in a workflow.
    /// </summary>
    WfParticipatePermission = 262144,
    /// <summary>
    /// documents (TheCapture - typing window) or folders (TheNavigator -  new document wizard) to a workflow.
    /// </summary>
    WfAddDocPermission = 524288,
    /// <summary>
    /// inspect the previous processes of a document.
    /// </summary>
    WfViewHistoryPermission = 1048576,
    /// <summary>
    /// delegate another user to his tasks.
    /// </summary>
    WfDelegatePermission = 2097152,
    /// <summary>
    /// inspect all workflows (And not the ones the the user participates or delegated).
    /// </summary>
    WfViewAllPermission = 4194304,
    /// <summary>
    /// workflows be deleted.
    /// </summary>
    WfDeletePermission = 8388608,
};

/// <summary>
/// COM view of a single archive document. The GUID must match the interface the server registers,
/// and declaration order fixes the vtable slot each call goes through, so members must not be
/// reordered, removed or inserted.
/// </summary>
[ComImport, Guid("B424414B-57A5-41F4-8EB8-10B0F996C4C9"), TypeIdentifier]
public interface ITheDocument
{
    /// <summary>
    /// Releases the document's working state. Dispose at DispId 38 is a separate server call, not
    /// the .NET IDisposable pattern.
    /// </summary>
    [DispId(2)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Close();

    /// <summary>
    /// The file name is passed by reference, so the server can write a changed path back into the
    /// caller's string.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Create([MarshalAs(UnmanagedType.BStr), In, Out] ref string pstrFilename);

    /// <summary>
    /// Fetches the latest version of document nDocNo into strFolder and returns a path string. The
    /// overload at DispId 18 also takes a version number and a read-only flag.
    /// </summary>
    [DispId(6)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string Retrieve([In] int nDocNo, [MarshalAs(UnmanagedType.BStr), In] string strFolder, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Writes stream nStreamNo into strDir and returns a path string.
    /// </summary>
    [DispId(10)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string ExtractStream([In] int nStreamNo, [MarshalAs(UnmanagedType.BStr), In] string strDir);

    /// <summary>
    /// Adds a file as a new stream and returns an int from the server. nFormNo is passed through
    /// unchanged.
    /// </summary>
    [DispId(11)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int AddStream([MarshalAs(UnmanagedType.BStr), In] string strFilename, [MarshalAs(UnmanagedType.BStr), In] string strStreamName, [In] int nFormNo);

    /// <summary>
    /// nTestOnly is an int flag rather than a bool. pstrUser and pnCurrentVersionNo are out values
    /// the caller must read after the call returns.
    /// </summary>
    [DispId(12)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int CheckOut([MarshalAs(UnmanagedType.Interface), In] TheServer pServer, [In] int nTestOnly, [MarshalAs(UnmanagedType.BStr), Out] out string pstrUser, out int pnCurrentVersionNo);

    /// <summary>
    /// Returns the stream contents as a COM IStream instead of a file on disk.
    /// </summary>
    [DispId(16)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IStream GetStream([In] int nStreamNo);

    /// <summary>
    /// Get and set share DispId 17. The value is marshalled as a COM interface, so assigning it
    /// hands over an interface pointer.
    /// </summary>
    [DispId(17)]
    TheIndexData IndexData
    {
        // Returns the document's index data.
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
        // Replaces the document's index data with the given object.
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [param: MarshalAs(UnmanagedType.Interface), In]
        set;
    }

    /// <summary>
    /// Overload of Retrieve with its own DispId, so callers bound by dispatch ID reach a different
    /// server method than the three-argument form.
    /// </summary>
    [DispId(18)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string Retrieve([In] int nDocNo, [In] int nVersionNo, [MarshalAs(UnmanagedType.BStr), In] string strFolder, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer, [In] bool bReadOnly);

    /// <summary>
    /// Returns an int result from the server. strCheckInComment is passed as a BSTR.
    /// </summary>
    [DispId(25)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int CheckIn([MarshalAs(UnmanagedType.Interface), In] TheServer pServer, [MarshalAs(UnmanagedType.BStr), In] string strCheckInComment);

    /// <summary>
    /// nParentWindow is an int window handle. The chosen document and stream numbers come back
    /// through the two out parameters.
    /// </summary>
    [DispId(28)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SelectDocument([In] int nParentWindow, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer, out int pnDocNo, out int pnStreamNo);

    /// <summary>
    /// Stores the document on pServer and returns an int result. nReplaceDocNo selects a document
    /// to replace. bAllowUI controls whether the server may show dialogs during the call.
    /// </summary>
    [DispId(32)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int Archive([MarshalAs(UnmanagedType.Interface), In] TheServer pServer, [In] int nReplaceDocNo, [MarshalAs(UnmanagedType.BStr), In] string strCheckInComment, [In] bool bAllowUI);

    /// <summary>
    /// Server-side cleanup call at DispId 38, separate from Close.
    /// </summary>
    [DispId(38)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Dispose();

    /// <summary>
    /// The original name of stream nStreamNo comes back as an out BSTR.
    /// </summary>
    [DispId(43)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetStreamInfo([In] int nStreamNo, [MarshalAs(UnmanagedType.BStr), Out] out string pstrOriginalName);
}

/// <summary>
/// COM view of the server connection. The same ordering rule applies: declaration order maps to
/// vtable slots, and each DispId must match the server's.
/// </summary>
[ComImport, TypeIdentifier, Guid("E8C07785-65DB-4375-BFE9-8E54B39B9941")]
public interface ITheServer
{
    /// <summary>
    /// Connects as the given client type. The overload at DispId 3 adds a user name and password.
    /// </summary>
    [DispId(1)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Connect([In] TheClientType nType);

    /// <summary>
    /// Credential overload of Connect, reached through DispId 3 rather than 1.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Connect([In] TheClientType nType, [MarshalAs(UnmanagedType.BStr), In] string strUser, [MarshalAs(UnmanagedType.BStr), In] string strPwd);

    /// <summary>
    /// Connected is read-only here: only a getter is declared.
    /// </summary>
    [DispId(10)]
    bool Connected
    {
        // Returns whether the server connection is currently open.
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }

    /// <summary>
    /// bSuppressException is passed straight to the server to say whether a failing disconnect
    /// should raise an error.
    /// </summary>
    [DispId(12)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Disconnect(bool bSuppressException);

    /// <summary>
    /// nRequiredPermissions is a ThePermissionType value, which may combine several flags. The int
    /// result and the selected category name are both returned to the caller.
    /// </summary>
    [DispId(34)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int ShowCategorySelectionDialog([In] ThePermissionType nRequiredPermissions, [In] int nInitialSelection, [MarshalAs(UnmanagedType.BStr), Out] out string pstrSelectedCategoryName);

    /// <summary>
    /// Exactly one of the TheGetObjectFlags values goes in nFlags. Both lists come back as out
    /// interface pointers.
    /// </summary>
    [DispId(52)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetObjects(
        [In] TheObjectType nType,
        [In] ThePermissionType nPerm,
        [In] TheGetObjectFlags nFlags,
        [MarshalAs(UnmanagedType.Interface), Out] out TheFolderItemList ppWorkflowList,
        [MarshalAs(UnmanagedType.Interface), Out] out TheFolderList ppFolderList
    );

    /// <summary>
    /// Returns the categories for nPerm as a TheFolderItemList.
    /// </summary>
    [DispId(61)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TheFolderItemList GetCategories([In] ThePermissionType nPerm);

    /// <summary>
    /// Takes no arguments and returns an int from the server.
    /// </summary>
    [DispId(70)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int ShowCaseDefinitionSelectionDialog();
}

/// <summary>
/// COM view of a category definition. Load must run before the field accessors are used, and
/// declaration order maps to vtable slots.
/// </summary>
[ComImport, TypeIdentifier, Guid("6B5575DA-64E1-473A-B477-44DB12154011")]
public interface ITheCategory
{
    /// <summary>
    /// Loads the category by number. The overload at DispId 3 loads it by name.
    /// </summary>
    [DispId(2)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Load([In] int nCtgryNo, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Name-based overload of Load, reached through DispId 3.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Load([MarshalAs(UnmanagedType.BStr), In] string strCtgryName, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Looks up a field by its position, for which FieldCount gives the count. Table fields are not
    /// returned through this call, as the TableField enum comment says.
    /// </summary>
    [DispId(4)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TheCategoryField GetFieldByIndex([In] int nIx);

    /// <summary>
    /// Looks up a field by its field number.
    /// </summary>
    [DispId(5)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TheCategoryField GetFieldByFieldNo([In] int nFieldNo);

    /// <summary>
    /// Looks up a field by its column name.
    /// </summary>
    [DispId(6)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TheCategoryField GetFieldByColName([MarshalAs(UnmanagedType.BStr), In] string strColName);

    /// <summary>
    /// Number of fields in the loaded category.
    /// </summary>
    [DispId(9)]
    int FieldCount
    {
        // Returns the field count.
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }

    /// <summary>
    /// Get and set share DispId 10. The value travels as a BSTR.
    /// </summary>
    [DispId(10)]
    string Name
    {
        // Returns the category name.
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        // Sets the category name.
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [param: MarshalAs(UnmanagedType.BStr), In]
        set;
    }

    /// <summary>
    /// Number of the loaded category.
    /// </summary>
    [DispId(15)]
    int CtgryNo
    {
        // Returns the category number.
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }

    /// <summary>
    /// Read-only here. The value is a TheAutoAppendMode, and DefaultMode (0) defers to the server
    /// setting.
    /// </summary>
    [DispId(32)]
    TheAutoAppendMode AutoAppendMode
    {
        // Returns the auto-append mode.
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }

    /// <summary>
    /// Whether full-text indexing is enabled for the category.
    /// </summary>
    [DispId(33)]
    bool IsFulltextEnabled
    {
        // Returns the full-text flag.
        [DispId(33)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
}

/// <summary>
/// Index data for one document. DefaultMember("Item") makes Item the indexer, and the interface
/// inherits ITheEnumerable. Declaration order maps to vtable slots.
/// </summary>
[ComImport, Guid("2BAB3DFE-78B1-428A-A4EA-60386018B6E3"), TypeIdentifier, DefaultMember("Item")]
public interface ITheIndexData : ITheEnumerable
{
    /// <summary>
    /// Get and set share DispId 5.
    /// </summary>
    [DispId(5)]
    int DocNo
    {
        // Returns the document number.
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
        // Sets the document number.
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [param: In]
        set;
    }

    /// <summary>
    /// Binds the index data to a category by number. The overload at DispId 9 binds it by name.
    /// </summary>
    [DispId(8)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetCategory([In] int nCtgryNo, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Name-based overload of SetCategory, reached through DispId 9.
    /// </summary>
    [DispId(9)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetCategory([MarshalAs(UnmanagedType.BStr), In] string strCtgryName, [MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Asks the server to fill in fields that depend on others, which needs a category to be set
    /// first.
    /// </summary>
    [DispId(14)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void FillDependentFields([MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Get and set share DispId 19, and the value is passed as an interface pointer.
    /// </summary>
    [DispId(19)]
    TheCategory Category
    {
        // Returns the bound category.
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
        // Sets the bound category.
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [param: MarshalAs(UnmanagedType.Interface), In]
        set;
    }

    /// <summary>
    /// vValue is marshalled as a VARIANT (UnmanagedType.Struct), so any boxed value can be passed
    /// and its type must suit the field.
    /// </summary>
    [DispId(28)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetValueByFieldNo([In] int nFieldNo, [MarshalAs(UnmanagedType.Struct), In] object vValue);

    /// <summary>
    /// Returns a separate TheIndexData obtained from pServer for auto-append.
    /// </summary>
    [DispId(38)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TheIndexData GetAutoAppendIxData([MarshalAs(UnmanagedType.Interface), In] TheServer pServer);

    /// <summary>
    /// Copies values from pIxData into this object.
    /// </summary>
    [DispId(42)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void CopyFrom([MarshalAs(UnmanagedType.Interface), In] TheIndexData pIxData);

    /// <summary>
    /// Passes the dialog title, OK button caption and file path as BSTRs, and returns an int
    /// result.
    /// </summary>
    [DispId(43)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int EditIxData([MarshalAs(UnmanagedType.Interface), In] TheServer pTheServer, [MarshalAs(UnmanagedType.BStr), In] string bstrDlgTitle, [MarshalAs(UnmanagedType.BStr), In] string bstrOKButton, [MarshalAs(UnmanagedType.BStr), In] string bstrFilePath);

    /// <summary>
    /// Reads a table field by field number. Unlike the other lookups, this path handles table
    /// fields.
    /// </summary>
    [DispId(44)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TheTableDataType GetTableValue([In] int nFieldNo);

    /// <summary>
    /// Writes a table field, selected by index data field name rather than by field number.
    /// </summary>
    [DispId(49)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetTableValue([MarshalAs(UnmanagedType.BStr), In] string strIndexDataFieldName, [MarshalAs(UnmanagedType.Interface), In] TheTableDataType pValue);
}
}
#pragma warning restore 1591
