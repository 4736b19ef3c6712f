/*
 * Defines the asynchronous Altus ECM client used by the connector's actions. It covers user,
 * group, role, security and parameter lookups, and dictionaries of document types, statuses and
 * content types. It also covers folder and record search and navigation, and file download and
 * upload. Every call returns a ClientResult wrapper and accepts an optional cancellation token.
 * The client is disposable, so whoever creates it owns its lifetime.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using AltusEcmDictionary = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.AltusEcmDictionary;
using Folder = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Folder;
using Group = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Group;
using Parameter = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Parameter;
using Record = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Record;
using Role = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Role;
using Security = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Security;
using User = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.User;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public interface IAltusEcmClient : IDisposable
{ 

    /// <summary>
    /// Check connection
    /// </summary>
    Task<ClientResult<string>> HelloAsync(CancellationToken cancellation_token = default);

    /// <summary>
    /// Most search methods here default to an empty query and a max_results of 0, so callers may
    /// omit both.
    /// </summary>
    Task<ClientResult<List<User>>> SearchUsersAsync(string query = "", int max_results = 0, 
                                                    CancellationToken cancellation_token = default);

    Task<ClientResult<User>> GetUserAsync(string user_id, CancellationToken cancellation_token = default);

    /// <summary>
    /// Looks a user up by email rather than ID, which pairs with GetGroupsMembersEmailsAsync
    /// because that method yields emails.
    /// </summary>
    Task<ClientResult<User>> GetUserByEmailAsync(string email_address, CancellationToken cancellation_token = default);

    Task<ClientResult<List<Group>>> GetGroupsAsync(string query = "", int max_results = 0,
                                                   CancellationToken cancellation_token = default);
    
    /// <summary>
    /// Returns members as email strings, not User objects, so each one can be resolved with
    /// GetUserByEmailAsync if more detail is needed.
    /// </summary>
    Task<ClientResult<List<string>>> GetGroupsMembersEmailsAsync(string group_id, 
                                                                 CancellationToken cancellation_token = default);
    
    Task<ClientResult<List<Role>>> GetRolesAsync(string query = "", int max_results = 0, 
                                                 CancellationToken cancellation_token = default);

    Task<ClientResult<Role>> GetRoleByIdAsync(string role_id, CancellationToken cancellation_token = default);

    /// <summary>
    /// Unlike the other searches, query has no default and must be passed, while role_filter is
    /// optional.
    /// </summary>
    Task<ClientResult<List<Security>>> GetSecuritiesAsync(string query,  string role_filter = "", int max_results = 0, 
                                                          CancellationToken cancellation_token = default);

    /// <summary>
    /// Every filter is optional, so a call with no arguments passes all empty strings and a
    /// max_results of 0.
    /// </summary>
    Task<ClientResult<List<Parameter>>> GetParametersAsync(string group_code = "", string param_code = "",
                                                           string search_desc = "",
                                                           int max_results = 0, CancellationToken cancellation_token = default);

    /// <summary>
    /// Document types, statuses and content types come back as an AltusEcmDictionary, while
    /// summaries come back as a plain string list.
    /// </summary>
    Task<ClientResult<AltusEcmDictionary>> GetDocumentTypesAsync(CancellationToken cancellation_token = default);

    Task<ClientResult<List<string>>> GetSummariesAsync(CancellationToken cancellation_token = default);

    Task<ClientResult<AltusEcmDictionary>> GetDocumentStatusesAsync(CancellationToken cancellation_token = default);

    Task<ClientResult<AltusEcmDictionary>> GetContentTypesAsync(CancellationToken cancellation_token = default);

    /// <summary>
    /// active_only defaults to true, so inactive folders are left out unless false is passed.
    /// </summary>
    Task<ClientResult<List<Folder>>> SearchFoldersAsync(string search_term = "", bool active_only = true, 
                                                        int max_results = 0, CancellationToken cancellation_token = default);

    Task<ClientResult<List<Folder>>> GetFoldersAsync(string parent_id = "", CancellationToken cancellation_token = default);

    Task<ClientResult<Folder>> GetFolderAsync(string folder_id, CancellationToken cancellation_token = default);

    /// <param name="include_documents">Are the folder's documents wanted as well as its sub-folders (a file Browse Window)?</param>
    Task<ClientResult<List<IFolderChildren>>> GetFolderChildrenAsync(string folder_id, bool include_documents = true, 
                                                                     CancellationToken cancellation_token = default);

    /// <summary>
    /// Favourite folders can be filtered by number, name and keywords separately, whereas
    /// SearchUserFavouriteFoldersAsync takes a single combined term.
    /// </summary>
    Task<ClientResult<List<Folder>>> GetUserFavouriteFoldersAsync(string folder_number = "", string folder_name = "", 
                                                                  string keywords = "", int max_results = 0, 
                                                                  CancellationToken cancellation_token = default);

    Task<ClientResult<List<Folder>>> SearchUserFavouriteFoldersAsync(string search_term = "", int max_results = 0,
                                                                     CancellationToken cancellation_token = default);

    Task<ClientResult<List<Folder>>> SearchFoldersByKeywordsAsync(string keywords = "", CancellationToken cancellation_token = default);

    Task<ClientResult<List<Record>>> SearchRecordsAsync(string search_term = "", int max_results = 0,
                                                        CancellationToken cancellation_token = default);
    
    /// <summary>
    /// Returns IFolderChildren so that records and documents can share one list, each carrying
    /// RecId and ParentRecId.
    /// </summary>
    Task<ClientResult<List<IFolderChildren>>> SearchRecordsOrDocumentsAsync(string search_term = "", int max_results = 0,
                                                        CancellationToken cancellation_token = default);

    Task<ClientResult<Record>> GetRecordAsync(string record_id, CancellationToken cancellation_token = default);
    /// <summary>
    /// A record's attachments are fetched by record_id and can be downloaded with the Attachment
    /// overload of DownloadFileAsync.
    /// </summary>
    Task<ClientResult<List<Attachment>>> GetAttachmentsAsync(string record_id, CancellationToken cancellation_token = default);

    /// <summary>
    /// Three overloads download by file ID, by Record or by Attachment into output_directory, each
    /// returning a string in its result.
    /// </summary>
    Task<ClientResult<string>> DownloadFileAsync(string file_id, string output_directory,
                                         CancellationToken cancellation_token = default);

    Task<ClientResult<string>> DownloadFileAsync(Record record, string output_directory,
                                                 CancellationToken cancellation_token = default);

    Task<ClientResult<string>> DownloadFileAsync(Attachment attachment, string output_directory,
                                                 CancellationToken cancellation_token = default);

    /// <summary>
    /// The wildcard arguments are "|"-joined patterns, as built by RoutingImportDocuments.
    /// folder_id is the folder's RecId, not its name, and file_count_limit comes from the action's
    /// limit setting.
    /// </summary>
    Task<ClientResult<IList<string>>> DownloadFilesAsync(string folder_id, 
                                                         string download_matching_wildcards,
                                                         string delete_matching_wildcards,
                                                         string output_directory, int file_count_limit,
                                                         CancellationToken cancellation_token = default);
    /// <summary>
    /// record uses the Create model, not the Read Record aliased above, and defaults to null.
    /// </summary>
    Task<ClientResult<string>> UploadFileAsync(string file_path, Models.Create.Record record = null, 
                                           CancellationToken cancellation_token = default);
}
