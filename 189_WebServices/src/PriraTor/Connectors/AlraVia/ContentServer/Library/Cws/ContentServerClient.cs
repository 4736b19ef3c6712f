/*
 * Wraps four SOAP service clients (content, document management, member and workflow) behind one
 * asynchronous API that returns ClientResult values. Every public operation builds a request
 * inside a lambda, and ExecuteRequestAsync passes that lambda the session's authentication token,
 * which is cast to each service's own authentication type. Multi-step operations chain calls and
 * return the first failure, retyped, before any later call is made. Document and version content
 * does not travel through the document-management calls: they hand back a context id, and the
 * content service then uploads or downloads the bytes. Category metadata is built from server-side
 * attribute group templates filled from CategoryValue lists, and server Node and Member objects
 * are flattened into NodeInfo and MemberInfo.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library.Core.Http;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Core.Http.Soap;
using WebServices;
using WebServices.Cws.ContentService;
using WebServices.Cws.DocumentManagement;
using WebServices.Cws.MemberService;
using WebServices.Cws.WorkflowService;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.Threading.Tasks;
using File = System.IO.File;


namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    //-----------------------------------------------------------------
    //  ContentServerClient
    //
    /// <summary>
    /// Client for communication with CWS endpoint
    /// </summary>
    public class ContentServerClient : ClientBase, IContentServerClient
    {
        /// <summary>
        /// Content service client that carries the file streams. Its binding's send and receive
        /// timeouts are overwritten before each upload or download, so whichever transfer last set
        /// them decides the value used for the next one.
        /// </summary>
        private readonly ContentServiceClient _contentServiceHandler;
        /// <summary>
        /// Document management client used for node, category, template and version-context calls.
        /// Context ids it returns are consumed by the content service client.
        /// </summary>
        private readonly DocumentManagementClient _documentManagementHandler;
        /// <summary>
        /// Member service client used for user, group and member search lookups.
        /// </summary>
        private readonly MemberServiceClient _memberServiceHandler;
        /// <summary>
        /// Workflow service client, used only when a workflow map definition is fetched and a
        /// process is started from it.
        /// </summary>
        private readonly WorkflowServiceClient _workflowServiceHandler;



        //-----------------------------------------------------------------------
        //  Constructor
        //
        /// <summary>
        /// Initialises a CWS client.
        /// </summary>
        /// <param name="session">The authentication token.</param>
        /// <param name="logger"></param>
        public ContentServerClient(ILogger logger, Session session) : base(logger, session)
        {
            // Only the content-service binding is created with allowTransfers set, since it is the
            // one that moves file streams. It is also the only binding whose timeouts this class
            // later changes, so each service gets its own binding object and those changes stay
            // off the other three.
            var basic_handler = WcfBindingHelper.CreateBasicHttpBinding(Session.SessionParameters.UseHttps(), Session.SessionParameters.UseWindowsAuthentication(), allowTransfers:true);
            _contentServiceHandler = new ContentServiceClient(basic_handler, Session.SessionParameters.ContentServiceEndpointAddress());

            // The other three bindings use the same HTTPS and Windows-authentication settings from
            // the session parameters, but without the transfer option.
            var basic_handler2 = WcfBindingHelper.CreateBasicHttpBinding(Session.SessionParameters.UseHttps(), Session.SessionParameters.UseWindowsAuthentication()); 
            _documentManagementHandler = new DocumentManagementClient(basic_handler2, Session.SessionParameters.DocumentManagementEndpointAddress());

            var basic_handler3 = WcfBindingHelper.CreateBasicHttpBinding(Session.SessionParameters.UseHttps(), Session.SessionParameters.UseWindowsAuthentication());
            _memberServiceHandler = new MemberServiceClient( basic_handler3, Session.SessionParameters.MemberServiceEndpointAddress() );

            var basic_handler4 = WcfBindingHelper.CreateBasicHttpBinding(Session.SessionParameters.UseHttps(), Session.SessionParameters.UseWindowsAuthentication());
            _workflowServiceHandler = new WorkflowServiceClient(basic_handler4, Session.SessionParameters.WorkflowServiceEndpointAddress());
        }

        //-----------------------------------------------------------------------
        //  CreateRecordsManagementClient
        //
        /// <summary>
        /// Creates a records manager client object.
        /// </summary>
        /// <returns>RM client object.</returns>
        public IRecordsManagementClient CreateRecordsManagementClient()
        {
            // The new client gets this client's Logger and the same Session instance, not a copy,
            // so both work against one session.
            return new RecordsManagementClient(Logger, Session);
        }

        //-----------------------------------------------------------------------
        //  CreateSecurityClearanceClient
        //
        /// <summary>
        /// Creates a security clearance client object.
        /// </summary>
        /// <returns>Security clearance client object.</returns>
        public ISecurityClearanceClient CreateSecurityClearanceClient()
        {
            // Like the records management client, this one shares the current Logger and Session
            // object.
            return new SecurityClearanceClient(Logger, Session);
        }

        //-----------------------------------------------------------------------
        //  DisconnectAsync
        //
        /// <summary>
        /// Terminates the current session.
        /// </summary>
        /// <returns>Client result.</returns>
        public Task<ClientResult> DisconnectAsync()
        {
            // Only the local Session is invalidated and no request is sent to any service, so the
            // returned task is already complete with an Ok result.
            Session.Invalidate();

            return Task.FromResult(ClientResult.Ok());
        }


        /// <summary>
        /// Uploads a local file into a content context id that an earlier document-management call
        /// created. The string it returns is the service's upload result, which CreateDocumentAsync
        /// parses as the new node id.
        /// </summary>
        private async Task<ClientResult<string>> UploadFileToContentService(string context_id, FileInfo file_info)
        {
            // File metadata sent with the upload comes from the local file system: creation time,
            // last write time, file name and length in bytes.
            FileAtts file_attributes = new FileAtts();
            file_attributes.CreatedDate = file_info.CreationTime;
            file_attributes.ModifiedDate = file_info.LastWriteTime;
            file_attributes.FileName = file_info.Name;
            file_attributes.FileSize = file_info.Length;

            Logger.LogDebug($"Calculating timeout for file upload: FileLength={file_info.Length}");
            // The timeout scales with the file size, so a large file is given more time than the
            // binding default before the transfer is abandoned.
            TimeSpan file_upload_timeout = FileUploadHelper.CalculateRequestTimeout(file_info.Length);
          
            Logger.LogInformation($"Setting receive/send timeout = {file_upload_timeout.TotalMilliseconds}ms");
            // The timeouts are set on the shared binding before the request is built, so they
            // apply to this upload call.
            _contentServiceHandler.Endpoint.Binding.ReceiveTimeout = file_upload_timeout;
            _contentServiceHandler.Endpoint.Binding.SendTimeout = file_upload_timeout;

            // The using block keeps the stream open until the awaited request has completed, so
            // the service reads the contents while the file is still open. The file is closed on
            // both success and failure.
            using (FileStream file_stream = file_info.OpenRead())
            {
                return await ExecuteRequestAsync(authentication_token =>
                {
                    var content_request = new UploadContentRequest
                    {
                        OTAuthentication = (WebServices.Cws.ContentService.OTAuthentication)authentication_token,
                        contextID = context_id,
                        fileAtts = file_attributes,
                        contents = file_stream
                    };

                    // The FileStream is handed to the request as the upload body, so the file's
                    // bytes are read during this call.
                    return _contentServiceHandler.UploadContentAsync(content_request);
                }).HandleResult(data => data.UploadContentResult).ConfigureAwait(false);
            }
        }


        /// <summary>
        /// Downloads the content behind a context id into a stream the caller owns. The target
        /// stream is written to but never disposed or rewound here.
        /// </summary>
        private Task<ClientResult<bool>> DownloadFileFromContentServiceAsync(string context_id, Stream target_stream)
        {
            // Downloads use a fixed 300-second timeout whatever their size, unlike uploads, whose
            // timeout is computed from the file length.
            TimeSpan file_upload_timeout = TimeSpan.FromSeconds(300);

            Logger.LogInformation($"Setting receive/send timeout = {file_upload_timeout.TotalMilliseconds}ms");
            _contentServiceHandler.Endpoint.Binding.ReceiveTimeout = file_upload_timeout;
            _contentServiceHandler.Endpoint.Binding.SendTimeout = file_upload_timeout;

            return ExecuteRequestAsync(authentication_token =>
            {
                var content_request = new DownloadContentRequest
                {
                    OTAuthentication = (WebServices.Cws.ContentService.OTAuthentication)authentication_token,
                    contextID = context_id
                };

                return _contentServiceHandler.DownloadContentAsync(content_request); 
            }).HandleAwaitableResult<DownloadContentResponse, bool>(async data =>
            {
                // The response body is copied asynchronously into the caller's stream, and the
                // result is Ok(true) only after the whole copy has finished.
                await data.DownloadContentResult.CopyToAsync(target_stream).ConfigureAwait(false);
                return ClientResult.Ok(true);
            }); 
        }

        /// <summary>
        /// Create a new OTCS document
        /// </summary>
        /// <param name="parent_volume_id">The Volume Id of the parent node.</param>
        /// <param name="parent_id">The ID of the parent node.</param>
        /// <param name="name">The display name for the new document.</param>
        /// <param name="file_info">The reference to the file to be saved.</param>
        /// <param name="category_values">The category values.</param>
        /// <param name="description"></param>
        /// <param name="uses_advanced_versioning"></param>
        /// <param name="inherit_categories"></param>
        public async Task<ClientResult<long>> CreateDocumentAsync(long parent_volume_id, long parent_id, string name, FileInfo file_info, List<CategoryValue> category_values, string description, bool uses_advanced_versioning, bool inherit_categories)
        {
            // With inherit_categories set, parent_id is the node whose metadata is read as the
            // base. The given category values are then merged on top.
            var metadata_result = await CreateObjectMetadataAsync(category_values, parent_id, inherit_categories).ConfigureAwait(false);
            if (!metadata_result.Success)
            {
                return metadata_result.AsType<long>();
            }

            var create_result = await ExecuteRequestAsync(authentication_token =>
            {
                var document_request = new CreateDocumentContextRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication_token,
                    parentID = parent_id,
                    name = name,
                    comment = description,
                    advancedVersionControl = uses_advanced_versioning,
                    metadata = metadata_result.Value
                };

                // The service creates a document context and returns its id as a string. The
                // document exists only once the content has been uploaded against that id.
                return _documentManagementHandler.CreateDocumentContextAsync(document_request);
            }).ConfigureAwait(false);

            // If creating the context fails, no upload is tried and the failure is returned as a
            // long result.
            if (!create_result.Success)
            {
                return create_result.AsType<long>();
            }

            // Upload file to ContentService.
            return await UploadFileToContentService(create_result.Value.CreateDocumentContextResult, file_info).HandleResult(data => long.Parse(data)).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds a new version to an existing document by the same context-then-upload sequence used
        /// for creation. The document itself, not its parent, supplies any inherited metadata.
        /// </summary>
        public async Task<ClientResult> AddVersionAsync(NodeInfo document, FileInfo file_info, List<CategoryValue> category_values, string description, bool is_major_version, bool inherit_categories)
        {
            // Metadata to inherit from the parent
 
            // Additional metadata to assign (e.g. category values, ratings)
            var metadata_result = await CreateObjectMetadataAsync(category_values, document.ID, inherit_categories).ConfigureAwait(false);
            // A metadata failure ends the call before any version context is requested.
            // AsType<long> only retypes the failure, which the method returns as a plain
            // ClientResult.
            if (!metadata_result.Success)
            {
                return metadata_result.AsType<long>();
            }

            // Handle advanced versioning (Major/Minor versions)
            if (document.UsesAdvancedVersioning && is_major_version)
            {
                // A major version is requested only when the document uses advanced versioning and
                // the caller asked for a major version. Every other case, including minor versions
                // of advanced documents, takes the standard path below.
                return await ExecuteRequestAsync( authentication_token =>
                {
                    var document_request = new AddMajorVersionContextRequest
                    {
                        OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication_token,
                        ID = document.ID,
                        metadata = metadata_result.Value
                    };
                    return _documentManagementHandler.AddMajorVersionContextAsync(document_request);

                }).HandleAwaitableResult(data => UploadFileToContentService(data.AddMajorVersionContextResult, file_info)).AsTypeless().ConfigureAwait(false);
            }

            // Standard version addition
            return await ExecuteRequestAsync( authentication_token =>
            {
                var document_request = new AddVersionContextRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication_token,
                    ID = document.ID,
                    metadata = metadata_result.Value
                };
                // The version context id returned here is passed to the upload, and AsTypeless
                // drops the upload's string result so that only success or failure is returned.
                return _documentManagementHandler.AddVersionContextAsync(document_request);

            }).HandleAwaitableResult(data => UploadFileToContentService(data.AddVersionContextResult, file_info)).AsTypeless().ConfigureAwait(false);
        }

        /// <summary>
        /// Starts a workflow in two calls: it fetches the map's process definition by
        /// workflow_map_id, then creates a process from that definition with the document attached.
        /// </summary>
        public async Task<ClientResult<long>> StartWorkflowAsync(long volume_id, long workflow_map_id, long document_id)
        {
            // Fetch the worklow map definition
            var workflow_map_result = await ExecuteRequestAsync(authentication_token =>
            {
                // The workflow map's node id is sent as objectID to fetch its process definition.
                var definition_request = new GetProcessDefinitionRequest
                {
                    OTAuthentication = (WebServices.Cws.WorkflowService.OTAuthentication)authentication_token,
                    objectID = workflow_map_id
                };

                return _workflowServiceHandler.GetProcessDefinitionAsync(definition_request);
            }).ConfigureAwait(false);

            if (!workflow_map_result.Success)
            {
                return workflow_map_result.AsType<long>();
            }

            // Start the worklow instance
            return await ExecuteRequestAsync(authentication_token =>
            {
                // The definition fetched above is sent back unchanged as processDef. The instance
                // name is empty, document_id is the only attachment, and no member roles are
                // assigned.
                var workflow_request = new CreateProcessRequest
                {
                    OTAuthentication = (WebServices.Cws.WorkflowService.OTAuthentication)authentication_token,
                    processDef = workflow_map_result.Value.GetProcessDefinitionResult,
                    processName = "",   // name for the process instance.
                    attachments = new[] { document_id },   // not sure if document is an attachment or just linked to the process when it is created. Node IDs.
                    memberRoleIDs = null
                };

                return _workflowServiceHandler.CreateProcessAsync(workflow_request);
            }).HandleResult(data => data.CreateProcessResult.ProcessID).ConfigureAwait(false);
        }

        /// <summary>
        /// Lists the direct children of parent_node with full data (partialData is false) and
        /// converts each child through ConvertNode.
        /// </summary>
        public Task<ClientResult<List<NodeInfo>>> GetSubNodesAsync(NodeInfo parent_node)
        {
            return ExecuteRequestAsync(authentication_token =>
            {
                var list_request = new ListNodesRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication_token,
                    parentID = parent_node.ID,
                    partialData = false
                };

                // A null node list from the service is mapped to an empty list rather than null.
                return _documentManagementHandler.ListNodesAsync(list_request);
            }).HandleResult(data => data.ListNodesResult?.Select(node => ConvertNode(node)).ToList() ?? new List<NodeInfo>());
        }

        /// <summary>
        /// Fetches one version's content in two steps: the document-management service returns a
        /// content context id for that version, and the content service then streams it into
        /// target_stream.
        /// </summary>
        public Task<ClientResult> FetchVersionAsync(long document_volume_id, long document_id, long version_id, Stream target_stream)
        {
            // version_id is sent as the version number (versionNum), not as a separate version
            // object id.
            return ExecuteRequestAsync(authentication_token =>
            {
                var context_request = new GetVersionContentsContextRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication_token,
                    ID = document_id,
                    versionNum = version_id
                };

                return _documentManagementHandler.GetVersionContentsContextAsync(context_request);
            }).HandleAwaitableResult(data => DownloadFileFromContentServiceAsync(data.GetVersionContentsContextResult, target_stream)).AsTypeless();
        }

        /// <summary>
        /// Looks up a member by id and, for users, adds the name of their department group as
        /// MemberInfo.Department.
        /// </summary>
        public async Task<ClientResult<MemberInfo>> GetMemberByIDAsync(long user_id)
        {
            // NB. We need two calls to get user, e.g. we are unable to get a valid Member
            // because the Member.GroupID does not match the volume the user belongs too.
            // Only the Member.UserID appears to be valid and conversion to Member is not possible.
            // Restriction in API?

            // Fetch the user used to create the session
            var user_result = await ExecuteRequestAsync(authentication =>
            {
                // The first lookup returns the member itself, which can be a user or a group.
                var get_request = new GetMemberByIdRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication,
                    memberID = user_id
                };

                return _memberServiceHandler.GetMemberByIdAsync(get_request);

            }).ConfigureAwait(false);

            if (!user_result.Success)
            {
                return user_result.AsType<MemberInfo>();
            }

            // A failed first lookup has already returned, so the member here comes from a
            // successful response.
            var member = user_result.Value.GetMemberByIdResult;

            // The group name stays empty for any member that is not a User, and ConvertMember then
            // leaves Department unset anyway.
            var group_name = string.Empty;

            // Fetch the user group info (should be one!)
            if (member is WebServices.Cws.MemberService.User user)
            {
                // The second lookup uses the user's DepartmentGroupID, and only the returned
                // group's Name is kept. If it fails, the whole call fails, even though the user
                // was found.
                var group_result = await ExecuteRequestAsync(authentication =>
                {
                    var get_request = new GetMemberByIdRequest
                    {
                        OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication,
                        memberID = user.DepartmentGroupID
                    };
                    return _memberServiceHandler.GetMemberByIdAsync(get_request);

                }).ConfigureAwait(false);

                if (!group_result.Success)
                {
                    return group_result.AsType<MemberInfo>();
                }

                group_name = group_result.Value.GetMemberByIdResult.Name;
            }

            // ConvertMember receives the member from the first lookup and only the group name from
            // the second.
            return ClientResult.Ok(ConvertMember(member, group_name));
        }

        /// <summary>
        /// Runs a paged member search and returns only the first page of results. When a group is
        /// given, each result is labelled with that group's name.
        /// </summary>
        public async Task<ClientResult<List<MemberInfo>>> SearchMembersAsync(long group_id, MemberSearchTypes search_filter, MemberSearchColumns search_column, string starts_with)
        {
            // Create Search Options object
            var search_options = new MemberSearchOptions();

            // Translate SearchColumn
            switch (search_column)
            {
                // An enum value not listed in this switch leaves search_options.Column at its
                // default.
                case MemberSearchColumns.Name:
                    search_options.Column = SearchColumn.NAME;
                    break;

                case MemberSearchColumns.FirstName:
                    search_options.Column = SearchColumn.FIRSTNAME;
                    break;

                case MemberSearchColumns.LastName:
                    search_options.Column = SearchColumn.LASTNAME;
                    break;

                case MemberSearchColumns.MailAddress:
                    search_options.Column = SearchColumn.MAILADDRESS;
                    break;
            }

            // Translate SearchTypes
            switch (search_filter)
            {
                // As with the column, a search type not matched here leaves the Filter at its
                // default.
                case MemberSearchTypes.Group:
                    search_options.Filter = SearchFilter.GROUP;
                    break;

                case MemberSearchTypes.User:
                    search_options.Filter = SearchFilter.USER;
                    break;
            }

            // Set static options
            search_options.Scope = group_id == 0 ? SearchScope.ALL : SearchScope.BELOW;
            // With group_id 0 the scope set just above is ALL; any other id limits the search to
            // members below that group. Matching is always prefix-based on starts_with.
            search_options.Matching = SearchMatching.STARTSWITH;
            // This sets the page size the service uses. Only one GetSearchResults call follows, so
            // any later pages are never requested.
            search_options.PageSize = 100;
            search_options.GroupID = group_id;
            search_options.Search = starts_with;

            // Execute the Initial Search Request
            var search_handle_result = await ExecuteRequestAsync(authentication_token =>
            {
                // The first call returns no members. It returns a page handle that the next call
                // uses to read results.
                var search_handle_request = new SearchForMembersRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication_token,
                    options = search_options
                };

                return _memberServiceHandler.SearchForMembersAsync(search_handle_request);
            }).ConfigureAwait(false);

            if (!search_handle_result.Success)
            {
                return search_handle_result.AsType<List<MemberInfo>>();
            }

            // Execute the Search Results (next batch) Request
            var search_results_result = await ExecuteRequestAsync(authentication_token =>
            {
                // The page handle from the first call identifies which search to read. This
                // request reads the next batch, which here is the first one.
                var search_result_request = new GetSearchResultsRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication_token,
                    pageHandle = search_handle_result.Value.SearchForMembersResult
                };

                return _memberServiceHandler.GetSearchResultsAsync(search_result_request);

            }).ConfigureAwait(false);

            if (!search_results_result.Success)
            {
                return search_results_result.AsType<List<MemberInfo>>();
            }

            // Members may be null when the search found nothing, which is handled when the list is
            // built below.
            var search_results = search_results_result.Value.GetSearchResultsResult;

            // Fetch the group's name as not provided by search.
            var group_name = string.Empty;

            // The group name is looked up only when there are results and a real group id was
            // given. With group_id 0, every member gets an empty department.
            if ((search_results.Members != null) && (group_id > 0))
            {
                var group_result = await ExecuteRequestAsync(authentication =>
                {
                    var group_request = new GetMemberByIdRequest
                    {
                        OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication,
                        memberID = group_id
                    };

                    return _memberServiceHandler.GetMemberByIdAsync(group_request);

                }).ConfigureAwait(false);

                if (!group_result.Success)
                {
                    return group_result.AsType<List<MemberInfo>>();
                }

                // The same group name is passed for every member. ConvertMember applies it only to
                // members whose Type is User.
                group_name = group_result.Value.GetMemberByIdResult.Name;
            }

            // Convert data to just needed types
            return ClientResult.Ok(search_results.Members?.Select(member => ConvertMember(member, group_name)).ToList() ?? new List<MemberInfo>());
        }

        /// <summary>
        /// Lists the members of the authenticated user's department group in three chained calls:
        /// the current user, then that user's group, then the group's members.
        /// </summary>
        public async Task<ClientResult<List<MemberInfo>>> GetUsersAsync(string domain)
        {
            // Get logged in User Id
            var user_result = await ExecuteRequestAsync(authentication =>
            {
                var user_request = new GetAuthenticatedUserRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication
                };

                return _memberServiceHandler.GetAuthenticatedUserAsync(user_request);

            }).ConfigureAwait(false);

            if (!user_result.Success)
            {
                return user_result.AsType<List<MemberInfo>>();
            }

            // The authenticated user's DepartmentGroupID is the group whose members are listed
            // below.
            var current_user = user_result.Value.GetAuthenticatedUserResult;

            // Get the user's group (should be one)
            var user_group_result = await ExecuteRequestAsync(authentication =>
            {
                var context_request = new GetMemberByIdRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication,
                    memberID = current_user.DepartmentGroupID
                };
                
                return _memberServiceHandler.GetMemberByIdAsync(context_request);

            }).ConfigureAwait(false);

            if (!user_group_result.Success)
            {
                return user_group_result.AsType<List<MemberInfo>>();
            }

            // The group object supplies both the id to list members from and the name used as the
            // department for each user.
            var group = user_group_result.Value.GetMemberByIdResult;

            var result = await ExecuteRequestAsync(authentication =>
            {
                var context_request2 = new ListMembersRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication,
                    groupID = group.ID
                };

                return _memberServiceHandler.ListMembersAsync(context_request2);
            }).ConfigureAwait(false);

            if (!result.Success)
            {
                return result.AsType<List<MemberInfo>>();
            }

            var users = result.Value.ListMembersResult;


            // A null member list becomes an empty list. Each member gets the department group's
            // name, but only users show it.
            return ClientResult.Ok(users?.Select(member => ConvertMember(member, group.Name)).ToList() ?? new List<MemberInfo>());
        }

        /// <summary>
        /// Creates a compound document from the server's node template for that node type under
        /// parent_id, names it, optionally attaches category metadata, and returns the new node's
        /// id.
        /// </summary>
        public async Task<ClientResult<long>> CreateCompoundDocumentAsync(long volume_id, long parent_id, string document_name, List<CategoryValue> category_values)
        {
            // Fetch the compound document template
            var template_result = await ExecuteRequestAsync(authentication =>
            {
                // nodeType "CompoundDoc" asks the service for a blank node template of that type,
                // located under parent_id.
                var create_request = new GetNodeTemplateRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    parentID = parent_id,
                    nodeType = "CompoundDoc"
                };

                return _documentManagementHandler.GetNodeTemplateAsync(create_request);

            }).ConfigureAwait(false);

            if (!template_result.Success)
            {
                return template_result.AsType<long>();
            }

            // Configure the node's name
            var compound_document = template_result.Value.GetNodeTemplateResult;
            // The fetched template is changed in place and sent back as the node to create, so any
            // template fields left untouched keep the server's defaults.
            compound_document.Name = document_name;

            // Configure category metadata
            if (category_values != null)
            {
                var metadata = new Metadata();

                // Whenever category_values is not null, any metadata that came with the template
                // is replaced. An empty list gives an empty AttributeGroups array; a null list
                // leaves the template's metadata as it was.
                metadata.AttributeGroups = new AttributeGroup[category_values.Count];

                // Add each category template with its initial values
                for (var index = 0; index < category_values.Count; index++)
                {
                    var category_value = category_values[index];

                    // Templates are fetched one per category, in order. A failure returns before
                    // CreateNode is called, so no half-configured node is created.
                    var category_result = await GetAttributeGroupTemplateAsync(category_value.Id, category_value.Version).ConfigureAwait(false);
                    if (!category_result.Success)
                    {
                        return category_result.AsType<long>();
                    }

                    var category_template = category_result.Value;

                    // Populate the template values
                    CategoryHelper.PopulateAttributeGroupTemplate(category_template, category_value);

                    // Firstly try the attribute group object
                    metadata.AttributeGroups[index] = category_template;
                }

                // Add the category metadata to the node
                compound_document.Metadata = metadata;
            }

            // The node is created only after every category template has been fetched and filled
            // in, and the result is reduced to the new node's ID.
            return await ExecuteRequestAsync(authentication =>
            {
                var create_request = new CreateNodeRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    node = compound_document
                };

                return _documentManagementHandler.CreateNodeAsync(create_request);

            }).HandleResult(data => data.CreateNodeResult.ID).ConfigureAwait(false);
        }

        /// <summary>
        /// Creates a folder under parent_node, optionally with category metadata, and returns the
        /// new folder's id. Nothing is inherited from the parent by this code.
        /// </summary>
        public async Task<ClientResult<long>> CreateFolderAsync(NodeInfo parent_node, string folder_name, List<CategoryValue> category_values)
        {
            // Metadata stays null when category_values is null, and the folder is then created
            // without it.
            Metadata metadata = null;

            // Configure category metadata
            if (category_values != null)
            {
                metadata = new Metadata();

                // One slot per category value, filled in the same order, so index i of
                // AttributeGroups holds the template for category_values[i].
                metadata.AttributeGroups = new AttributeGroup[category_values.Count];

                // Add each category template with its initial values
                for (var index = 0; index < category_values.Count; index++)
                {
                    var category_value = category_values[index];

                    var category_result = await GetAttributeGroupTemplateAsync(category_value.Id, category_value.Version).ConfigureAwait(false);
                    if (!category_result.Success)
                    {
                        return category_result.AsType<long>();
                    }

                    var category_template = category_result.Value;

                    // Populate the template values
                    CategoryHelper.PopulateAttributeGroupTemplate(category_template, category_value);

                    // Firstly try the attribute group object
                    metadata.AttributeGroups[index] = category_template;      
                }
            }

            // The folder comment is always sent as an empty string, and only the new folder's ID
            // is returned.
            return await ExecuteRequestAsync(authentication =>
            {
                var create_request = new CreateFolderRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    parentID = parent_node.ID,
                    name = folder_name,
                    comment = "",
                    metadata = metadata                   
                };

                return _documentManagementHandler.CreateFolderAsync(create_request);

            }).HandleResult(data => data.CreateFolderResult.ID).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the blank attribute group template for one category version, which callers then
        /// fill in with CategoryHelper.
        /// </summary>
        public Task<ClientResult<AttributeGroup>> GetAttributeGroupTemplateAsync(long id, int version)
        {
            // Fetch the category template
            return ExecuteRequestAsync(authentication =>
            {
                // The key joins id and version with a dot: category id 5012, version 3 gives the
                // key "5012.3". GetCategoryAsync reads the version back out of this key format.
                var template_request = new GetAttributeGroupTemplateRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    type = "Category",
                    key = $"{id}.{version}"
                };

                return _documentManagementHandler.GetAttributeGroupTemplateAsync(template_request);

            }).HandleResult(data => data.GetAttributeGroupTemplateResult);
        }

        /// <summary>
        /// Builds the metadata sent when a document or version is created. It can start from
        /// another node's metadata and then add or update one attribute group per category value.
        /// The result can be null when inheritance is off and no categories are given.
        /// </summary>
        private async Task<ClientResult<Metadata>> CreateObjectMetadataAsync(List<CategoryValue> category_values, long parent_id, bool inherit_categories)
        {
            // If nothing below assigns metadata, null is returned in an Ok result, and the request
            // is sent without metadata.
            Metadata metadata = null;

            // Assign the parent metadata if specified
            if (inherit_categories)
            {
                Logger.LogInformation("Getting parent metadata: NodeId={0}", parent_id);

                // The node whose id is passed as parent_id is fetched in full so that its metadata
                // can be reused. For AddVersionAsync this is the document itself.
                var parent_node_result = await ExecuteRequestAsync(authentication =>
                {
                    var object_request = new GetNodeRequest
                    {
                        OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                        ID = parent_id
                    };

                    return _documentManagementHandler.GetNodeAsync(object_request);

                }).ConfigureAwait(false);

                if (!parent_node_result.Success)
                {
                    return parent_node_result.AsType<Metadata>();
                }

                var parent_node = parent_node_result.Value.GetNodeResult;

                // The fetched node's Metadata object is taken as it is and changed in place below,
                // so its existing attribute groups remain and are sent back with the new values.
                metadata = parent_node.Metadata;
            }

            // A null or empty list skips the merge completely, leaving the inherited metadata (or
            // null) as it is.
            if(category_values?.Any() == true)
            { 
                // NOTE, for attribute update and icn (v23.3.xx) (CWS 16.2) the new category must be specified

                if (metadata == null)
                {
                    // When nothing was inherited, the merge starts from an empty Metadata whose
                    // AttributeGroups is still null, which the append below allows for.
                    metadata = new Metadata();
                }

                foreach (var category_value in category_values)
                {
                    var attribute_group_exists = false;

                    Logger.LogInformation("Getting category template: NodeId={0}", category_value.Id);

                    // A failed template lookup for any category fails the whole metadata build, so
                    // no node or version is created.
                    var template_result = await GetAttributeGroupTemplateAsync(category_value.Id, category_value.Version).ConfigureAwait(false);
                    if (!template_result.Success)
                    {
                        return template_result.AsType<Metadata>();
                    }
                    var group = template_result.Value;

                    // The fresh template is filled first. It is used as it stands only when no
                    // inherited group has the same Key.
                    CategoryHelper.PopulateAttributeGroupTemplate(group, category_value);

                    // Firstly try the attribute group object
                    if (metadata.AttributeGroups != null && metadata.AttributeGroups.Any(item => item.Key == group.Key))
                    {
                        // Groups are matched by Key, so an inherited group with the same category
                        // id and version is updated in place instead of being added a second time.
                        Logger.LogInformation("Matched parent category '{0}'", group.DisplayName);

                        // Use the attribute group inherited from the parent
                        group = metadata.AttributeGroups.First(item => item.Key == group.Key);
                        // The flag stops the inherited group from also being appended, which would
                        // otherwise give two groups with the same Key.
                        attribute_group_exists = true;
                    }

                    Logger.LogInformation("Populating category attributes");

                    // This fills whichever group was chosen. For a matched inherited group, it
                    // writes the caller's values over the inherited ones.
                    CategoryHelper.PopulateAttributeGroupTemplate(group, category_value);

                    if (!attribute_group_exists)
                    {
                        // Appending rebuilds the array each time, so groups are kept in the order
                        // their category values were given, after any inherited ones.
                        metadata.AttributeGroups = (metadata.AttributeGroups ?? Enumerable.Empty<AttributeGroup>()).Append(group).ToArray();
                    }
                }

            }

            // Every path that reaches here succeeds. Failures from the node or template lookups
            // have already returned.
            return ClientResult.Ok(metadata);
        }

        /// <summary>
        /// Fetches a single node by id and converts it with ConvertNode. The volume id is not part
        /// of the request.
        /// </summary>
        public Task<ClientResult<NodeInfo>> GetNodeAsync(long node_volume_id, long node_id)
        {
            return ExecuteRequestAsync(authentication =>
            {
                var object_request = new GetNodeRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    ID = node_id
                };

                return _documentManagementHandler.GetNodeAsync(object_request);

            }).HandleResult(data => ConvertNode(data.GetNodeResult));
        }

        /// <summary>
        /// Builds a CategoryInfo describing a category definition's attributes, turning set
        /// attributes into a single template row of child attribute descriptions.
        /// </summary>
        public async Task<ClientResult<CategoryInfo>> GetCategoryAsync(long category_volume_id, long category_id, long category_version)
        {
            // Fetch the category definition
            var category_result = await ExecuteRequestAsync(authentication =>
            {
                var context_request = new GetCategoryDefinitionRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    categoryID = category_id
                };

                return _documentManagementHandler.GetCategoryDefinitionAsync(context_request);
            }).ConfigureAwait(false);

            if (!category_result.Success)
            {
                return category_result.AsType<CategoryInfo>();
            }

            // The definition is read by category id alone, so category_version has no effect on
            // which definition is returned.
            var group_definition = category_result.Value.GetCategoryDefinitionResult;
            var category_info = new CategoryInfo();

            // A definition with no attributes gives an empty CategoryInfo: Name, Id, Version and
            // Attributes are all left unset.
            if (group_definition.Attributes != null)
            {
                // Configure the metadata for the category.
                category_info.Name = group_definition.DisplayName;
                category_info.Id = group_definition.ID;
                // The version is the part of the Key after the first dot. A key of "5012.3" gives
                // version 3.
                category_info.Version = int.Parse(group_definition.Key.Split('.')[1]);
                // Create attributes for each supported type in the attribute.
                var attribute_count = group_definition.Attributes.Length;
                category_info.Attributes = new List<AttributeInfo>(attribute_count);

                for (var index = 0; index < attribute_count; index++)
                {
                    // Attributes are visited in definition order, so the output list has the same
                    // order.
                    var attribute = group_definition.Attributes[index];

                    // Check if the attribute is a set
                    if (attribute is SetAttribute attribute_set)
                    {
                        // Populate the attribute with the same information as a single
                        var set_attribute_info = new AttributeInfo();

                        set_attribute_info.DisplayName = attribute_set.DisplayName;
                        set_attribute_info.Required = attribute_set.Required.GetValueOrDefault();
                        set_attribute_info.MaxValues = attribute_set.MaxValues.Value;
                        set_attribute_info.MinValues = attribute_set.MinValues.Value;
                        set_attribute_info.Type = AttributeTypes.Set;

                        var set_attribute_list_info = new List<AttributeInfo>();
                        // Each child of the set is converted as a primitive attribute. Sets nested
                        // inside sets are not handled separately.
                        foreach (var set_attribute in attribute_set.Attributes)
                        {
                            var set_child_info = GetPrimitiveAttributeInfo(set_attribute);

                            set_attribute_list_info.Add(set_child_info);
                        }

                        // A set is described by one RowInfo holding its child attributes, used as
                        // the template row rather than as stored values.
                        var set_row_info = new RowInfo();
                        set_row_info.Attributes = set_attribute_list_info.ToArray();

                        set_attribute_info.Values = new[] { set_row_info };

                        // Add to list
                        category_info.Attributes.Add(set_attribute_info);
                        // Sets skip the primitive conversion below, which would not recognise
                        // their type.
                        continue;
                    }

                    // Add basic attributes
                    category_info.Attributes.Add(GetPrimitiveAttributeInfo(attribute));
                }
            }

            // The result is Ok even when the definition had no attributes.
            return ClientResult.Ok(category_info);
        }

        /// <summary>
        /// The form the actions call, without a category version (the version is not sent either way).
        /// </summary>
        public Task<ClientResult<CategoryInfo>> GetCategoryAsync(long category_volume_id, long category_id)
        {
            // Passing 0 as the version has no effect on the request, since GetCategoryAsync never
            // sends the version.
            return GetCategoryAsync(category_volume_id, category_id, 0);
        }

        /// <summary>
        /// Simple information about the attribute.
        /// </summary>
        /// <param name="attribute"></param>
        private static AttributeInfo GetPrimitiveAttributeInfo(WebServices.Cws.DocumentManagement.Attribute attribute)
        {
            // Converts one non-set attribute definition into an AttributeInfo, copying its
            // type-specific fields and then the fields all attributes share.
            var output_info = new AttributeInfo();

            // Check the attribute type.
            var attribute_type = attribute.GetType().Name;
            // Matching is on the exact runtime type name. A type not listed here keeps the default
            // Type but still gets the shared fields set below.
            switch (attribute_type)
            {
                case nameof(BooleanAttribute):

                    var boolean_attribute = attribute as BooleanAttribute;
                    output_info.Values = boolean_attribute.Values;
                    output_info.Type = AttributeTypes.Boolean;
                    break;

                case nameof(DateAttribute):

                    var date_attribute = attribute as DateAttribute;
                    // The pattern used for date, integer, real and string attributes: with no
                    // valid-values list it is a free-entry type, otherwise the matching Select
                    // type.
                    output_info.Type = date_attribute.ValidValues == null ? AttributeTypes.Date : AttributeTypes.DateSelect;
                    output_info.ValidValues = date_attribute.ValidValues;
                    output_info.Values = date_attribute.Values;
                    output_info.ShowTime = date_attribute.ShowTime.GetValueOrDefault();
                    break;

                case nameof(IntegerAttribute):

                    var integer_attribute = attribute as IntegerAttribute;
                    output_info.Type = integer_attribute.ValidValues == null ? AttributeTypes.Integer : AttributeTypes.IntegerSelect;
                    output_info.ValidValues = integer_attribute.ValidValues;
                    output_info.Values = integer_attribute.Values;
                    break;

                case nameof(MultiLineAttribute):

                    var multi_line_attribute = attribute as MultiLineAttribute;
                    output_info.Type = AttributeTypes.StringMulti;
                    output_info.Columns = multi_line_attribute.Columns.Value;
                    output_info.Rows = multi_line_attribute.Rows.Value;
                    output_info.Values = multi_line_attribute.Values;
                    break;

                case nameof(RealAttribute):

                    var real_attribute = attribute as RealAttribute;
                    output_info.Type = real_attribute.ValidValues == null ? AttributeTypes.Real : AttributeTypes.RealSelect;
                    output_info.ValidValues = real_attribute.ValidValues;
                    output_info.Values = real_attribute.Values;
                    break;

                case nameof(StringAttribute):
                    
                    var string_attribute = attribute as StringAttribute;
                    output_info.Type = string_attribute.ValidValues == null ? AttributeTypes.String : AttributeTypes.StringSelect;
                    output_info.ValidValues = string_attribute.ValidValues;
                    // A missing display length or max length is reported as 0, not left unset.
                    output_info.DisplayLength = string_attribute.DisplayLength == null ? 0 : string_attribute.DisplayLength.Value;
                    output_info.Length = string_attribute.MaxLength == null ? 0 : string_attribute.MaxLength.Value;
                    output_info.Values = string_attribute.Values;
                    break;

                case nameof(UserAttribute):
                    
                    var user_attribute = attribute as UserAttribute;
                    output_info.Type = AttributeTypes.User;
                    output_info.ValidValues = user_attribute.ValidValues;
                    output_info.AllowGroups = user_attribute.AllowGroups.Value;
                    output_info.Values = user_attribute.Values;
                    break;
            }
            
            // Populate base information
            output_info.DisplayName = attribute.DisplayName;
            // Required defaults to false when missing. MaxValues and MinValues are read through
            // Value, so they are expected to be present.
            output_info.Required = attribute.Required.GetValueOrDefault();
            output_info.MaxValues = attribute.MaxValues.Value;
            output_info.MinValues = attribute.MinValues.Value;
   
            return output_info;
        }

        /// <summary>
        /// Deletes a node by id only, and returns just success or failure.
        /// </summary>
        public Task<ClientResult> DeleteNodeAsync(long object_volume_id, long object_id)
        {
            return ExecuteRequestAsync(authentication =>
            {
                var archive_request = new DeleteNodeRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    ID = object_id
                };

                return _documentManagementHandler.DeleteNodeAsync(archive_request);
            }).AsTypeless();
        }

        /// <summary>
        /// Returns the authenticated user with their department group's name filled in, using two
        /// member-service calls.
        /// </summary>
        public async Task<ClientResult<MemberInfo>> GetCurrentUserAsync()
        {
            // Fetch the user used to create the session
            var user_result = await ExecuteRequestAsync(authentication =>
            {
                var user_request = new GetAuthenticatedUserRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication
                };

                return _memberServiceHandler.GetAuthenticatedUserAsync(user_request);

            }).ConfigureAwait(false);

            if (!user_result.Success)
            {
                return user_result.AsType<MemberInfo>();
            }

            // The user from the first call is the object that gets converted. The second call
            // contributes only the group's Name.
            var authenticated_user = user_result.Value.GetAuthenticatedUserResult;

            // Fetch the user group info (should be one!)
            return await ExecuteRequestAsync(authentication =>
            {
                var user_request = new GetMemberByIdRequest
                {
                    OTAuthentication = (WebServices.Cws.MemberService.OTAuthentication)authentication,
                    memberID = authenticated_user.DepartmentGroupID
                };

                return _memberServiceHandler.GetMemberByIdAsync(user_request);

            }).HandleResult(data => ConvertMember(authenticated_user, data.GetMemberByIdResult.Name)).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the workspace information.
        /// </summary>
        /// <param name="workspace_type"></param>
        /// <returns></returns>
        public async Task<ClientResult<NodeInfo>> GetWorkspacesInfoAsync(WorkspaceTypes workspace_type)
        {
            // Each workspace type maps to the root type string the service expects. A
            // WorkspaceTypes value with no case here falls to the default.
            string root_node_type;
            switch (workspace_type)
            {
                case WorkspaceTypes.Category:
                    root_node_type = "CategoriesWS";
                    break;
                case WorkspaceTypes.Enterprise:
                    root_node_type = "EnterpriseWS";
                    break;
                case WorkspaceTypes.Personal:
                    root_node_type = "PersonalWS";
                    break;
                default:
                    // Because the method is async, this exception is not thrown at the call site.
                    // It is stored in the returned task and thrown when the task is awaited.
                    throw new ArgumentOutOfRangeException(nameof(workspace_type));
            }

            // The root node of the chosen workspace is fetched and converted with ConvertNode.
            return await ExecuteRequestAsync(authentication =>
            {
                var root_request = new GetRootNodeRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    rootType = root_node_type
                };

                return _documentManagementHandler.GetRootNodeAsync(root_request);

            }).HandleResult(data => ConvertNode(data.GetRootNodeResult)).ConfigureAwait(false);
        }

        // Returns the content server member details that is populated from the CWS object.
        private MemberInfo ConvertMember(WebServices.Cws.MemberService.Member member, string department)
        {
            // Converts a service member into MemberInfo. The department passed in is applied only
            // to users.
            var output_info = new MemberInfo();

            // Convert the individual member types
            output_info.ID = member.ID;
            output_info.UserName = member.DisplayName;
            // Members whose Type is neither "Group" nor "User" get IsGroup false and no
            // user-specific fields.
            output_info.IsGroup = member.Type == "Group";
            // The type string decides the cast. The name, email and department fields are set only
            // for user members.
            if (member.Type == "User")
            {
                var user = member as WebServices.Cws.MemberService.User;
                output_info.LastName = user.LastName;
                output_info.FirstName = user.FirstName;
                output_info.Email = user.Email;
                output_info.Department = department;
            }
            return output_info;
        }

        /// <summary>
        /// Flattens a document-management node into NodeInfo: common fields, a subtype mapped from
        /// the node's type string, permissions, and, for documents, version details taken from the
        /// last entry in its version list.
        /// </summary>
        private NodeInfo ConvertNode(WebServices.Cws.DocumentManagement.Node node)
        {
            var node_info = new NodeInfo();

            // Convert common attributes
            node_info.Name = node.Name;
            node_info.ID = (int)node.ID;
            // The catalog value is cast straight to DisplayTypes, so the two enums' numbering must
            // agree.
            node_info.Display = (DisplayTypes)node.Catalog.Value;
            // A node counts as a container only when the service returned ContainerInfo for it.
            node_info.Container = node.ContainerInfo != null;
            // Unknown is the fallback for any type string the switch below does not list.
            node_info.SubType = NodeTypes.Unknown;

            // Convert each different node type
            switch (node.Type)
            {
                // Several workspace and folder-like type strings all map to Folder.
                case "CategoryWS":
                case "GenericNode:133":
                    node_info.SubType = NodeTypes.Folder;
                    break;
                case "EnterpriseWS":
                    node_info.SubType = NodeTypes.Folder;
                    break;
                case "PersonalWS":
                    node_info.SubType = NodeTypes.Folder;
                    break;
                case "Folder":
                    node_info.SubType = NodeTypes.Folder;
                    break;
                case "Document":
                    node_info.SubType = NodeTypes.Document;
                    break;
                case "CompoundDoc":
                    node_info.SubType = NodeTypes.CompoundDocument;
                    break;
                case "Alias":
                    node_info.SubType = NodeTypes.Shortcut;
                    break;
                case "Category":
                    node_info.SubType = NodeTypes.Category;
                    break;
                case "CategoryFolder":
                    node_info.SubType = NodeTypes.CategoryFolder;
                    break;
                case "WFMap":
                    node_info.SubType = NodeTypes.WorkflowMap;
                    break;
                case "Project":
                    node_info.SubType = NodeTypes.Project;
                    break;
                case "TransactionBinder":
                    node_info.SubType = NodeTypes.TransactionBinder;
                    break;
            }

            // Finalise attributes
            node_info.VolumeId = (int)node.VolumeID;
            // Permissions are read without a null check, so every converted node must carry
            // Permissions.
            node_info.PermCreateNode = node.Permissions.AddItemsPermission;
            node_info.PermDelete = node.Permissions.DeletePermission;
            node_info.PermSee = node.Permissions.SeePermission;
            node_info.PermSeeContents = node.Permissions.SeeContentsPermission;

            // Document specific attributes
            if (node_info.SubType == NodeTypes.Document)
            {
                // VersionInfo is read only for documents, and it must be present for them.
                node_info.VersionNum = (int)node.VersionInfo.VersionNum;
                node_info.UsesAdvancedVersioning = node.VersionInfo.AdvancedVersionControl;
                if ((node.VersionInfo.Versions != null) && (node.VersionInfo.Versions.Length > 0))
                {
                    // The last element of Versions is treated as the latest, so its file type and
                    // major/minor numbers describe the document. With an empty or missing list
                    // these stay unset.
                    var lastVersionIndex = node.VersionInfo.Versions.Length - 1;
                    var lastVersion = node.VersionInfo.Versions[lastVersionIndex];

                    node_info.FileType = lastVersion.FileType;
                    node_info.Major = (int)lastVersion.VerMajor;
                    node_info.Minor = (int)lastVersion.VerMinor;
                }
            }
            return node_info;
        }

        /// <summary>
        /// Changes a node's nickname by reading the full node, changing only Nickname, and writing
        /// the whole node back with UpdateNode.
        /// </summary>
        public async Task<ClientResult> UpdateNicknameAsync(long volume_id, long node_id, string nickname)
        {
            // Get the node object.
            var node_result = await ExecuteRequestAsync(authentication =>
            {
                var object_request = new GetNodeRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    ID = node_id
                };

                return _documentManagementHandler.GetNodeAsync(object_request);

            }).ConfigureAwait(false);

            if (!node_result.Success)
            {
                return node_result.AsTypeless();
            }

            // Update the nickname
            var node = node_result.Value.GetNodeResult;
            // Only the nickname is changed on the fetched node. Every other field is sent back as
            // the server returned it.
            node.Nickname = nickname;

            // The update carries the full node object, and only success or failure is returned.
            return await ExecuteRequestAsync(authentication =>
            {
                var object_request = new UpdateNodeRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    node = node
                };

                return _documentManagementHandler.UpdateNodeAsync(object_request);

            }).AsTypeless().ConfigureAwait(false);
        }

        /// <summary>
        /// Looks up a direct child of parent_node by name and converts it when found.
        /// </summary>
        public Task<ClientResult<NodeInfo>> GetNodeByNameAsync(NodeInfo parent_node, string node_name)
        {
            return ExecuteRequestAsync(authentication =>
            {
                var object_request = new GetNodeByNameRequest
                {
                    OTAuthentication = (WebServices.Cws.DocumentManagement.OTAuthentication)authentication,
                    parentID = parent_node.ID,
                    name = node_name
                };

                // When the service returns no node for that name, the value is null instead of a
                // converted NodeInfo, so callers must check for null as well as for failure.
                return _documentManagementHandler.GetNodeByNameAsync(object_request);

            }).HandleResult(data => data.GetNodeByNameResult != null ? ConvertNode(data.GetNodeByNameResult) : null);
        }
    }
}
