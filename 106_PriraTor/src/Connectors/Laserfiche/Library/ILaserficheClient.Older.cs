/*
 * Declares the public contract for a Laserfiche repository client: connecting by user login or by
 * a security token service ticket, reading entries by path, ID or name, listing folders,
 * searching, and creating folders and documents. Existing documents can be revised, replaced,
 * appended to or prepended to. Template, tag, link type and volume lookups support building
 * document metadata. A connect call has to succeed before the other members are used, and
 * Disconnect ends the session.
 */
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Laserfiche.Library.Search;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Connectors.Laserfiche.Library
{
    public interface ILaserficheClient
    {        
        ILogger Logger { get; set; }

        string ServerName { get; }

        string DatabaseName { get; }

        string UserName { get; }

        string Password { get; }

        bool UseSsl { get; }

        bool IsConnected { get; }

        /// <summary>
        /// Returns false and fills error_message when login fails.
        /// </summary>
        bool Connect(ConnectionSettings options, out string error_message);

        /// <summary>
        /// Logs in with a ticket from a security token service instead of a username and password.
        /// </summary>
        bool ConnectSts(ConnectionSettings options, out string error_message);

        IEnumerable<string> GetVolumeNames();

        EntryInfo GetRootFolder();

        EntryInfo GetEntryByPath(string entry_path);

        EntryInfo GetEntryById(int entry_id);

        EntryInfo GetEntryByName(int parent_id, string entry_name);

        IEnumerable<EntryInfo> GetFolderContents(string entry_path);

        IEnumerable<EntryInfo> GetFolderContents(int entry_id);
        
        /// <summary>
        ///     If true, then parent folder(s) in path will be created if they don't exist
        /// </summary>
        EntryInfo GetEntryByPath(string entry_path, bool create_missing_folders = false);

        IEnumerable<string> GetLinkTypes();

        /// <summary>
        /// With auto_rename true, a name clash produces a renamed folder rather than a failure.
        /// </summary>
        bool CreateFolder(int parent_id, string folder_name, bool auto_rename, out int folder_id, out string error_message);

        bool ExportFile(string document_path, string export_folder, out string export_file_path, out EntryInfo document_info);

        bool CreateDocument(int folder_id, string document_path, CreateDocumentOptions create_options, out EntryInfo document_info_out, out string error_message);

        bool ChildEntryExists(int parent_id, string entry_name);

        /// <summary>
        /// Search for entries matching the specified search string
        /// </summary>
        /// <param name="max_results">Maximum number of documents to return</param>
        IEnumerable<EntryInfo> Search(ILFSearchFilter search_filter, int max_results);

        IEnumerable<TagInfo> GetAllTags();

        IEnumerable<string> GetTemplateNames();

        IEnumerable<TemplateFieldInfo> GetTemplateFields(string template_name);

        void ValidateFieldValues(string template_name, IEnumerable<FieldValue> fields);

        IEnumerable<string> GetFieldListValues(string template_name, string field_name);

        void Disconnect();

        bool ReplaceDocument(int document_id, string document_path, CreateDocumentOptions options, out EntryInfo document_info_out, out string error_message);

        bool UploadRevision(int document_id, string document_path, CreateDocumentOptions options, out EntryInfo document_info_out, out string error_message);

        /// <summary>
        /// The combiner merges the uploaded file into the existing electronic file before upload.
        /// </summary>
        bool AppendDocument(int document_id, string document_path, CreateDocumentOptions options, PriraTor.Connectors.Sdk.IDocumentCombiner document_combiner, out EntryInfo document_info_out, out string error_message);
        
        bool PrependDocument(int document_id, string document_path, CreateDocumentOptions options, PriraTor.Connectors.Sdk.IDocumentCombiner document_combiner, out EntryInfo document_info_out, out string error_message);
   }
}
