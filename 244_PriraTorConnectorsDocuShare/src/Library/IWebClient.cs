/*
 * Contract for the server client that the connector's actions and forms call. It covers connection
 * state, schema and menu queries, searches, and creating, fetching and amending collections and
 * documents. Most operations wrap their outcome in ClientResult, and the callers in this document
 * test its Success and ErrorMessage before they use Value. As an IDisposable, a client is held in
 * a using block, as the lookup provider does.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.DocuShare.Library.Models;
using PriraTor.Connectors.Sdk;

namespace PriraTor.Connectors.DocuShare.Library
{
    /// <summary>
    /// The DocuShare HTTP/XML client as the connector uses it (WebClient implements it).
    /// </summary>
    public interface IWebClient : IDisposable
    {
        Uri ServerUrl { get; }

        string AuthToken { get; }

        string LoggedInUserName { get; }

        bool ServiceMode { get; set; }

        bool IsConnected { get; }

        /// <summary>
        /// Connect reports its outcome as a ConnectStatus, unlike the ClientResult used by the
        /// other operations.
        /// </summary>
        ConnectStatus Connect(ConnectionParams connection_info);

        void Disconnect();

        ClientResult<List<PropSchema>> GetClassProperties(string class_name);

        ClientResult<List<string>> GetCustomClasses();

        ClientResult<List<string>> GetMenuPropertiesFromSchema();

        /// <summary>
        /// A plain conversion with no ClientResult: the lookup provider passes it the Value of
        /// GetPropertyMenuItems and shows the strings it returns.
        /// </summary>
        string[] FormatPropertyItems(List<PropItem> prop_items);

        ClientResult<List<PropItem>> GetPropertyMenuItems(string class_name, string property_name);

        /// <summary>
        /// The two overloads differ in how they search: one takes a single search type and search
        /// text, the other a list of SearchParameter and a SearchTarget. Both take max_items.
        /// </summary>
        ClientResult<List<DSItemInfo>> SearchForCollectionsOrFiles(SearchTypes search_type, string search_for, string custom_property, bool display_files, int max_items);

        ClientResult<List<DSItemInfo>> SearchForCollectionsOrFiles(List<SearchParameter> search_params, SearchTarget search_target, int max_items);

        /// <summary>
        /// root defaults to "", so callers may omit it.
        /// </summary>
        ClientResult<List<Collection>> SearchCollections(List<SearchParameter> search_params, int max_items, string root = "");

        ClientResult<List<Document>> SearchDocuments(List<SearchParameter> search_params, int max_items, string root = "");

        ClientResult<List<User>> SearchUsers(List<SearchParameter> search_params, int max_items);

        ClientResult<List<DSItemInfo>> GetCollectionChildren(string collection_handle);

        ClientResult<string> CreateCollection(string parent_handle, string title, string collection_type);

        /// <summary>
        /// OutputDocument_Form uses the Value of CreateFile as the stored document's handle. After
        /// ReplaceFile, the form keeps the handle it passed in instead.
        /// </summary>
        ClientResult<string> CreateFile(string parent_handle, string file_path, string object_type, CreateDocumentOptions create_options);

        ClientResult<string> DownloadFile(string file_handle, string folder_path);

        /// <summary>
        /// Prepend, Replace, Append and Amend each take an IDocumentCombiner together with the
        /// target handle and a local file path; AmendFile chooses its kind through AmendAction.
        /// </summary>
        ClientResult<string> PrependFile(IDocumentCombiner document_combiner, string file_handle, string file_path, CreateDocumentOptions create_options);

        ClientResult<string> ReplaceFile(IDocumentCombiner document_combiner, string file_handle, string file_path, CreateDocumentOptions create_options);

        ClientResult<string> AppendFile(IDocumentCombiner document_combiner, string file_handle, string file_path, CreateDocumentOptions create_options);

        ClientResult<string> AmendFile(IDocumentCombiner document_combiner, AmendAction amend_type, string file_handle, string file_path, CreateDocumentOptions create_options);

        /// <summary>
        /// GetObjectInfo returns the general DSItemInfo, while the three calls below return the
        /// typed Collection, Document and User models.
        /// </summary>
        ClientResult<DSItemInfo> GetObjectInfo(string handle);

        ClientResult<Collection> GetCollectionProperties(string handle);

        ClientResult<Document> GetDocumentProperties(string handle);

        ClientResult<User> GetUserProperties(string handle);
    }
}
