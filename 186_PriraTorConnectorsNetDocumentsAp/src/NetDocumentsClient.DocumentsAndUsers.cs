using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.Shared;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

namespace PriraTor.Connectors.NetDocuments.ApiClients;

public partial class NetDocumentsClient
{
    /// <summary>
    /// Delete an association between a document and a classification reference.
    /// </summary>
    /// <param name="id">
    /// The doucment's GUID.
    /// </param>
    /// <param name="classification_id">
    /// The reference to be deleted.
    /// </param>
    public Task<ClientResult> DeleteClassificationReferenceAsync(
        string id,
        string classification_id)
    {
        // Deletion addresses the document and the classification both as path segments.
        return DeleteAsync($"v2/dp/classification-reference/{id}/{classification_id}");
    }


    /// <summary>
    /// Get the classification reference for a specified document.
    /// </summary>
    /// <param name="id">
    /// The doucment's GUID.
    /// </param>
    public Task<ClientResult<DataClassificationInfo>> GetClassificationInfoAsync(
        string id)
    {
        return GetAsync<DataClassificationInfo>($"v2/dp/classification-reference/{id}");
    }

    /// <summary>
    /// Get a list of classifications that apply to a specific repository.
    /// </summary>
    /// <param name="repository_id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<DataClassificationSet>> GetClassificationsAsync(
        string repository_id)
    {
        return GetAsync<DataClassificationSet>($"v2/dp/{repository_id}/classifications");
    }




    /// <summary>
    /// Get a list of DLP rules associated with the specified repository.
    /// </summary>
    /// <param name="repository_id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<DlpRuleSet>> GetRulesAsync(
        string repository_id)
    {
        return GetAsync<DlpRuleSet>($"v2/dp/{repository_id}/rules");
    }


    /// <summary>
    /// Create an association between a document and a classification reference.
    /// </summary>
    /// <param name="id">
    /// The doucment's GUID.
    /// </param>
    /// <param name="classification_id">
    /// The reference to be assigned.
    /// </param>
    public Task<ClientResult<string>> SetClassificationReferenceAsync(
        string id,
        string classification_id)
    {
        // Assignment is a PUT with an empty body. The ids are carried only in the path.
        return PutAsync<string>($"v2/dp/classification-reference/{id}/{classification_id}");
    }


    /// <summary>
    /// Delete a document's attachment.
    /// When the last attachment is deleted the document becomes a regular one.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="attachment_id">
    /// The attachment's GUID.
    /// </param>
    public Task<ClientResult> DocumentDeleteAttachmentAsync(
        string id,
        string attachment_id)
    {
        return DeleteAsync($"v2/document/{id}/attachment/{attachment_id}");
    }


    /// <summary>
    /// Get follow information for a document.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    public Task<ClientResult<List<FollowResponse>>> DocumentFollowAsync(
        string id)
    {
        return GetAsync<List<FollowResponse>>($"v2/document/{id}/follow");
    }


    /// <summary>
    /// Get a document's attachment details.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="attachment_id">
    /// The file attachment's GUID.
    /// </param>
    public Task<ClientResult<object>> DocumentGetAttachmentAsync(
        string id,
        string attachment_id)
    {
        return GetAsync<object>($"v2/document/{id}/attachment/{attachment_id}");
    }

    /// <summary>
    /// Gets a document version's signature details.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="version_number">
    /// The document's version number.
    /// </param>
    public Task<ClientResult<List<ISignatureInformation>>> DocumentGetSignaturesAsync(
        string id,
        string version_number)
    {
        return GetAsync<List<ISignatureInformation>>($"v2/document/{id}/{version_number}/signatures");
    }

    /// <summary>
    /// Get the locations of a document.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    public Task<ClientResult<LocationsModel>> DocumentGetLocationsAsync(
        string id)
    {
        return GetAsync<LocationsModel>($"v2/document/{id}/locations");
    }

    /// <summary>
    /// Get the predicted documents for the user.
    /// </summary>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// </param>
    public Task<ClientResult<PDCResponse>> DocumentGetPredictedDocumentsAsync(
        object select = null)
    {
        // A null select sends no query string.
        var query_params = new Dictionary<string, object> {
 { "select", select },
};

        var url_path = BuildUrlPath("v2/document/predicted", query_params);

        return GetAsync<PDCResponse>(url_path);
    }

    /// <summary>
    /// Get the user's recent documents of a given type.
    /// </summary>
    /// <param name="type">
    /// The type of recent documents to list.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// </param>
    /// <param name="list_flags">
    /// A bit mask value that controls the search operation and its results.
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results.
    /// </param>
    /// <param name="filter">
    /// Criteria to restrict the results returned.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.
    /// </param>
    public Task<ClientResult<ListViewResponse>> DocumentGetRecentDocumentsAsync(
        string type,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object order_by = null,
        object filter = null,
        object filter_type = null)
    {
        // A single GET with no paging loop. Only the page the server returns is given back.
        var query_params = new Dictionary<string, object> {
 { "select", select },
 { "listflags", list_flags },
 { "top", top },
 { "skip", skip },
 { "orderby", order_by },
 { "filter", filter },
 { "filtertype", filter_type },
};

        var url_path = BuildUrlPath($"v2/document/recent/{type}", query_params);

        return GetAsync<ListViewResponse>(url_path);
    }

    /// <summary>
    /// (Deprecated in v2.4.0, use v1 here https://dev.netvoyage.com/apis/v1/document/index)
    /// Requests a document to be re-evaluated for indexing into the infinite knowledge platform.
    /// </summary>
    /// <param name="doc_id">
    /// Content location id, full string like VID07!c4cf28b39f94415e8ea52b0d8f2ac9a6:1716850.1
    /// </param>
    /// <param name="env_id">
    /// The repository's 11 character short ID
    /// </param>
    /// <param name="doc_num">
    /// The document's number within the repository
    /// </param>
    /// <param name="version">
    /// The version number of the indexed object
    /// </param>
    /// <param name="cabinets">
    /// Cabinet ids where this item lives (comma or pipe delimited)
    /// </param>
    /// <param name="priority">
    /// The numeric priority level, must be from 1 (highest) to 5 (lowest). The server may ignore
    /// the value you provide
    /// </param>
    /// <param name="change_state">
    /// The new state for the object (such as 1, 2, 3).
    /// </param>
    /// <param name="extension">
    /// Indexed object's file evaluation override
    /// </param>
    /// <param name="modified_date">
    /// The document object's modified date
    /// </param>
    /// <param name="doc_size">
    /// The document object's size
    /// </param>
    /// <param name="produced_by">
    /// Source for an event typically for Bluemira
    /// </param>
    public Task<ClientResult<object>> DocumentIndexRequestAsync(object doc_id, object env_id,
        object doc_num, object version, object cabinets, object priority, object change_state,
        object extension, object modified_date, object doc_size, object produced_by = null)
    {
        var post_parameters = new Dictionary<string, object>
        {
            { "DocID", doc_id },
            { "EnvId", env_id },
            { "DocNum", doc_num },
            { "Version", version },
            { "Cabinets", cabinets },
            { "Priority", priority },
            { "ChangeState", change_state },
            { "Extension", extension },
            { "ModifiedDate", modified_date },
            { "DocSize", doc_size },
            { "ProducedBy", produced_by }
        };

        // The index request is sent as query parameters on a PUT with no body. DocID and the other
        // values are escaped by BuildUrlPath, and a null ProducedBy is omitted.
        var url_path = BuildUrlPath("v2/document/index", post_parameters);

        return PutAsync<object>(url_path);
    }

    /// <summary>
    /// Get a document's detailed information.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="version">
    /// The version of the document.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<DocumentInfoReadModel>> DocumentGetInfoAsync(
        string id,
        object version = null,
        object select = null)
    {
        // When the caller does not choose, the default select requests standard, status and custom
        // attributes plus long names.
        var query_params = new Dictionary<string, object>
        {
            { "version", version },
            { "select", select ?? "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" }
        };

        var uri_path = BuildUrlPath($"v2/document/{id}/info", query_params);

        return GetAsync<DocumentInfoReadModel>(uri_path);
    }

    /// <summary>
    /// Writes overrideable attributes on the document/version/neighbors
    /// </summary>
    /// <param name="id">The document's GUID.</param>
    /// <param name="query">Parameters specified on the query string.</param>
    /// <param name="body">Parameters specified in the body of the request.</param>
    public async Task<ClientResult<DocumentModel>> DocumentPutInfoAsync(
        string id,
        DocumentInfoQueryModel query,
        DocumentInfoBodyModel body,
        CancellationToken cancellation_token = default)
    {
        // The caller's query model decides the query string, and the body model is sent as JSON
        // with PUT to the v1 info path.
        var query_params = query.GenerateDictionary();

        var uri_path = BuildUrlPath($"v1/document/{id}/info", query_params);

        return await PutAsync<DocumentInfoBodyModel, DocumentModel>(uri_path, body, cancellation_token)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Get all documents linked to known document id.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="version">
    /// The version of the document.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<List<DocumentModel>>> DocumentLinkedDocumentsAsync(
        string id,
        object version = null,
        object select = null)
    {
        // Despite the variable name, these values are sent in the query string of a GET.
        var post_parameters = new Dictionary<string, object>
        {
            { "version", version },
            { "select", select }
        };

        // The version and select values go into the query of a GET.
        var url_path = BuildUrlPath($"v2/document/{id}/linked", post_parameters);

        return GetAsync<List<DocumentModel>>(url_path);
    }


    /// <summary>
    /// Get detailed information about a list of documents.
    /// </summary>
    /// <param name="id">
    /// A list of document IDs to get info for
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// A bit mask value that controls the search operation and its results.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    public Task<ClientResult<List<DocumentModel>>> DocumentListOfDocumentsAsync(
        object id,
        object select = null,
        object list_flags = null,
        object order_by = null)
    {
        // id is an object, so its ToString output is what gets sent. A list passed here is sent as
        // its type name unless it is turned into text first.
        var query_params = new Dictionary<string, object>
        {
            { "select", select },
            { "listflags", list_flags },
            { "orderby", order_by },
            { "id", id }
        };

        // The list endpoint is read with a single GET.
        var url_path = BuildUrlPath($"v2/document/list", query_params);

        return GetAsync<List<DocumentModel>>(url_path);
    }


    /// <summary>
    /// Lock a specific document.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="comment">
    /// Comment used for checking out the document.
    /// </param>
    /// <param name="index_priority">
    /// Whether this version of the document should be prioritized with regards to content
    /// indexing, must be 0 (False) or 1 (True)
    /// </param>
    public Task<ClientResult<LockDocumentInformation>> DocumentLockAsync(
        string id,
        object comment = null,
        object index_priority = null)
    {
        // The comment and priority go in the query string, and the POST body is empty.
        var post_parameters = new Dictionary<string, object> {
 { "comment", comment },
 { "indexpriority", index_priority },
};

        var url_path = BuildUrlPath($"v2/document/{id}/lock", post_parameters);

        return PostAsync<LockDocumentInformation>(url_path);
    }

    /// <summary>
    /// Creates a new document.
    /// </summary>
    /// <param name="document">The document's attributes.</param>
    /// <param name="document_path">Full file path of the document to upload.</param>
    public async Task<ClientResult<DocumentModel>> DocumentPostAsync(
        DocumentCreate document,
        string document_path,
        CancellationToken cancellation_token = default)
    {
        // The file extension without its dot is only used to look up the MIME type. A path with no
        // extension gives an empty string.
        var extension = Path.GetExtension(document_path).TrimStart('.');

        var post_parameters = document.GenerateDictionary();

        // The file stream stays open until the awaited upload has finished. Disposing it earlier
        // would cut off the request body. A missing file throws here, outside any ClientResult
        // handling.
        using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read))
        {
            // The document's attributes go into the multipart upload alongside the file content.
            HttpContent request_content = _jsonClient.PrepareUpload(file_stream, document_path,
                MimeTypeMapper.Instance.QueryMimeType( extension), post_parameters);

            return await PostAsync<DocumentModel>("v1/document/upload", request_content, cancellation_token)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Replaces the contents of an existing document.
    /// </summary>
    /// <param name="id">
    /// The document GUID.
    /// </param>
    /// <param name="document_content_query">The document's attributes, query parameters.</param>
    /// <param name="document_path">Full file path of the document to upload.</param>
    public async Task<ClientResult<DocumentVersion>> DocumentContentsPutAsync(
        string id,
        DocumentContentChangedQuery document_content_query,
        string document_path,
        CancellationToken cancellation_token = default)
    {
        var extension = Path.GetExtension(document_path).TrimStart('.');

        // An extension the caller already set wins. The file's own extension is only the fallback.
        document_content_query.Extension = document_content_query.Extension ?? extension;

        var get_parameters = document_content_query.GenerateDictionary();

        using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read))
        {
            // Only the file is sent in the body. The attributes travel in the query string built
            // below.
            HttpContent request_content = _jsonClient.PrepareUpload(file_stream, document_path,
                MimeTypeMapper.Instance.QueryMimeType(extension), null);

            return await PutAsync<DocumentVersion>(BuildUrlPath($"v1/document/{id}", get_parameters), request_content, cancellation_token)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Checks out a document by its workspace (parentId) and name.
    /// </summary>
    /// <param name="document_checkout"></param>
    public Task<ClientResult<DocumentVersion>> DocumentPostCheckoutAsync(
        DocumentCheckout document_checkout,
        CancellationToken cancellation_token = default)
    {
        var post_parameters = document_checkout.GenerateDictionary();

        // Checkout posts the model's dictionary through the JSON overload.
        return PostAsync<DocumentVersion>("v1/document", post_parameters, cancellation_token);
    }

    /// <summary>
    /// Creates a new version of a document that has been checked out.
    /// </summary>
    /// <param name="id">
    /// The document GUID.
    /// </param>
    /// <param name="document_new_version_query">The document's attributes, query parameters.</param>
    /// <param name="document_new_version_body">The document's attributes, body parameters.</param>
    /// <param name="document_path">Full file path of the document to upload.</param>
    public async Task<ClientResult<DocumentVersion>> DocumentNewVersionPutAsync(
        string id,
        DocumentNewVersionQuery document_new_version_query,
        DocumentNewVersionBody document_new_version_body,
        string document_path,
        CancellationToken cancellation_token = default)
    {
        var extension = Path.GetExtension(document_path).TrimStart('.');

        // As with content replacement, the caller's extension wins over the one taken from the
        // path.
        document_new_version_query.Extension = document_new_version_query.Extension ?? extension;

        var get_parameters = document_new_version_query.GenerateDictionary();

        var post_parameters = document_new_version_body.GenerateDictionary();

        // As with the other uploads, the stream must remain open until PutAsync completes.
        using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read))
        {
            HttpContent request_content = _jsonClient.PrepareUpload(file_stream, document_path,
                MimeTypeMapper.Instance.QueryMimeType(extension), post_parameters);

            return await PutAsync<DocumentVersion>(BuildUrlPath($"v1/document/{id}/new", get_parameters), request_content, cancellation_token)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Checks in a document.
    /// </summary>
    /// <param name="document_checkin"></param>
    /// <param name="document_path">Full file path of the document to upload.</param>
    public async Task<ClientResult<CheckOutInformation>> DocumentPostCheckinAsync(
        DocumentCheckin document_checkin,
        string? document_path = null,
        CancellationToken cancellation_token = default)
    {
        // With a file, checkin uploads multipart content to "v1/document/checkin".
        if (document_path != null)
        {
            var extension = Path.GetExtension(document_path).TrimStart('.');

            // The extension is written back into the caller's object before its dictionary is
            // built, so the change is visible to the caller afterwards.
            document_checkin.Extension = document_checkin.Extension ?? extension;

            var post_parameters = document_checkin.GenerateDictionary();

            using (var file_stream = new FileStream(document_path, FileMode.Open, FileAccess.Read))
            {
                HttpContent request_content = _jsonClient.PrepareUpload(file_stream, document_path,
                    MimeTypeMapper.Instance.QueryMimeType(extension),  post_parameters);

                return await PostAsync<CheckOutInformation>("v1/document/checkin", request_content, cancellation_token)
                    .ConfigureAwait(false);
            }
        }

        // Without a file, the checkin fields are posted as a form to "v1/document" instead. That
        // is a different endpoint from the upload path.
        var form_content = _jsonClient.PrepareFormUpload(document_checkin.GenerateDictionary());

        return await PostAsync<CheckOutInformation>("v1/document", form_content, cancellation_token)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Find a document's matching permissions for specific users.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="user">
    /// The name or User ID (user GUID) of a user in the system, may be more than one
    /// </param>
    public Task<ClientResult<List<Permission>>> DocumentUserAccessAsync(
        string id,
        string? user = null)
    {
        // A null user omits the filter.
        var query_params = new Dictionary<string, object> {
 { "user", user },
};

        var url_path = BuildUrlPath($"v2/document/{id}/access", query_params);

        return GetAsync<List<Permission>>(url_path);
    }

    /// <summary>
    /// Copies one document to another container or to another cabinet.
    /// </summary>
    /// <param name="document_copy">The parameters to define the copy.</param>
    public Task<ClientResult<DocumentModel>> DocumentPostCopyAsync(
        DocumentCopy document_copy)
    {
        // The copy parameters come entirely from the model.
        var post_parameters = document_copy.GenerateDictionary();

        return PostAsync<DocumentModel>("v2/document/copy", post_parameters);
    }

    /// <summary>
    /// Deletes a document's entire version history and all copies.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="permanent">
    /// If 1 a document that is marked for deletion will now be permanently deleted. This
    /// operation cannot be undone.
    /// </param>
    public Task<ClientResult> DocumentDeleteAsync(
        string id,
        bool permanent = false)
    {
        // permanent is always present, so it is always sent, as "True" or "False".
        var post_parameters = new Dictionary<string, object> {
 { "permanent", permanent },
 };

        string url_path = BuildUrlPath($"v2/document/{id}", post_parameters);

        return DeleteAsync(url_path);
    }

    /// <summary>
    /// Create a new document version from an existing document.
    /// </summary>
    public Task<ClientResult<DocumentModel>> DocumentPostVersionAsync(
        string id,
        object select = null,
        object extension = null,
        object description = null,
        object ver_name = null,
        object mod_date = null,
        object source = null,
        object options = null,
        object index_priority = null)
    {
        // A null value for any of these fields leaves it out of the request.
        var post_parameters = new Dictionary<string, object> {
 { "select", select },
 { "extension", extension },
 { "description", description },
 { "vername", ver_name },
 { "moddate", mod_date },
 { "source", source },
 { "options", options },
 { "indexpriority", index_priority },
};

        // All version fields travel in the query string of a POST with no body.
        var uri_path = BuildUrlPath($"v2/document/{id}/version", post_parameters);

        return PostAsync<DocumentModel>(uri_path);
    }

    /// <summary>
    /// Writes a document attachment.
    /// </summary>
    public Task<ClientResult<DocumentAttachment>> DocumentPutAttachmentAsync(
        string id,
        string attachment_id,
        object name = null,
        object type = null,
        object description = null,
        object extension = null,
        object index_priority = null)
    {
        // Only the fields supplied are sent.
        var post_parameters = new Dictionary<string, object> {
 { "name", name },
 { "type", type },
 { "description", description },
 { "extension", extension },
 { "indexpriority", index_priority },
};

        var uri_path = BuildUrlPath($"v2/document/{id}/attachment/{attachment_id}", post_parameters);

        // The attributes are in the query string. The explicit null cast selects the dictionary
        // PutAsync overload with an empty body.
        return PutAsync<DocumentAttachment>(uri_path, (Dictionary<string, object>?)null);
    }

    /// <summary>
    /// Writes a document version's information.
    /// </summary>
    public Task<ClientResult<DocumentModel>> DocumentPutVersionAsync(
        string id,
        string version,
        object select = null,
        object extension = null,
        object description = null,
        object ver_name = null,
        object mod_date = null,
        object source = null,
        object options = null,
        object index_priority = null)
    {
        // Only the fields supplied are sent.
        var post_parameters = new Dictionary<string, object>
        {
            { "select", select },
            { "extension", extension },
            { "description", description },
            { "vername", ver_name },
            { "moddate", mod_date },
            { "source", source },
            { "options", options },
            { "indexpriority", index_priority }
        };

        var uri_path = BuildUrlPath($"v2/document/{id}/{version}", post_parameters);

        // As with attachments, the fields are in the query string and the body is empty.
        return PutAsync<DocumentModel>(uri_path, (Dictionary<string, object>?)null);
    }

    /// <summary>
    /// Digitally sign a document with the signature provided.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    /// <param name="signature">
    /// The base 64 string representing the signature image, which will be translated into a
    /// token and sent to the Digital Signature API on URL (repo "localhost").
    /// /API/DS_DigSig.asmx/CreateToken
    /// </param>
    public Task<ClientResult<object>> DocumentSignAsync(
        string id,
        object signature = null)
    {
        // The signature goes in the POST body.
        var post_parameters = new Dictionary<string, object> {
 { "signature", signature },
};

        return PostAsync<object>($"v2/document/{id}/sign", post_parameters);
    }

    /// <summary>
    /// Unlock a locked document.
    /// </summary>
    /// <param name="id">
    /// The document's GUID.
    /// </param>
    public Task<ClientResult<object>> DocumentUnlockAsync(
        string id)
    {
        // The POST body is empty.
        return PostAsync<object>($"v2/document/{id}/unlock");
    }

    /// <summary>
    /// Adds a folder (workspace) to a folder.
    /// </summary>
    /// <param name="folder">Folder to create</param>
    public Task<ClientResult<FolderInfoModel>> FolderPostAsync(
        FolderCreate folder,
        CancellationToken cancellation_token = default)
    {
        // The folder model decides which fields are sent.
        var post_parameters = folder.GenerateDictionary();

        // The folder attributes are sent as multipart content rather than JSON.
        HttpContent request_content = _jsonClient.PrepareMultipartUpload(post_parameters);

        return PostAsync<FolderInfoModel>("v1/folder", request_content, cancellation_token);
    }

    /// <summary>
    /// Delete a folder and its contents.
    /// </summary>
    /// <param name="id">
    /// Folder GUID or path
    /// </param>
    /// <param name="permanent">
    /// If 1 a document that is marked for deletion will now be permanently deleted.
    /// </param>
    /// <param name="delete_contents">
    /// If 1 run recursively delete processing.
    /// </param>
    public Task<ClientResult> FolderDeleteAsync(
        string id,
        bool permanent = false,
        bool delete_contents = false)
    {
        // Both flags are always sent, as "True" or "False".
        var post_parameters = new Dictionary<string, object> {
 { "permanent", permanent },
 { "deleteContents", delete_contents },
};

        var url_path = BuildUrlPath($"v1/folder/{id}", post_parameters);

        return DeleteAsync(url_path);
    }

    /// <summary>
    /// List the contents of a folder.
    /// </summary>
    /// <param name="id">
    /// Folder GUID
    /// </param>
    /// <param name="options">
    /// Various options to specify which attributes to return and how to filter the results.
    /// </param>
    public Task<ClientResult<List<Item>>> FolderContentsGetAsync(
        string id,
        FolderContentEnumerate? options = null)
    {
        // With no options the dictionary is null, and BuildUrlPath returns the bare folder path.
        var post_parameters = options?.GenerateDictionary();

        var url_path = BuildUrlPath($"v1/folder/{id}", post_parameters);

        return GetAsync<List<Item>>(url_path);
    }

    /// <summary>
    /// Returns the parent folder for the specified item.
    /// </summary>
    /// <param name="id">
    /// Item GUID.
    /// </param>
    public Task<ClientResult<Item>> FolderParentGetAsync(
        string id)
    {
        // The id is a path segment and is not escaped.
        return GetAsync<Item>($"v1/folder/{id}/parent");
    }

    /// <summary>
    /// Returns the ancestry of the folder or item specified.
    /// </summary>
    /// <param name="id">
    /// Item GUID.
    /// </param>
    public Task<ClientResult<List<Item>>> FolderAncestorsGetAsync(
        string id)
    {
        // The id is a path segment and is not escaped.
        return GetAsync<List<Item>>($"v1/folder/{id}/ancestry");
    }

    /// <summary>
    /// Checks to see if a user exists in the system. As of 3.0.?adding a user or group within a
    /// group by their email address now returns the user immediately. This is the preferred
    /// method of adding users or groups.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    /// <param name="email">
    /// The email address to check existence of
    /// </param>
    public Task<ClientResult<object>> CheckIfUserExistsAsync(
        string id,
        object email)
    {
        // The email is sent in the POST body.
        var post_parameters = new Dictionary<string, object> {
 { "email", email },
};

        return PostAsync<object>($"v2/repository/{id}/validate/user", post_parameters);
    }

    /// <summary>
    /// Get the information for the cabinet administrators.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    /// <param name="clear_cache">
    /// true if you want to clear the cache.
    /// </param>
    public Task<ClientResult<List<CabinetAdminInfo>>> GetCabinetsAdminInfoAsync(
        string id,
        bool? clear_cache)
    {
        // clear_cache is inserted into the path. A null value leaves an empty segment, giving a
        // path that ends in "cabinets/".
        return GetAsync<List<CabinetAdminInfo>>($"v2/repository/{id}/admin/cabinets/{clear_cache}");
    }

    /// <summary>
    /// Get the list of all document retention policies.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<RetentionPolicyModel>> GetDocumentRetentionPoliciesAsync(
        string id)
    {
        return GetAsync<RetentionPolicyModel>($"v2/repository/{id}/retentionpolicies");
    }

    /// <summary>
    /// Obtains the super administrators of the repository.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<List<UserModel>>> GetRepositoryAdministratorsAsync(
        string id)
    {
        return GetAsync<List<UserModel>>($"v2/repository/{id}/admins");
    }

    /// <summary>
    /// Get the security log event data as CSV or XML.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    /// <param name="logtype">
    /// The logging type, either security or success
    /// </param>
    /// <param name="start_date">
    /// Filter for starting date of log files that are in UTC.
    /// </param>
    /// <param name="end_date">
    /// Filter for ending date of log files that are in UTC.
    /// </param>
    /// <param name="email">
    /// A single user's email (email address or user ID). Defaults to all if not specified.
    /// </param>
    /// <param name="options">
    /// 1 - CSV, 2 - XML UTF8, 3 - XML Unicode, 4 - Ascending, 5 - Descending, 6 - OrderBy
    /// (ignored), 7 - useLocal
    /// </param>
    public Task<ClientResult<object>> LogAsync(
        string id,
        string logtype,
        object start_date,
        object end_date,
        object email = null,
        object options = null)
    {
        // The dates are sent through ToString, so their text format depends on the type the caller
        // passes.
        var query_params = new Dictionary<string, object>
        {
            { "startDate", start_date },
            { "endDate", end_date },
            { "email", email },
            { "options", options }
        };

        // logtype is inserted into the path as given.
        var url_path = BuildUrlPath($"v2/repository/{id}/log/{logtype}", query_params);

        return GetAsync<object>(url_path);
    }

    /// <summary>
    /// Modify the document retention policies.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    /// <param name="policies">
    /// One or more policy names separated by pipes ('|').
    /// </param>
    /// <param name="options">
    /// May contain one or two comma-separated values to 1) automatically verify whether a
    /// document is governed by a retention policy before moving it, and 2) automatically delete
    /// a document once it expires.<br />
    /// Although both verification and deletion occur automatically, the identification of
    /// documents that are about to be deleted must be approved by a records administrator.
    /// </param>
    public Task<ClientResult<object>> ModifyDocumentRetentionPoliciesAsync(
        string id,
        object policies,
        object options = null)
    {
        // Both values are sent in the PUT body.
        var post_parameters = new Dictionary<string, object> {
 { "policies", policies },
 { "options", options },
};

        return PutAsync<object>($"v2/repository/{id}/retentionpolicies", post_parameters);
    }

    /// <summary>
    /// Get the repository's listview layout such as sort order and columns.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<ListViewLayout>> RepositoryGetListviewLayoutAsync(
        string id)
    {
        return GetAsync<ListViewLayout>($"v2/repository/{id}/listviewlayout");
    }


    /// <summary>
    /// Gets the OCR dashboard URL for session manager
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<string>> RepositoryGetOCRDashboardAsync(
        string id)
    {
        return GetAsync<string>($"v2/repository/{id}/getOCRDashboard");
    }

    /// <summary>
    /// Get the repository's profile document attributes (metadata).
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<List<ProfileAttributeModel>>> RepositoryGetProfileAttributesAsync(
        string id,
        CancellationToken cancellation_token = default)
    {
        return GetAsync<List<ProfileAttributeModel>>($"v2/repository/{id}/profileAttribute", cancellation_token);
    }

    /// <summary>
    /// Get the repository's profile document possible attribute values for a attribute that uses
    /// selection lists.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    /// <param name="attribute_id">
    /// The attribute id. The predefined attributes (authorEditor, foldertype, author) are
    /// numbers. Use the shortName of non-predefined attributes.
    /// </param>
    /// <param name="parent_value">
    /// When the selected attribute has a dependant attribute, such as changing the date format
    /// through the document type. This parameter shows what values can be placed into the child
    /// attribute. e.g. Document Type > DefaultDatePattern.
    /// </param>
    /// <param name="select">
    /// Attribute names to select
    /// </param>
    public async Task<ClientResult<List<CustomAttribute>>> RepositoryGetAttributesValuesAsync(
        string id,
        string attribute_id,
        string? parent_value = null,
        object select = null,
        CancellationToken cancellation_token = default)
    {
        // When no select is given, key, description, parent and related fields are requested.
        var query_params = new Dictionary<string, object> {
 { "select", select ?? "key,description,parent,parentDesc,defaulting,dynamicAttrs" },
};

        ClientResult<CustomAttributesResponse> response;
        // An empty or null parent value uses the path without a parent segment. Otherwise the
        // parent value is appended as a raw, unescaped path segment.
        if(string.IsNullOrEmpty(parent_value))
        {
            var url_path =  BuildUrlPath($"v1/attributes/{id}/{attribute_id}",
                query_params);
            response = await GetAsync<CustomAttributesResponse>(url_path, cancellation_token)
               .ConfigureAwait(false);
        }
        else
        {
            var url_path =  BuildUrlPath($"v1/attributes/{id}/{attribute_id}/{parent_value}",
                query_params);
            response = await GetAsync<CustomAttributesResponse>(url_path, cancellation_token)
                .ConfigureAwait(false);
        }

        if(response.Success)
        {
            // On success the Items list may be null if the response has none. That null is
            // returned as an Ok value.
            return ClientResult.Ok(response.Value?.Items);
        }
        else
        {
            return response.AsType<List<CustomAttribute>>();
        }
    }

    /// <summary>
    /// Set the repository's listview layout such as sort order and columns.
    /// </summary>
    /// <param name="id">
    /// The repository's GUID.
    /// </param>
    public Task<ClientResult<bool>> RepositorySetListviewLayoutAsync(
        string id,
        ListViewLayout listview_layout)
    {
        return PutAsync<ListViewLayout, bool>($"v2/repository/{id}/listviewlayout", listview_layout);
    }

    /// <summary>
    /// Performs the search and returns as delimited CSV-ish format.
    /// </summary>
    /// <param name="should_email_results">
    /// When true, causes emailing of the results to the email specified in the request. For
    /// non-cloud installations, a SMTP email provider must be configured.
    /// </param>
    /// <param name="include_subfolders">
    /// When true, queries return the subfolders of the folder that is returned in the results.
    /// This parameter applies only to subfolders returned as a result of another query,
    /// therefore the folder needs to be dropped into the query with q=[drop folder here].
    /// </param>
    /// <param name="include_paths">
    /// Applicable when RecentDocType equals 1, this adds three fields to the CSV, REC_FolderPath,
    /// DOC_UNC and DOC_UNC_Path, which is full UNC path to the document locally.
    /// </param>
    /// <param name="to_excel_for_links">
    /// When true and doctype is recent. Return URL for Excel.
    /// </param>
    /// <param name="recent_doc_type">
    /// When 1 and Used with q parameter, return doctype = 1 or recent and q=user identified
    /// </param>
    /// <param name="repositories">
    /// Used when should_email_results=1. The WorkSite code can be returned by querying /API/repo
    /// -and looking for the worksite_code element.
    /// </param>
    /// <param name="date_format_client">
    /// The user's client standard date format.</p>
    /// <p>Include the server date format as ServerDateFormat, and the short code and minor code
    /// if experiencing issues related to converting the date between the server and client.
    /// </param>
    /// <param name="q">
    /// Search expression
    /// </param>
    /// <param name="field_queries">
    /// Search field expressions
    /// </param>
    /// <param name="container">
    /// Folder or workspace's GUID. If none set to cabinet's top
    /// </param>
    /// <param name="search_id">
    /// All queries are identified with a GUID, a specific GUID can be supplied
    /// </param>
    /// <param name="sub_containers">
    /// An XML container definition which identifies specific structure to search including
    /// optional criteria. This should conform to the schema specified by the ndcontainer2 doc
    /// type.
    /// </param>
    /// <param name="cabinets">
    /// Specify the cabinet GUID(s) - preferred search method. This is a comma delimited list
    /// </param>
    /// <param name="search_as">
    /// N - Respect options and Q parameter verbatim. Will override search_as option flag 1048576
    /// Y - Allow per-user and per-cabinet defaults to be set and as the default
    /// </param>
    /// <param name="refinements">
    /// A list of refinements to a query that were previously reported to the caller.
    /// </param>
    /// <param name="add_to_recents">
    /// 0 - Do not add search query to Recents / 1 - Add query to recents
    /// </param>
    /// <param name="exclude">
    /// true to exclude the recent search and false otherwise.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// Adjusts the result type, doctype=11 only supports Search Paging with a value = 5. When
    /// value is not 5 result is limited to 100 records.
    ///
    /// 0x4 = 4:  When set enables DocSize to return -1 if we can't confirm the size within the
    /// search time limit. This is much faster, but leaves it for the client to not display the
    /// size at all, show 'Unknown', recall the api to get the ACTUAL size or not offer the size
    /// in the results. The time taken by the search can vary between milliseconds or seconds
    /// depending on network performance so due to the unpredictability of this query for MAX
    /// results returned(200) it is set to -1.
    ///
    /// 0x400000 - Used with q
    ///
    /// 0x800000 - Used with q, defaults to off. Major performance impact when turned on.
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    /// <param name="filter">
    /// Criteria to restrict the results returned.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:<br />
    /// Basic (equals all), <br />
    /// Intermediate (equals any), <br />
    /// Advanced (equals all; must be used with the recent doctype).
    /// </param>
    /// <param name="search_flags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<object>> SearchDelimitedFileAsync(
        object should_email_results = null,
        object include_subfolders = null,
        object include_paths = null,
        object to_excel_for_links = null,
        object recent_doc_type = null,
        object repositories = null,
        object date_format_client = null,
        object q = null,
        object field_queries = null,
        object container = null,
        object search_id = null,
        object sub_containers = null,
        object cabinets = null,
        object search_as = null,
        object refinements = null,
        object add_to_recents = null,
        object exclude = null,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object order_by = null,
        object filter = null,
        object filter_type = null,
        object search_flags = null)
    {
        // Every option is optional, and null options are dropped.
        var query_params = new Dictionary<string, object> {
 { "ShouldEmailResults", should_email_results },
 { "IncludeSubfolders", include_subfolders },
 { "IncludePaths", include_paths },
 { "ToExcelForLinks", to_excel_for_links },
 { "RecentDocType", recent_doc_type },
 { "Repositories", repositories },
 { "DateFormatClient", date_format_client },
 { "q", q },
 { "fieldqueries", field_queries },
 { "container", container },
 { "searchid", search_id },
 { "subcontainers", sub_containers },
 { "cabinets", cabinets },
 { "searchas", search_as },
 { "refinements", refinements },
 { "addtorecents", add_to_recents },
 { "exclude", exclude },
 { "select", select },
 { "listflags", list_flags },
 { "top", top },
 { "skip", skip },
 { "skiptoken", skip_token },
 { "orderby", order_by },
 { "filter", filter },
 { "filtertype", filter_type },
 { "searchflags", search_flags },
};

        var url_path = BuildUrlPath($"v2/search/delimited", query_params);

        return GetAsync<object>(url_path);
    }

    /// <summary>
    /// Get the list of recent searches.
    /// </summary>
    public Task<ClientResult<List<RecentSearch>>> SearchRecentAsync()
    {
        return GetAsync<List<RecentSearch>>("v2/search/recent");
    }

    /// <summary>
    /// Get recent searches saved as documents.
    /// </summary>
    public Task<ClientResult<List<DocumentModel>>> SearchRecentSavedAsync()
    {
        return GetAsync<List<DocumentModel>>("v2/search/recent/saved");
    }

    /// <summary>
    /// Performs the search.
    /// </summary>
    /// <param name="q">
    /// Search expression
    /// </param>
    /// <param name="field_queries">
    /// Search field expressions
    /// </param>
    /// <param name="container">
    /// Folder or workspace's GUID. If none set to cabinet's top
    /// </param>
    /// <param name="search_id">
    /// All queries are identified with a GUID, a specific GUID can be supplied
    /// </param>
    /// <param name="sub_containers">
    /// An XML container definition which identifies specific structure to search including
    /// optional criteria. This should conform to the schema specified by the ndcontainer2 doc
    /// type.
    /// </param>
    /// <param name="cabinets">
    /// Specify the cabinet GUID(s) - preferred search method. This is a comma delimited list
    /// </param>
    /// <param name="search_as">
    /// N - Respect options and Q parameter verbatim. Will override search_as option flag 1048576
    /// Y - Allow per-user and per-cabinet defaults to be set and as the default
    /// </param>
    /// <param name="refinements">
    /// A list of refinements to a query that were previously reported to the caller.
    /// </param>
    /// <param name="add_to_recents">
    /// 0 - Do not add search query to Recents / 1 - Add query to recents
    /// </param>
    /// <param name="exclude">
    /// true to exclude the recent search and false otherwise.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// Adjusts the result type, doctype=11 only supports Search Paging with a value = 5. When
    /// value is not 5 result is limited to 100 records.
    ///
    /// 0x4 = 4:  When set enables DocSize to return -1 if we can't confirm the size within the
    /// search time limit. This is much faster, but leaves it for the client to not display the
    /// size at all, show 'Unknown', recall the api to get the ACTUAL size or not offer the size
    /// in the results. The time taken by the search can vary between milliseconds or seconds
    /// depending on network performance so due to the unpredictability of this query for MAX
    /// results returned(200) it is set to -1.
    ///
    /// 0x400000 - Used with q
    ///
    /// 0x800000 - Used with q, defaults to off. Major performance impact when turned on.
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    /// <param name="filter">
    /// Criteria to restrict the results returned.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:<br />
    /// Basic (equals all), <br />
    /// Intermediate (equals any), <br />
    /// Advanced (equals all; must be used with the recent doctype).
    /// </param>
    /// <param name="search_flags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<SearchResponse>> SearchAsync(
        object q = null,
        object field_queries = null,
        object container = null,
        object search_id = null,
        object sub_containers = null,
        object cabinets = null,
        object search_as = null,
        object refinements = null,
        object add_to_recents = null,
        object exclude = null,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object order_by = null,
        object filter = null,
        object filter_type = null,
        object search_flags = null)
    {
        // Every option is optional, and null options are dropped. This is a single page, not the
        // paging loop.
        var query_params = new Dictionary<string, object> {
 { "q", q },
 { "fieldqueries", field_queries },
 { "container", container },
 { "searchid", search_id },
 { "subcontainers", sub_containers },
 { "cabinets", cabinets },
 { "searchas", search_as },
 { "refinements", refinements },
 { "addtorecents", add_to_recents },
 { "exclude", exclude },
 { "select", select },
 { "listflags", list_flags },
 { "top", top },
 { "skip", skip },
 { "skiptoken", skip_token },
 { "orderby", order_by },
 { "filter", filter },
 { "filtertype", filter_type },
 { "searchflags", search_flags },
};

        var url_path = BuildUrlPath($"v2/search", query_params);

        return GetAsync<SearchResponse>(url_path);
    }

    /// <summary>
    /// Run a search by using a JSON like structure.
    /// </summary>
    public Task<ClientResult<SearchResponse>> SearchPostAsync(
        Search search)
    {
        // The search model is serialised as the JSON body.
        return PostAsync<Search, SearchResponse>($"v2/search", search);
    }

    /// <summary>
    /// Get the status of whether the connector to the server requires authentication through
    /// NetDocument's OAuth, SAML authentication, or is open (no authentication required).
    /// </summary>
    public Task<ClientResult<string>> StatusAuthenticatedStatusAsync()
    {
        return GetAsync<string>("v2/status/oauthrequired");
    }

    /// <summary>
    /// Get the status of the server environment for maintenance, updates, etc.
    /// </summary>
    public Task<ClientResult<string>> StatusServerModAsync()
    {
        return GetAsync<string>("v2/status/servermod");
    }

    /// <summary>
    /// Get the status of the server environment for maintenance or code updates.
    /// </summary>
    public Task<ClientResult<string>> StatusStatusAsync()
    {
        return GetAsync<string>("v2/status");
    }

    /// <summary>
    /// Get the system information configuration for the server environment.
    /// </summary>
    public Task<ClientResult<SystemEnvironment>> StatusSystemInfoAsync()
    {
        return GetAsync<SystemEnvironment>("v2/status/systeminfo");
    }

    /// <summary>
    /// (Made obsolete from v2.3.7 use v1 favorites https://dev.netvoyage.com/apis/v1/user/favorites)
    /// Get the user's favourite workspaces and folders.
    /// </summary>
    /// <param name="cabinet">
    /// The cabinet's GUID.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// 0x10 when cloud installation (Requires Security Management user and will not return
    /// collaboration spaces}
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    /// <param name="filter">
    /// Criteria to restrict the results returned.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:
    /// <ul>
    /// <li>
    /// <strong>Basic</strong> - equals all.
    /// </li>
    /// <li>
    /// <strong>Intermediate</strong> - equals any.
    /// </li>
    /// <li>
    /// <strong>Advanced</strong> -  equals all. Must be used with 'recent' doctype.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="searchflags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<ListViewResponse>> UserFavoritesGetAsync(
        string cabinet = null,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object order_by = null,
        object filter = null,
        object filter_type = null,
        object searchflags = null)
    {
        // The query is built with Add so the keys appear in this fixed order. Null entries are
        // dropped later by BuildUrlPath.
        var query_params = new Dictionary<string, object>();
        query_params.Add("cabinet", cabinet);
        query_params.Add("select", select);
        query_params.Add("listflags", list_flags);
        query_params.Add("top", top);
        query_params.Add("skip", skip);
        query_params.Add("skiptoken", skip_token);
        query_params.Add("orderby", order_by);
        query_params.Add("filter", filter);
        query_params.Add("filtertype", filter_type);
        query_params.Add("searchflags", searchflags);

        var url_path = BuildUrlPath("v2/user/favorites", query_params);

        return GetAsync<ListViewResponse>(url_path);
    }

    /// <summary>
    /// Create or refresh a user's favourite.
    /// </summary>
    /// <param name="user_guid">
    /// The user's GUID if the requestor has permission to do it.
    /// </param>
    /// <param name="action">
    /// Valid values: 1-create, 2-refresh, 3-delete
    /// </param>
    /// <param name="id">
    /// Container's GUID
    /// </param>
    /// <param name="category">
    /// When used with favorites, the data should be consistent if a user refreshes their
    /// favorites page
    /// </param>
    /// <param name="insert_after">
    /// When used with favorites, this identifies what item the new favorite should be inserted
    /// after
    /// </param>
    /// <param name="insert_at">
    /// When used with favorites, identifies where the item should be inserted, valid values are:
    /// top and bottom
    /// </param>
    /// <param name="sort">
    /// Indicates that the favorites should be re-sorted in the order they were copied
    /// </param>
    public Task<ClientResult<DetailsResponse>> UserFavoritesPostAsync(
        object action,
        string user_guid = null,
        object id = null,
        object category = null,
        object insert_after = null,
        object insert_at = null,
        object sort = null)
    {
        // The favourite fields go in the body, and only the user GUID goes in the query string.
        var post_parameters = new Dictionary<string, object>();
        post_parameters.Add("id", id);
        post_parameters.Add("action", action);
        post_parameters.Add("category", category);
        post_parameters.Add("insertafter", insert_after);
        post_parameters.Add("insertAt", insert_at);
        post_parameters.Add("sort", sort);
        // Only the user GUID is in the query, and only when it is set.
        var query_params = new Dictionary<string, object> {
 { "userGuid", user_guid },
};

        var url_path = BuildUrlPath("v2/user/favorites", query_params);

        return PostAsync<DetailsResponse>(url_path, post_parameters);
    }

    /// <summary>
    /// Obtain another user's tokens.
    /// </summary>
    /// <param name="user_id">
    /// The user's GUID.
    /// </param>
    /// <param name="repository_id">
    /// Repository's GUID.
    /// </param>
    public Task<ClientResult<List<UserToken>>> UserGetAnotherUsersTokensAsync(
        string user_id = null,
        string repository_id = null)
    {
        // Both ids are optional.
        var query_params = new Dictionary<string, object> {
 { "userId", user_id },
 { "repositoryId", repository_id },
};

        var uri_path = BuildUrlPath($"v2/user/tokens", query_params);

        return GetAsync<List<UserToken>>(uri_path);
    }

    /// <summary>
    /// Get the user's default listview layout.
    /// </summary>
    public Task<ClientResult<ListViewLayout>> UserGetDefaultListviewLayoutAsync()
    {
        return GetAsync<ListViewLayout>("v2/user/option/listviewlayout/default");
    }

    /// <summary>
    /// Gets the user's home page data as document lists grouped by category pages.
    /// </summary>
    /// <param name="user_guid">
    /// The user's GUID if the requestor has permission to do it.
    /// </param>
    /// <param name="list_flags">
    /// Controls a specific mode based upon the bits set with each bit representing an exact
    /// setting. Multiple bits may be set so as to control the command with very accurate
    /// settings.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in each document.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="filter">
    /// The http user action that triggered this action, the value may not be null or empty
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:
    /// <ul>
    /// <li>
    /// <strong>Basic</strong> - equals all.
    /// </li>
    /// <li>
    /// <strong>Intermediate</strong> - equals any.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<List<List<CategoryDocumentModel>>>> UserGetHomePageAsync(
        string user_guid = null,
        object select = null,
        object list_flags = null,
        object filter = null,
        object filter_type = null)
    {
        // Null options are dropped from the query.
        var query_params = new Dictionary<string, object> {
 { "userGuid", user_guid },
 { "select", select },
 { "listflags", list_flags },
 { "filter", filter },
 { "filtertype", filter_type },
};

        var uri_path = BuildUrlPath($"v2/user/homepage", query_params);

        return GetAsync<List<List<CategoryDocumentModel>>>(uri_path);
    }

    /// <summary>
    /// Get the user's listview layout such as sort order and columns.
    /// </summary>
    public Task<ClientResult<ListViewLayout>> UserGetListviewLayoutAsync()
    {
        return GetAsync<ListViewLayout>("v2/user/option/listviewlayout");
    }

    /// <summary>
    /// Get the last powerbar layout the user set.
    /// </summary>
    public Task<ClientResult<List<string>>> UserGetPowerbarLayoutAsync()
    {
        return GetAsync<List<string>>("v2/user/option/powerbar");
    }

    /// <summary>
    /// Get the last primary cabinet the user set.
    /// </summary>
    public Task<ClientResult<PrimaryCabinetModel>> UserGetPrimaryCabinetAsync(
        CancellationToken cancellation_token = default)
    {
        return GetAsync<PrimaryCabinetModel>("v2/user/option/primarycabinet", cancellation_token);
    }

    /// <summary>
    /// Get a user's default folder and workspace profile templates.
    /// </summary>
    /// <param name="cabinet">
    /// The cabinet GUID.
    /// </param>
    public Task<ClientResult<List<DefaultCabinetTemplate>>> UserGetUsersDefaultProfileTemplatesAsync(
        string? cabinet = null)
    {
        // A null cabinet sends no query string.
        var query_params = new Dictionary<string, object> {
 { "cabinet", cabinet },
};

        var url_path = BuildUrlPath($"v2/user/templates/profile/default", query_params);

        return GetAsync<List<DefaultCabinetTemplate>>(url_path);
    }

    /// <summary>
    /// Get users membership of groups.
    /// </summary>
    /// <param name="select">
    /// Specifies the data that should be returned in each document.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="membership">
    /// A list of groups the user is a member of.Values should be separated by a pipe character
    /// '|', delimited.
    /// Deprecated from v2.1.0, use group parameter.
    /// </param>
    public Task<ClientResult<MembershipModel>> UserMembershipAsync(
        object select = null,
        object membership = null,
        CancellationToken cancellation_token = default)
    {
        // Null options are dropped from the query.
        var query_params = new Dictionary<string, object> {
 { "select", select },
 { "membership", membership },
};

        var url_path = BuildUrlPath($"v2/user/membership", query_params);

        return GetAsync<MembershipModel>(url_path, cancellation_token);
    }

    /// <summary>
    /// Find recent locations.
    /// </summary>
    /// <param name="cabinet">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<ListViewResponse>> UserRecentLocationsAsync(
        string? cabinet = null)
    {
        // A null cabinet sends no query string.
        var query_params = new Dictionary<string, object> {
 { "cabinet", cabinet },
};

        var url_path = BuildUrlPath($"v2/user/recent/locations", query_params);

        return GetAsync<ListViewResponse>(url_path);
    }

    /// <summary>
    /// Obtain a list of workspaces that a user was recently active in.
    /// </summary>
    /// <param name="cabinet">
    /// Retrieve recent matters for one cabinet only.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// Adjusts the results for specific information such as subfolders
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    public IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> UserRecentWorkspacesGetAsync(
        string cabinet = null,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip_token = null,
        object order_by = null,
        CancellationToken cancellation_token = default)
    {
        return GetListViewPaginatedResponseAsync((inner_skip_token) => {
                // The select default is used when the caller does not supply one.
                var query_params = new Dictionary<string, object> {
 { "cabinet", cabinet },
 { "select", select ?? "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" },
 { "listflags", list_flags },
 { "top", top },
 { "skiptoken", inner_skip_token },
 { "orderby", order_by },
};

                var uri_path = BuildUrlPath($"v2/user/recent/workspaces", query_params);

                return GetAsync<ListViewResponse>(uri_path, cancellation_token);
            }, skip_token);
    }

    /// <summary>
    /// Set the user's listview layout such as sort order and columns.
    /// </summary>
    public Task<ClientResult<object>> UserSetListviewLayoutAsync(
        ListViewLayout listview_layout,
        string? repository_guid)
    {
        // A null repository GUID leaves the path ending in a slash.
        return PutAsync<ListViewLayout, object>($"v2/user/option/listviewlayout/{repository_guid}", listview_layout);
    }

    /// <summary>
    /// Save the user's powerbar layout.
    /// </summary>
    public Task<ClientResult<object>> UserSetPowerbarLayoutAsync()
    {
        return PutAsync<object>($"v2/user/option/powerbar");
    }

    /// <summary>
    /// Save the user's primary cabinet.
    /// </summary>
    public Task<ClientResult<object>> UserSetPrimaryCabinetAsync(
        PrimaryCabinetModel primary_cabinet_model)
    {
        return PutAsync<PrimaryCabinetModel, object>("v2/user/option/primarycabinet", primary_cabinet_model);
    }

    /// <summary>
    /// Sets a user's default folder and workspace profile templates.
    /// Clear default templates by specifying No Template
    /// </summary>
    public Task<ClientResult<string>> UserSetUsersDefaultProfileTemplatesAsync()
    {
        return PutAsync<string>($"v2/user/templates/profile/default");
    }

    /// <summary>
    /// Update the number of favorite workspaces that are shown on 'My Home'.
    /// </summary>
    /// <param name="number_to_display">
    /// Number to update to must be integer between 1 and 20
    /// </param>
    /// <param name="user_guid">
    /// The user's GUID if the requestor has permission to do it.
    /// </param>
    public Task<ClientResult<object>> UserUpdateHomePageFavoriteWorkspacesCountAsync(
        int? number_to_display,
        string? user_guid = null)
    {  

        // The count is sent as the JSON body. Only the optional user GUID is in the query.
        var query_params = new Dictionary<string, object>
        {
            { "userGuid", user_guid }
        };

        var uri_path = BuildUrlPath("v2/user/homepage/fwc", query_params);

        return PutAsync<int?, object>(uri_path, number_to_display);
    }

    /// <summary>
    /// Gets if a user is deactivated from a repository
    /// </summary>
    /// <param name="repository_guid">
    /// The repository GUID.
    /// </param>
    /// <param name="user_id">
    /// The user's email address or GUID
    /// </param>
    public Task<ClientResult<DisabledRepository>> GetDeactivatedStatusAsync(
        string repository_guid,
        string user_id)
    {
        return GetAsync<DisabledRepository>($"v2/repository/{repository_guid}/user/{user_id}/deactivated");
    }
    /// <summary>
    /// Gets all options and details about groups in a repository
    /// </summary>
    /// <param name="repository_guid">
    /// The repository's guid.
    /// </param>
    /// <param name="show_hidden_groups">
    /// Determines whether to return hidden groups
    /// </param>
    /// <param name="group_list_type">
    /// /The GroupListTypes value(e.g 1, 2, 10, etc). If not specified, returns all group types.
    /// /Note: Value of 6 does not exist as of 5/20.
    /// </param>
    /// <param name="search_term">
    /// Name of Group
    /// </param>
    /// <param name="skip">
    /// Page Skip offset
    /// </param>
    /// <param name="top">
    /// Page Size to return
    /// </param>
    public Task<ClientResult<List<GroupDetailsModel>>> GetGroupsInfoAsync(
        string repository_guid,
        object show_hidden_groups = null,
        object group_list_type = null,
        object search_term = null,
        object skip = null,
        object top = null)
    {
        // Only options that are set are sent.
        var query_params = new Dictionary<string, object>
        {
            { "showhiddengroups", show_hidden_groups },
            { "grouplisttype", group_list_type },
            { "searchterm", search_term },
            { "skip", skip },
            { "top", top }
        };

        var uri_path = BuildUrlPath($"v2/repository/{repository_guid}/group", query_params);

        return GetAsync<List<GroupDetailsModel>>(uri_path);
    }

    /// <summary>
    /// Gets user info
    /// </summary>
    /// <param name="repository_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The user email address or GUID
    /// </param>    
    public Task<ClientResult<UserInfo>> GetUserInfoAsync(
        string repository_guid,
        string id)
    {
        return GetAsync<UserInfo>($"v2/repository/{repository_guid}/user/{id}");
    }
    /// <summary>
    /// Gets user and groups info
    /// </summary>
    /// <param name="repository_guid">
    /// The repository guid
    /// </param>
    public Task<ClientResult<RepositoryUsersInfo>> GetUsergroupsInfoAsync(
        string repository_guid)
    {
        return GetAsync<RepositoryUsersInfo>($"v2/repository/{repository_guid}/users");
    }
    /// <summary>
    /// Allow or disallow user's access on the repository specified.
    /// </summary>
    /// <param name="repository_guid">
    /// The repository's GUID.
    /// </param>
    /// <param name="user_id">
    /// The user GUID.
    /// </param>
    /// <param name="userid">
    /// Deprecated in v2.3.0, use 'id' as part of the URL path.
    /// The repository's GUID.
    /// </param>
    /// <param name="repository_id">
    /// DEPRECATED
    /// </param>
    /// <param name="disabled">
    /// 1 (disable) or 0 (enable).
    /// </param>    
    public Task<ClientResult<object>> SetDeactivatedReposAsync(
        string repository_guid,
        string user_id,
        object disabled,
        object userid = null,
        object repository_id = null)
    {
        // The user and repository ids appear both in the path and in the query. The deprecated
        // userid and repository_id parameters are never sent.
        var query_params = new Dictionary<string, object>
        {
            { "userid", user_id },
            { "repositoryid", repository_guid },
            { "disabled", disabled }
        };

        var uri_path = BuildUrlPath($"v2/repository/{repository_guid}/user/{user_id}/deactivated", query_params);

        return PutAsync<object>(uri_path);
    }

    /// <summary>
    /// Get a list of document-based workspaces associated with the specified matter container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID that contains the workspace
    /// </param>
    /// <param name="select">
    /// Contains standardAttributes, statusAttributes and customAttributes.
    /// </param>        
    public Task<ClientResult<List<DocumentModel>>> WorkspaceDocumentsGetAsync(
        string id,
        string? select = null)
    {
        // A null select sends no query string.
        var query_params = new Dictionary<string, object>
        {
            { "select", select }
        };

        var uri_path = BuildUrlPath($"v1/workspace/{id}/documents", query_params);

        return GetAsync<List<DocumentModel>>(uri_path);
    }

    /// <summary>
    /// Get the sub-containers for a document-based workspace
    /// </summary>
    /// <param name="id">
    /// The workspace's GUID
    /// </param>
    /// <param name="select">
    /// Contains standardAttributes, statusAttributes and customAttributes.
    /// </param>            
    public Task<ClientResult<List<ContainerModel>>> WorkspaceContainersGetAsync(
        string id,
        string? select = null)
    {
        // A null select sends no query string.
        var query_params = new Dictionary<string, object>
        {
            { "select", select }
        };

        var uri_path = BuildUrlPath($"v1/workspace/{id}", query_params);

        return GetAsync<List<ContainerModel>>(uri_path);
    }

    /// <summary>
    /// File&QOH;&QOH; filingAdd FileExisting documentUpdates WS profile information and saves to
    /// designated file-specified attribute and value. Example call: FileExisting/FileNew -
    /// Client directory managements
    /// </summary>
    /// <param name="id">
    /// The workspace's GUID.
    /// </param>
    /// <param name="item">
    /// The GUID of the item
    /// </param>            
    public Task<ClientResult<object>> WorkspaceFileDocumentGetAsync(
        string id,
        string item)
    {
        // The fixed action "file" and the item id are sent as query parameters on an empty POST.
        var dictionary = new Dictionary<string, object>
        {            
            { "action", "file" },
            { "item", item }
        };
        var queryParams = BuildUrlPath($"v1/workspace/{id}", dictionary);

        return PostAsync<object>(queryParams);
    }
    /// <summary>
    /// Get a matter based on custom attributes.
    /// </summary>
    /// <param name="cabinet_id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="custom1">
    /// The matters's number
    /// </param>
    /// <param name="custom2">
    /// The client's number
    /// </param>
    public async Task<ClientResult<WorkspaceModel>> WorkspaceByCustomsGetAsync(
        string cabinet_id,
        string custom1 = null,
        string custom2 = null,
        CancellationToken cancellation_token = default)
    {
        // The "=11(ndws)" query is sent on every form of this call. The custom values become raw
        // path segments.
        var dictionary = new Dictionary<string, object>
        {
            { "q", "=11(ndws)" }
        };
        string url_path;

        // custom2 is only used when custom1 is present. custom2 on its own is ignored.
        if (custom1 != null)
        {
            if (custom2 != null)
            {
                url_path = BuildUrlPath($"v1/workspace/{cabinet_id}/{custom1}/{custom2}/info", dictionary);
            }
            else
            {
                url_path = BuildUrlPath($"v1/workspace/{cabinet_id}/{custom1}/info", dictionary);
            }
        }
        else
        {
            url_path = BuildUrlPath($"v1/workspace/{cabinet_id}/info", dictionary);
        }
        return await GetAsync<WorkspaceModel>(url_path, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Adds workspaces to a policy
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policy_id">
    /// The policy GUID
    /// </param>
    public Task<ClientResult<PolicyWorkspaces>> AddPolicyWorkspacesAsync(
        string repo_guid,
        string id,
        string policy_id)
    {
        return PutAsync<PolicyWorkspaces>($"v2/wsm/{repo_guid}/{id}/{policy_id}/workspaces");
    }

    /// <summary>
    /// Creates a policy by adding engine settings
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    public Task<ClientResult<WorkspaceSecurityManagerPolicy>> CreatePolicyAsync(
        string repo_guid,
        string id)
    {
        return PostAsync<WorkspaceSecurityManagerPolicy>($"v2/wsm/{repo_guid}/{id}");
    }

    /// <summary>
    /// Deletes one or more policies identified by the policies param.
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policies">
    /// One or more policy GUIDs separated by a comma '|'.
    /// <br />Example:
    /// <br />cba7d478-5162-43fa-a4a6-edec12383bf4" or for more than one -
    /// 5304ff35-4114-4e97-b49e-3d7adc46f300|c13d0a0b-0e8f-452d-a277-ecfea6519c42* @
    /// </param>
    public Task<ClientResult> DeletePoliciesAsync(
        string repo_guid,
        string id,
        object policies = null)
    {
        // The policy list goes in the query string of the DELETE. A null list is omitted.
        var dictionary = new Dictionary<string, object>
        {            
            { "policies", policies }            
        };
        var query_params = BuildUrlPath($"v2/wsm/{repo_guid}/{id}", dictionary);

        return DeleteAsync(query_params);
    }

    /// <summary>
    /// Downloads the log that was generated from the policy
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policy_id">
    /// The policy GUID
    /// </param>
    public Task<ClientResult<object>> DownloadPolicyHistoryLogAsync(
        string repo_guid,
        string id,
        string policy_id)
    {
        return GetAsync<object>($"v2/wsm/{repo_guid}/{id}/policyhistory/{policy_id}/log");
    }

    /// <summary>
    /// Returns the policies that match the search term
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="order_by">
    /// Determines whether Policy names can be edited from the Workspace Security Manager
    /// </param>
    /// <param name="order_direction">
    /// Determines whether archive should be enabled on the policy
    /// </param>
    /// <param name="search_term">
    /// Indicates when the policy was created or last edited
    /// </param>
    /// <param name="skip">
    /// Determines whether to 'Disable' the policy
    /// </param>
    /// <param name="top">
    /// Determines whether the policy should be triggered after a timer
    /// </param>
    public Task<ClientResult<PaginatedResponseWorkspaceSecurityManagerPolicy>> FindPoliciesAsync(
        string repo_guid,
        string id,
        object order_by = null,
        object order_direction = null,
        object search_term = null,
        object skip = null,
        object top = null)
    {
        // Only parameters that are set are sent; nulls are dropped by BuildUrlPath.
        var dictionary = new Dictionary<string, object>
        {            
            { "orderBy", order_by },
            { "orderDirection", order_direction },
            { "searchterm", search_term },
            { "skip", skip },
            { "top", top }
        };
        var query_params = BuildUrlPath($"v2/wsm/{repo_guid}/{id}/policies/search", dictionary);

        return GetAsync<PaginatedResponseWorkspaceSecurityManagerPolicy>(query_params);
    }

    /// <summary>
    /// Gets all policies in a repository
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    public Task<ClientResult<List<WorkspaceSecurityManagerPolicy>>> GetPoliciesAsync(
        string repo_guid,
        string id)
    {
        return GetAsync<List<WorkspaceSecurityManagerPolicy>>($"v2/wsm/{repo_guid}/{id}");
    }

    /// <summary>
    /// Gets history of a policy in a repository
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policy_id">
    /// The policy GUID
    /// </param>
    public Task<ClientResult<List<WorkspaceSecurityManagerPolicyHistory>>> GetPolicyHistoryAsync(
        string repo_guid,
        string id,
        string policy_id)
    {
        return GetAsync<List<WorkspaceSecurityManagerPolicyHistory>>($"v2/wsm/{repo_guid}/{id}/policyhistory/{policy_id}");
    }

    /// <summary>
    /// Gets the policy settings by cabinet
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    public Task<ClientResult<List<PolicySettings>>> GetPolicySettingsAsync(
        string repo_guid,
        string id)
    {
        return GetAsync<List<PolicySettings>>($"v2/wsm/{repo_guid}/{id}/policysettings");
    }

    /// <summary>
    /// Gets a policy's list of workspaces that are associated with it.
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policies_ids">
    /// The policy GUID or string with list of policy GUIDs separated by comma '|'.
    /// </param>
    public Task<ClientResult<List<PolicyWorkspaces>>> GetPolicyWorkspacesAsync(
        string repo_guid,
        string id,
        object policies_ids)
    {
        // The policy ids go in the query string.
        var dictionary = new Dictionary<string, object>
        {            
            { "policiesIds", policies_ids }
        };
        var uri_path = BuildUrlPath($"v2/wsm/{repo_guid}/{id}/policyWorkspaces", dictionary);

        return GetAsync<List<PolicyWorkspaces>>(uri_path);
    }

    /// <summary>
    /// Gets all existing workspaces under a cabinet.
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="attrid">
    /// The link ID of the custom attribute(attr85 in this case) used to identify Workspaces.
    /// </param>
    /// <param name="offset">
    /// Used for pagination. The current offset of the workspaces already returned
    /// </param>
    /// <param name="count">
    /// Used for pagination. The max amount of item returned
    /// </param>
    /// <param name="search">
    /// Search term, if any
    /// </param>
    /// <param name="link_key">
    /// Contains the attribute key aka link key of the custom attribute, e.g., attr85
    /// </param>
    /// <param name="search_column">
    /// Search column such as wsname: Workspace Name, attr85: Client Matter Number, attr96 :
    /// Secondary Client Matter Number
    /// </param>
    /// <param name="options">
    /// Additional transfer options. See Workspace lookup options.
    /// </param>
    /// <param name="cabinet_guid">
    /// Deprecated. The cabinet's GUID
    /// </param>
    public Task<ClientResult<WorkspaceLookupResponse>> GetWorkspacesAsync(
        string repo_guid,
        string id,
        object attrid,
        object offset,
        object count,
        object search,
        object link_key,
        object search_column = null,
        object options = null,
        object cabinet_guid = null)
    {
        // attrid, offset, count, search and link_key are required by the method signature, but
        // they are still omitted from the query when passed as null.
        var dictionary = new Dictionary<string, object>
        {            
            { "attrid", attrid },
            { "offset", offset },
            { "count", count },
            { "search", search },
            { "searchcolumn", search_column },
            { "options", options },
            { "linkkey", link_key },
            { "cabinetguid", cabinet_guid }
        };
        var uri_path = BuildUrlPath($"v2/wsm/{repo_guid}/{id}/workspaces", dictionary);

        return GetAsync<WorkspaceLookupResponse>(uri_path);
    }

    /// <summary>
    /// Modifies an existing policy's name, description or engine settings.
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policy_id">
    /// The policy GUID
    /// </param>
    /// <param name="name">
    /// Determines whether Policy names can be edited from the Workspace Security Manager
    /// </param>
    /// <param name="settings">
    /// Engine settings
    /// </param>
    /// <param name="description">
    /// Description of the policy
    /// </param>
    public Task<ClientResult<object>> ModifyPolicyAsync(
        string repo_guid,
        string id,
        string policy_id,
        object name,
        object settings,
        object description = null)
    {
        var dictionary = new Dictionary<string, object>
        {            
            { "name", name },
            { "description", description },
            { "settings", settings }
        };

        // Name, description and settings are sent as the PUT body to the policy's path.
        return PutAsync<object>($"v2/wsm/{repo_guid}/{id}/{policy_id}", dictionary);
    }


    /// <summary>
    /// Gets access control policy settings
    /// </summary>
    /// <param name="repo_guid">
    /// The repository's GUID
    /// </param>
    /// <param name="id">
    /// The cabinet's GUID
    /// </param>
    /// <param name="policy_id">
    /// The policy GUID
    /// </param>
    public Task<ClientResult<List<AccessControlResponse>>> ModifyPolicyAccessConfigurationAsync(
        string repo_guid,
        string id,
        string policy_id)
    {
        return GetAsync<List<AccessControlResponse>>($"v2/wsm/{repo_guid}/{id}/accesscontrol/{policy_id}");
    }
}
