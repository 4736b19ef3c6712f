/*
 * Declares the ECM server operations a connector uses: login and logout, document creation,
 * download and revision upload, tasks, members, classes, call sites and call types, views and
 * searches. Almost every call returns an EcmClientResult, in its generic form when data comes
 * back. Documents are addressed by int ids, and DocumentIdFromIndexString turns an index string
 * into one.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

/// <summary>
/// Interface for the IEcmClient .NET object.
/// All work should be done using this interface. DLL to interface with EDMS Server.
/// </summary>
public interface IEcmClient : IDisposable
{
    MemberInfo CurrentUser { get; }
    string DocumentViewName { get; }
    bool IsConnected { get; }
    string ServerURL { get; }

    /// <summary>
    /// Takes the same attach flag and chunk size that UploadDocumentProviderSettings holds.
    /// </summary>
    EcmClientResult<DocumentLink> CreateDocument(string document_path, bool attach_file, int upload_chunk_size, CreateDocInfo create_info);
    EcmClientResult CreateTask(int document_id, CreateTaskOptions create_task_options);
    EcmClientResult<int> DocumentIdFromIndexString(string document_index);
    EcmClientResult<string> DownloadDocument(int document_id, string output_folder);
    EcmClientResult<IList<MemberInfo>> FindMembersByName(string search_name, bool active_members_only);
    EcmClientResult<IList<CallSiteInfo>> GetCallSites();
    EcmClientResult<IList<CallTypeInfo>> GetCallTypes();
    EcmClientResult<IList<ClassificationInfo>> GetClasses();
    EcmClientResult<IEnumerable<ViewFieldInfo>> GetDefaultDocumentSearchFields();
    /// <summary>
    /// Both this method and GetNoteTemplates take the EcmSettings type that IDocumentSchemaLoader
    /// returns.
    /// </summary>
    EcmClientResult<IList<DocumentFieldDefinition>> GetDocumentFieldDefinitions(EcmSettings settings_file);
    EcmClientResult<int> GetDocumentSetID(int document_id);
    EcmClientResult<MemberInfo> GetMemberById(int member_id);
    EcmClientResult<IList<MemberInfo>> GetMembers(bool active_members_only);
    EcmClientResult<IList<NoteTemplate>> GetNoteTemplates(EcmSettings settings_file);
    EcmClientResult<IList<QuickAddProfile>> GetQuickAddProfiles();
    EcmClientResult<IDictionary<string, object>> GetQuickAddProfileDefaults(string profile_id);
    EcmClientResult<TaskInfo> GetTaskByName(string task_name);
    EcmClientResult<TaskDefaults> GetTaskDefaults(int task_id);
    EcmClientResult<IList<TaskInfo>> GetTasks();
    EcmClientResult<IList<ViewFieldInfo>> GetViewFields(string view_name);
    EcmClientResult<int> GetViewMaxLevels(string view_name);
    EcmClientResult<IList<ViewLevelInfo>> GetViews(bool all_views);
    /// <summary>
    /// Accepts any IOAuthAuthenticationHandler, together with a dialog service that returns a
    /// success flag, a username and a password.
    /// </summary>
    EcmClientResult Login(ConnectionParams connection_params, IOAuthAuthenticationHandler oauth_authentication_handler, ILoginDialogService login_dialog);
    void Logout();
    /// <summary>
    /// Two SearchView overloads are offered: one takes a structured SearchQuery, the other a raw
    /// criteria string.
    /// </summary>
    EcmClientResult<IList<IndexInfo>> SearchView(SearchQuery search_query);
    EcmClientResult<IList<IndexInfo>> SearchView(string search_criteria);
    /// <summary>
    /// Returns nothing; child_index_level is 1 unless given.
    /// </summary>
    void ShowIndexInWebBrowser(string view_name_or_index_url, IndexBrowseModes web_form_type, int child_index_level = 1);
    /// <summary>
    /// Needs both the document id and a document set id of the int kind that GetDocumentSetID
    /// returns.
    /// </summary>
    EcmClientResult<DocumentLink> UploadRevision(int document_id, int upload_chunk_size, CreateDocInfo create_info, int document_set_id, string document_path);
}
