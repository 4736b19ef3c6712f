using System.Collections;
using System.Collections.Generic;

using PriraTor.Connectors.Sdk.Extensions;


namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// Interface which provides access to parameters for via the name, index or the item itself.
    /// </summary>
    public interface IExtendedParameters
    {
        /// <summary>
        /// Total Item Count
        /// </summary>
        int Count { get; }
        /// <summary>
        /// List of all names.
        /// </summary>
        List<string> Names { get; }
        /// <summary>
        /// Does it contain 'name'?
        /// </summary>
        /// <param name="parameter_name"></param>
        /// <returns></returns>
        bool Contains(string parameter_name);
        /// <summary>
        /// Retrieves parameter item for the 'index'.
        /// </summary>
        /// <param name="parameter_index">Zero based index</param>
        /// <returns><see cref="ExtendedParameter"/>.</returns>
        ExtendedParameter this[int parameter_index] { get; }
        /// <summary>
        /// Retrieves parameter item for the 'name'.
        /// </summary>
        /// <param name="parameter_name">Name/key of the parameter.</param>
        /// <returns><see cref="ExtendedParameter"/>.</returns>
        ExtendedParameter this[string parameter_name] { get; }
        /// <summary>
        /// Returns the item based on the name 'parameter_name'.
        /// </summary>
        /// <param name="parameter_name">Name of the parameter.</param>
        /// <returns><see cref="ExtendedParameter"/>.</returns>
        ExtendedParameter ItemByName(string parameter_name);
        /// <summary>
        /// Returns the parameter by the index specified. 
        /// </summary>
        /// <remarks>
        /// The index should start with zero, which is the first index.
        /// </remarks>
        /// <param name="parameter_index">Zero based index.</param>
        /// <returns></returns>
        ExtendedParameter ItemByIndex(int parameter_index);
        /// <summary>
        /// Adds new parameter.
        /// </summary>
        /// <param name="parameter_name"></param>
        /// <param name="parameter_value"></param>
        /// <returns>TRUE if the item was added, FALSE otherwise.</returns>
        bool Add(string parameter_name, string parameter_value);
    }

    /// <summary>
    /// List of known/supported types.
    /// </summary>
    public enum DocumentReferenceTypes
    {
        /// <summary>
        /// The numeric values are part of the contract, so renumbering would alter stored or
        /// exchanged values.
        /// </summary>
        Custom = 0,
        DocumentId = 1,
        DocumentUri = 2,
        // Names Core (110) uses; new members.
        None = 3,
        System = 4,
        User = 5,
        // Names the connectors (185 192 193) add references with: aliases.
        Key = DocumentId,
        Master = DocumentId,
        Link = DocumentUri,
        DocumentPath = DocumentUri,
        // Names the WebDAV connector (196) gives the server's document id.
        Internal = DocumentId,
        // The DocuWare connector (148) gives the stored document's id.
        File = DocumentId,
        ProviderInternal = DocumentId,
        // The name the ZenviNix connector (161) adds the stored document's id with.
        Reference = DocumentId,
        // Names the CyviRel connector (129) adds references with: links to the object (URL, View), and its other values.
        URL = DocumentUri,
        View = DocumentUri,
        String = Custom,
        Metadata = Custom,
        Hidden = Custom,
        // The Azure Blob Storage connector (114) adds the blob's container and name as text.
        Text = Custom,
        // Names the FentaRen Altus ECM connector (145) uses: the document's key (searchable), a reference kept alongside.
        PrimaryKey = DocumentId,
        Searchable = DocumentId,
        NonSearchable = Custom,
        // The Box connector (091) adds the stored file's id with these.
        UniqueId = DocumentId,
        Initial = DocumentId,
        // The Dropbox connector (211) adds the stored file's id with this.
        Id = DocumentId,
        // The Norvetra connector (140) adds the created item's id or form token with these.
        PRIMARY_KEY = DocumentId,
        SearchableHyperlink = DocumentId,
        Referral = DocumentId,
        // The DocuShare connector (244) gives the stored document's id.
        External = DocumentId,
        // The Leap connector (146): the document's id (IDs), a cost recovery's transaction number (TransactionID), a plain value (STRING).
        IDs = DocumentId,
        TransactionID = DocumentId,
        STRING = Custom,
        // The Ixlevan Authority Purchases connector (247): the record id of the held invoice.
        IxlevanAuthority = DocumentId,
        // The Google Drive connector (109) adds the stored file's id as a link reference.
        Url = DocumentUri,
        // The OneDrive connector (137).
        Primary = DocumentId,
        // The MYOB AccountRight connector (115).
        Identifier = DocumentId,
        DocumentNumber = DocumentId,
        Visible = Custom,
        NotVisible = Custom,
        MetadataField = Custom,
        Mandatory = Custom,
        // The Authority Altitude connector (202): the path of the index file.
        IndexFile = DocumentUri,
        // The Financial Edge NXT connector (174): the created record's id.
        DatabaseField = DocumentId,
        Individual = DocumentId,
        // The SharePoint 2016 connector (101): the URL of an imported or uploaded document, folder or document set.
        ImportUrl = DocumentUri,
        Index = DocumentUri,
        Document = DocumentUri,
        // The eDocs REST connector (178): the document number (Preferred, Primary, InterimValue) and its other values.
        Preferred = DocumentId,
        InterimValue = DocumentId,
        Normal = Custom,
        Other = Custom,
        Value = Custom,
        // The TRIM .NET connector (209): a record's uri with its barcode, read back as the previous record.
        Barcode = DocumentId,
        OpenTHERM = DocumentId,
        // The Therefore connector (141): the document id kept as a field value.
        Field = DocumentId,
        UniqueRecordId = DocumentId,
        // The NetDocuments connector (102).
        ID = DocumentId,
        // The Laserfiche connector (106): an entry's repository path or web address (LaserficheFullPath, Web), its id (Number).
        LaserficheFullPath = DocumentUri,
        Web = DocumentUri,
        Number = DocumentId,
        // The VelviNix ECM connector (184): the document id and document set id.
        All = DocumentId,
        Filterable = DocumentId,
        // The iManage Work desktop connector (224): the document id.
        Internal1 = DocumentId,
        // The QuabeVex Content Manager connector (221): the record number (the document's id) and the record's URI.
        SystemGenerated = DocumentId,
        RecordNumber = DocumentId,
        Exported = DocumentId,
        Record = DocumentId,
        Secondary = Custom,
        SystemStore1 = Custom,
        RecordUri = Custom,
        DocumentCustom = Custom,
        // The SharePoint Online connector (162): the URL of the uploaded document or folder.
        Href = DocumentUri,
        // The Objective WebTalk Plus connector (156): the document's object id.
        ObjectId = DocumentId,
        GUID = DocumentId,
    }

    /// <summary>
    /// Reference object.
    /// </summary>
    public interface IDocumentReference
    {
        /// <summary>
        /// Defines the document reference name.
        /// </summary>
        /// <remarks>The 'Name' will be the key when this is added to a connector property on the destination document.</remarks> 
        string Name { get; }
        /// <summary>
        /// Name to display to user.
        /// </summary>
        /// <remarks>This is the field name that the user sees.</remarks>
        string UserDisplayName { get; }
        /// <summary>
        /// Defines the value that the user sees.  
        /// </summary>
        /// <remarks>This is intended to override what the user sees if needed</remarks>
        string UserDisplayValue { get; }
        /// <summary>
        /// Internal value.
        /// </summary>
        /// <remarks>This is the actual value of the reference.</remarks>
        string InternalValue { get; }
        /// <summary>
        /// Barcode value (plain text).
        /// </summary>
        string BarcodeValue { get; }
        /// <summary>
        /// Type of reference. 
        /// </summary>
        DocumentReferenceTypes ReferenceType { get; }
    }

    /// <summary>
    /// Interface that provides access to documents created.
    /// </summary>
    /// <remarks>
    /// This is to be used to 'finalize' the list of results.  Connector authors must add one or more 'references' to indicate
    /// what was created as a result of the scan and/or import of data.
    /// </remarks>
    public interface IDocumentReferenceCollection :
        IReadOnlyList<IDocumentReference>,
        IEnumerable<IDocumentReference>,
        IEnumerable,
        IReadOnlyCollection<IDocumentReference>
    {
        /// <summary>
        /// Returns list of names.
        /// </summary>
        IEnumerable<string> Names { get; }

        /// <summary>
        /// Retrieve object for the name provided.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IDocumentReference this[string name] { get; }

        /// <summary>
        /// Tests whether a reference with this name exists, as used by the string indexer.
        /// </summary>
        bool Contains(string name);

        /// <summary>
        /// Does it contain a reference of 'reference_type'?
        /// </summary>
        /// <param name="reference_type">Document reference type desired.</param>
        /// <returns>TRUE if a reference of such type exists.</returns>
        bool ContainsType(DocumentReferenceTypes reference_type);
        /// <summary>
        /// Returns the reference for the "first" type.
        /// </summary>
        /// <param name="reference_type">Document reference type desired.</param>
        /// <returns>The first item for the type provided or NULL.</returns>
        IDocumentReference FirstItemByType(DocumentReferenceTypes reference_type);
        /// <summary>
        /// Add a new parameter to collection.
        /// </summary>
        /// <param name="reference_name">Reference name.</param>
        /// <param name="display_name">Display which user sees.</param>
        /// <param name="display_value">Value which user sees.</param>
        /// <param name="internal_value">Value which is utilized programatically.</param>
        /// <param name="barcode_value">Value which can be encoded to a barcode.</param>
        /// <param name="reference_type">Type of reference. <see cref="DocumentReferenceTypes"/>.</param>
        /// <returns>TRUE if reference was added.</returns>
        bool Add(string reference_name, string display_name, string display_value, string internal_value, string barcode_value, DocumentReferenceTypes reference_type = DocumentReferenceTypes.Custom);
        /// <summary>
        /// The form without a barcode value that connectors (238) call: a custom reference.
        /// </summary>
        bool Add(string reference_name, string display_name, string display_value, string internal_value)
            => Add(reference_name, display_name, display_value, internal_value, null, DocumentReferenceTypes.Custom);
    }
}
