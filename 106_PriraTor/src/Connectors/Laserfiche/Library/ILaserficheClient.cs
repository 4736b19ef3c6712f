using PriraTor.Connectors.Laserfiche.Library.Search;
using PriraTor.Connectors.Sdk;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>
    /// Presets that trade OCR accuracy against speed.
    /// </summary>
    public enum OcrPerformance
    {
        /// <summary>
        /// Accuracy
        /// </summary>
        Accuracy,

        /// <summary>
        /// Balanced
        /// </summary>
        Balanced,

        /// <summary>
        /// Speed
        /// </summary>
        Speed
    }

    /// <summary>
    /// A connection to a single repository. It is disposable, and IsDisposed reports whether that
    /// has already happened.
    /// </summary>
    internal interface ILaserficheClient : IDisposable
    {
        ILogger Logger { get; set; }

        /// <summary>
        /// <para>True if the connection to the repository is successful.</para>
        /// <para>Read-only.</para>
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// <para>True if the connection has been disposed.</para>
        /// <para>Read-only.</para>
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// <para>Repository Server Name.</para>
        /// <para>Read-only.</para>
        /// </summary>
        string ServerName { get; }

        /// <summary>
        /// <para>Repository Database Name.</para>
        /// <para>Read-only.</para>
        /// </summary>
        string DatabaseName { get; }

        /// <summary>
        /// <para>Repository User Name.</para>
        /// <para>Read-only.</para>
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// <para>Repository Password.</para>
        /// <para>Read-only.</para>
        /// </summary>
        string Password { get; }

        /// <summary>
        /// <para>Establish the connection to the repository (if not already connected).</para>
        /// </summary>
        /// <returns>True if successful, otherwise False.</returns>
        bool Connect(ConnectionSettings connection_settings, out string error_message);

        /// <summary>
        /// <para>Close an open connection to the repository.</para>
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Read-only; it reports whether the current connection uses SSL.
        /// </summary>
        bool UseSsl { get; }

        /// <summary>
        /// <para>Get the repository root folder / volume information.</para>
        /// </summary>
        /// <returns>An EntryInfo object containing root folder/volume information, or null if not found.</returns>
        EntryInfo GetRootFolder();

        /// <summary>
        /// <para>Get folder or volume information for a specific entry ID.</para>
        /// </summary>
        /// <param name="entry_id">The entry's ID.</param>
        /// <returns>An EntryInfo object containing the entry's information, or null if not found.</returns>
        EntryInfo GetEntryById(int entry_id);

        /// <summary>
        /// <para>Get folder or volume information for a specific entry path.</para>
        /// <example><code>"/Invoices/Document 1"</code> or <code>"\\Invoices\\Document 1"</code></example>
        /// <para>It is sufficient to only provide the folder / volume name if retrieving a volume.</para>
        /// </summary>
        /// <param name="entry_path">The entry's full path (or Volume).</param>
        /// <returns>An EntryInfo object containing the entry's information, or null if not found.</returns>
        EntryInfo GetEntryByPath(string entry_path);

        /// <summary>
        /// When create_missing_folders is true, the folders on the path that do not yet exist are
        /// expected to be created on the way.
        /// </summary>
        EntryInfo GetEntryByPath(string entry_path, bool create_missing_folders);

        /// <summary>
        /// <para>Get folder or volume information for a specific child entry's name.</para>
        /// <para>Search is case-insensitive.</para>
        /// </summary>
        /// <param name="parent_id">The parent entry's ID.</param>
        /// <param name="entry_name">The name of the child folder or volume.</param>
        /// <returns>An EntryInfo object containing the entry's information, or null if not found.</returns>
        EntryInfo GetEntryByName(int parent_id, string entry_name);

        /// <summary>
        /// <para>Get a list of all folder and document contents for a folder.</para>
        /// </summary>
        /// <param name="entry_id">The folder's ID.</param>
        /// <returns>An IEnumerable&lt;EntryInfo&gt; object containing a list of folder and document information.</returns>
        IEnumerable<EntryInfo> GetFolderContents(int entry_id);

        /// <summary>
        /// <para>Get a list of all folder and document contents for a folder.</para>
        /// <example><code>"/Invoices/Document 1"</code> or <code>"\\Invoices\\Document 1"</code></example>
        /// </summary>
        /// <param name="entry_path">The folder's full path.</param>
        /// <returns>An IEnumerable&lt;EntryInfo&gt; object containing a list of folder and document information.</returns>
        IEnumerable<EntryInfo> GetFolderContents(string entry_path);

        /// <summary>
        /// <para>True if specified folder child exists.</para>
        /// </summary>
        /// <param name="parent_id">The ID of the parent folder.</param>
        /// <param name="entry_name">The name of the entry.</param>
        /// <returns>True if the document exists, False otherwise.</returns>
        bool ChildEntryExists(int parent_id, string entry_name);

        /// <summary>
        /// <para>Create a folder.</para>
        /// </summary>
        /// <param name="partent_id">The parent folder ID.</param>
        /// <param name="folder_name">The name of the new folder.</param>
        /// <param name="folder_id">The newly created folder ID.</param>
        /// <param name="error_message">Error description if failed.</param>
        /// <returns>True if successful.</returns>
        bool CreateFolder(int partent_id, string folder_name, bool auto_rename, out int folder_id, out string error_message);

        /// <summary>
        /// <para>Search Laserfiche.</para>
        /// </summary>
        IEnumerable<EntryInfo> Search(ILFSearchFilter search_filter, int max_results);

        /// <summary>
        /// <para>Add a new document to Laserfiche (with initial revision, pages and metadata).</para>
        /// </summary>
        /// <param name="folder_id">The ID of the folder (or volume) to add the document to.</param>
        /// <param name="document_path">The full path of the local document file to add.</param>
        /// <param name="create_options">Create options settings.</param>
        /// <param name="document_info">The returned EntryInfo information for the document created.</param>
        /// <param name="error_message">Error description if failed.</param>
        bool CreateDocument(int folder_id, string document_path, CreateDocumentOptions create_options, out EntryInfo document_info, out string error_message);

        /// <summary>
        /// <para>Uploads a new document revision for the specified document.</para>
        /// </summary>
        /// <param name="document_id">The document's ID being replaced.</param>
        /// <param name="document_path">The local path being uploaded.</param>
        /// <param name="create_options">Create options settings.</param>
        /// <param name="document_info">The returned entry information for the document uploaded.</param>
        /// <param name="error_message">Error description if failed.</param>
        bool UploadRevision(int document_id, string document_path, CreateDocumentOptions create_options, out EntryInfo document_info, out string error_message);

        /// <summary>
        /// <para>Uploads a new document replacing the existing file on a new version.</para>
        /// </summary>
        /// <param name="document_id">The document's ID being replaced.</param>
        /// <param name="document_path">The local path being uploaded.</param>
        /// <param name="create_options">Create options settings.</param>
        /// <param name="document_info">The returned entry information for the document uploaded.</param>
        /// <param name="error_message">Error description if failed.</param>
        bool ReplaceDocument(int document_id, string document_path, CreateDocumentOptions create_options, out EntryInfo document_info, out string error_message);

        /// <summary>
        /// <para>Uploads a new document and appends it on to the existing file on a new version.</para>
        /// </summary>
        /// <param name="document_id">The document's ID being replaced.</param>
        /// <param name="document_path">The local path being uploaded.</param>
        /// <param name="create_options">Create options settings.</param>
        /// <param name="document_info">The returned entry information for the document uploaded.</param>
        /// <param name="error_message">Error description if failed.</param>
        bool AppendDocument(int document_id, string document_path, CreateDocumentOptions create_options, IDocumentCombiner document_combiner, out EntryInfo document_info, out string error_message);

        /// <summary>
        /// <para>Uploads a new document and prepends it on to the existing file on a new version.</para>
        /// </summary>
        /// <param name="document_id">The document's ID being replaced.</param>
        /// <param name="document_path">The local path being uploaded.</param>
        /// <param name="create_options">Create options settings.</param>
        /// <param name="document_info">The returned entry information for the document uploaded.</param>
        /// <param name="error_message">Error description if failed.</param>
        bool PrependDocument(int document_id, string document_path, CreateDocumentOptions create_options, IDocumentCombiner document_combiner, out EntryInfo document_info, out string error_message);

        /// <summary>
        /// <para>Download a document from Laserfiche to a locally accessible path.</para>
        /// </summary>
        /// <param name="document_path">The full Laserfiche path of the document to download.</param>
        /// <param name="export_folder">The local destination folder to download the file to.</param>
        /// <param name="document_info">The returned entry information of the exported document, or null if unsuccessful.</param>
        /// <returns>True if successful.</returns>
        bool ExportFile(string document_path, string export_folder, out string returned_document_path, out EntryInfo document_info);

        /// <summary>
        /// Template and field queries take a template name as their key.
        /// </summary>
        IEnumerable<string> GetTemplateNames();
        IEnumerable<TemplateFieldInfo> GetTemplateFields(string template_name);
        IEnumerable<string> GetFieldListValues(string template_name, string field_name);
        /// <summary>
        /// Returns nothing, so a failed validation has to be reported by throwing.
        /// </summary>
        void ValidateFieldValues(string template_name, IEnumerable<FieldValue> fields);

        IEnumerable<string> GetLinkTypes();
        IEnumerable<TagInfo> GetAllTags();
        IEnumerable<string> GetVolumeNames();
    }
}
