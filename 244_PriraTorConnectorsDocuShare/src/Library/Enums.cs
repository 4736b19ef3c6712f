using System;

namespace PriraTor.Connectors.DocuShare.Library
{
    /// <summary>
    /// Result of WebClient.Connect: Success on a 200 login, else the status the server gave.
    /// </summary>
    public enum ConnectStatus
    {
        Success,
        Error,
        Forbidden,
        NotFound,
        Unauthorised,
        OK = Success,
        Okay = Success
    }

    /// <summary>
    /// How new content meets an existing document's content.
    /// </summary>
    public enum AmendAction
    {
        Append,
        Prepend,
        Replace
    }

    /// <summary>
    /// Flags, so Collection | Document (value 3) searches both kinds.
    /// </summary>
    [Flags]
    public enum SearchTarget
    {
        None = 0,
        Collection = 1,
        Document = 2
    }

    public enum SearchTypes
    {
        Title,
        FileName,
        FileType,
        Content,
        Keywords,
        Owner,
        CreatedTime,
        ModifiedTime,
        Custom,
        Handle,
        Summary
    }

    /// <summary>
    /// Property data types of a class schema.
    /// </summary>
    public enum PropertyTypes
    {
        Boolean,
        Currency,
        Date,
        Email,
        Float,
        Integer,
        Menu,
        String,
        Text,
        Url
    }

    /// <summary>
    /// Fields a profile search can match on.
    /// </summary>
    internal enum ProfileSearchFields
    {
        Name,
        Description,
        ObjectHandle,
        CustomProperty,
        ParentName
    }

    /// <summary>
    /// What the browse/search form hands back: the chosen object alone, or it and its parent.
    /// </summary>
    public enum SearchFormReturnType
    {
        SelectedObjectOnly,
        SelectedObjectAndParent
    }
}

namespace PriraTor.Connectors.DocuShare.Common
{
    /// <summary>
    /// What a browse field does with the chosen item on upload.
    /// </summary>
    public enum FieldBrowseActions
    {
        Undefined,
        ExistingCollection,
        CreateCollection,
        AppendFile,
        PrependFile,
        ReplaceFile
    }
}
