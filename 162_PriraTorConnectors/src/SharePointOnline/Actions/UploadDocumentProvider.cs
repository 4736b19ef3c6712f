/*
 * Implements the SharePoint Online upload action: it declares the action's settings and built-in
 * fields, discovers extra metadata fields from a folder's content types, and uploads a document.
 * UploadDocumentAsync opens a connection through the shared Connector and sorts the incoming
 * upload fields into several groups: target location, content types, permissions, retention label,
 * document set metadata, workflow definitions and plain metadata. It then resolves the target URL
 * to a library and a folder or existing document, and makes sure the folder and any document set
 * exist. Unless the bypass setting is on, it uploads the file, applies the retention label and
 * starts each parsed workflow in order, deleting a newly created document if a later step fails.
 * The two connection-opening methods turn exceptions into an ActionResult, and all results are
 * returned synchronously through Task.FromResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.SharePointOnline.Client;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.Connectors.SharePointOnline.Actions.Upload;

namespace PriraTor.Connectors.SharePointOnline.Actions
{
    /// <summary>
    /// Serves as both the upload handler and an action provider. The only instance state is the
    /// Connector and fixed lookup arrays, so one instance can handle many requests without carrying
    /// values between them.
    /// </summary>
    class UploadDocumentProvider : IUpload, IActionProvider
    {
        // built-in fields
        private const string Folder = "Folder";
        private const string DocumentToReplace = "DocumentToReplace";
        private const string DocumentSet = "DocumentSet";
        private const string DocumentSetContentType = "Document Set Content Type";
        private const string ContentType = "ContentType";
        private const string Title = "Title";
        private const string DocumentAcl = "Document ACL";
        private const string RetentionLabel = "Retention Label";

        /// <summary>
        /// Single text field holding one or more workflows in a compact form, parsed by
        /// ParseRunWorkflowFieldValue; the structured Workflow[n] fields are the other way to
        /// define workflows.
        /// </summary>
        private const string RunWorkflow = "RunWorkflow";

        /// <summary>
        /// Joins the parts of structured field names such as the workflow fields;
        /// ParseWorkflowFields splits on the same ':' character, so both must stay in step.
        /// </summary>
        private const char FieldNameDelimiter = ':';
        /// <summary>
        /// Marks a field as metadata for the document set folder rather than for the document.
        /// GetCustomUploadFieldsAsync adds it to discovered names, UploadDocumentAsync routes on
        /// it, and FormatUploadTargetFields strips it before sending.
        /// </summary>
        private const string DocumentSetFieldPrefix = "DocumentSet:Fields:";

        // settings
        private const string CreateMissingFolders = "CreateMissingFolders";
        /// <summary>
        /// Setting keys are shared by SettingDefinitions, which registers them, and LoadSettings,
        /// which reads them back by the same key.
        /// </summary>
        private const string NamingConflictAction = "NamingConflictAction";
        private const string BypassDocumentUpload = "BypassDocumentUpload";
        /// <summary>
        /// Choices offered by the Naming Conflict Action list; NamingConflictActionFromName accepts
        /// exactly these strings. Using the constants declared below is fine because const values
        /// are fixed at compile time.
        /// </summary>
        private static readonly string[] _namingConflictActions = { NamingConflictActionNewVersion, NamingConflictActionAbortUpload };
        private const string NamingConflictActionNewVersion = "New Version";
        private const string NamingConflictActionAbortUpload = "Abort Upload";

        private readonly Connector _connector;
        /// <summary>
        /// Every data type SharePoint fields can take, offered for the built-in field set and for
        /// initiation parameter values.
        /// </summary>
        private readonly string[] _allFieldTypes = SpHelper.AllDataTypes;
        private readonly string[] _textFieldTypes = { "Text" };
        /// <summary>
        /// Columns never offered as custom fields. They are compared case-insensitively against
        /// each column's internal Name, not its DisplayName.
        /// </summary>
        private readonly string[] _reservedColumns =
        {
            "ContentType",
            "SelectFilename",
            "FileLeafRef",
            "Title",
            "Created",
            "Modified",
            "Created By",
            "Modified By",
            "_dlc_DocId",
            "_dlc_DocIdUrl",
            "_dlc_DocIdPersistId"
        };

        /// <summary>
        /// The connector is kept only so that each request can open its own connection with
        /// CreateConnection.
        /// </summary>
        public UploadDocumentProvider(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the three upload settings with their defaults: create missing folders on,
        /// naming conflict set to New Version, and bypass off. It always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings uploadSettings)
        {
            uploadSettings.AddCheckBoxSetting(CreateMissingFolders, "Create Missing Folders", "Uncheck this option to prevent upload from creating missing sub folders", "true", "false", true);
            uploadSettings.AddListSetting(NamingConflictAction, "Naming Conflict Action", "Select the action to use for document naming conflicts. Use New Version to upload a new version to the existing document, or Abort Upload to abort the upload and show an error", NamingConflictActionNewVersion, _namingConflictActions);
            uploadSettings.AddCheckBoxSetting(BypassDocumentUpload, "Bypass Document Upload", "Check this option to only upload Document Set Metadata only", "true", "false", false);
            return true;
        }

        /// <summary>
        /// Reads the settings registered by SettingDefinitions. An unknown naming conflict value
        /// makes NamingConflictActionFromName throw; UploadDocumentAsync's general catch then
        /// reports it as INPUT_PARAMS_INVALID.
        /// </summary>
        private static UploadDocumentProviderSettings LoadSettings(ISettings actionSettings)
        {
            return new UploadDocumentProviderSettings
            {
                CreateMissingFolders = actionSettings[CreateMissingFolders].Checked,
                NamingConflictAction = NamingConflictActionFromName(actionSettings[NamingConflictAction].Value),
                BypassDocumentUpload = actionSettings[BypassDocumentUpload].Checked
            };
        }

        /// <summary>
        /// Maps a list setting string to the enum by exact, case-sensitive match. For example "New
        /// Version" gives NewVersion, while "new version" throws an ArgumentException.
        /// </summary>
        private static NamingConflictActions NamingConflictActionFromName(string namingConflictAction)
        {
            return namingConflictAction switch
            {
                NamingConflictActionAbortUpload => NamingConflictActions.AbortUpload,
                NamingConflictActionNewVersion => NamingConflictActions.NewVersion,
                _ => throw new ArgumentException($"Naming conflict action name '{namingConflictAction}' is not valid"),
            };
        }

        /// <summary>
        /// Declares the fixed upload fields. Arbitrary names are allowed, so users can also add
        /// fields such as a second workflow under "Workflow[2]:..." or extra "Document ACL" fields.
        /// UploadDocumentAsync routes those by prefix rather than by exact name.
        /// </summary>
        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition uploadFieldSet, CancellationToken cancellationToken)
        {
            uploadFieldSet.AvailableFieldTypes = _allFieldTypes;
            uploadFieldSet.AllowArbitraryFieldNameEntry = true;

            // Folder is the only built-in field marked as required; DocumentToReplace can take its
            // place as the target, because UploadDocumentAsync uses whichever of the two is
            // non-blank.
            uploadFieldSet.AddField(Folder, "", false, _textFieldTypes, _textFieldTypes[0], 0, 0, ValueRequiredTypes.Required);
            uploadFieldSet.AddField(DocumentToReplace, "", false, _textFieldTypes, _textFieldTypes[0], 0, 0, ValueRequiredTypes.None);
            uploadFieldSet.AddField(DocumentSet, "", false, _textFieldTypes, _textFieldTypes[0], 255, 0, ValueRequiredTypes.None);
            uploadFieldSet.AddField(DocumentSetContentType, "", false, _textFieldTypes, _textFieldTypes[0], 255, 0, ValueRequiredTypes.None);
            uploadFieldSet.AddField(ContentType, "", false, _textFieldTypes, _textFieldTypes[0], 255, 0, ValueRequiredTypes.None);
            uploadFieldSet.AddField(Title, "", false, _textFieldTypes, _textFieldTypes[0], 255, 0, ValueRequiredTypes.None);
            uploadFieldSet.AddField(DocumentAcl, "", false, _textFieldTypes, _textFieldTypes[0], 0, 0, ValueRequiredTypes.None);
            uploadFieldSet.AddField(RetentionLabel, string.Empty, false, _textFieldTypes, _textFieldTypes[0], 0, 0, ValueRequiredTypes.None);

            uploadFieldSet.AddField(RunWorkflow, "", false, _textFieldTypes, _textFieldTypes[0], 255, 0, ValueRequiredTypes.None);

            // Seeds one template workflow, Workflow[1], with its name, type and version parts plus
            // one initiation parameter. Each name is built with the ':' delimiter so
            // ParseWorkflowFields can split it back into workflow index and sub-keys.
            uploadFieldSet.AddField(BuildUploadFieldName("Workflow[1]", EnumUtil.GetDescription(WorkflowFields.Name)), "", false, _textFieldTypes, _textFieldTypes[0], 255, 255, ValueRequiredTypes.None);
            uploadFieldSet.AddField(BuildUploadFieldName("Workflow[1]", EnumUtil.GetDescription(WorkflowFields.Type)), "", false, _textFieldTypes, _textFieldTypes[0], 255, 255, ValueRequiredTypes.None);
            uploadFieldSet.AddField(BuildUploadFieldName("Workflow[1]", EnumUtil.GetDescription(WorkflowFields.Version)), "", false, _textFieldTypes, _textFieldTypes[0], 255, 255, ValueRequiredTypes.None);
            uploadFieldSet.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", EnumUtil.GetDescription(InitiationParameterFields.Name)), "", false, _textFieldTypes, _textFieldTypes[0], 255, 255, ValueRequiredTypes.None);
            // Initiation parameter values accept every data type, so date values pass through
            // FormatUploadFieldValue just like metadata.
            uploadFieldSet.AddField(BuildUploadFieldName("Workflow[1]", "Initiation Parameter[1]", EnumUtil.GetDescription(InitiationParameterFields.Value)), "", false, _allFieldTypes, "Text", 0, 0, ValueRequiredTypes.None);

            return Task.FromResult(new ActionResult(StatusCodes.SUCCESS));
        }

        /// <summary>
        /// Joins the parts with ':'; for example ("Workflow[1]", "Initiation Parameter[1]", "Name")
        /// gives "Workflow[1]:Initiation Parameter[1]:Name".
        /// </summary>
        private static string BuildUploadFieldName(params string[] parts)
        {
            return string.Join(FieldNameDelimiter.ToString(), parts);
        }

        /// <summary>
        /// Fills customFields with the columns of the chosen content type, and of the document set
        /// content type if one is named, so users can map values to them. The Folder and
        /// ContentType fields must already hold static values, because they are read here at design
        /// time.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet currentFieldSet, ICustomFields customFields, CancellationToken cancellationToken)
        {
            try
            {
                var (connResult, connection, connError) = _connector.CreateConnection(context, connectionSettings, clientAuthorisation);
                if (connResult != StatusCodes.SUCCESS)
                    return Task.FromResult(new ActionResult(connResult, connError));
                // Values are read directly from the current field set. Blank values stop the
                // method below with INPUT_PARAMS_INVALID instead of querying SharePoint.
                var folder = currentFieldSet.Fields[Folder].Value;
                var contentType = currentFieldSet.Fields[ContentType].Value;

                if (string.IsNullOrWhiteSpace(folder) || string.IsNullOrWhiteSpace(contentType))
                {
                    context.Logger.LogWarning("The Folder and Content Type fields must contain a static value before auto-populating fields will work.");
                    return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "The Folder and Content Type fields must contain a static value before auto-populating fields will work."));
                }

                // Content types are looked up for the given folder, and the same collection is
                // reused later for the document set content type.
                SpContentTypeCollection contentTypeCollection = connection.GetContentTypes(folder);
                SpContentType contentTypeEntry = contentTypeCollection.Find(contentType);
                if (contentTypeEntry == null)
                {
                    context.Logger.LogWarning($"Could not find content type '{contentType}'.");
                    return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, $"Could not find content type '{contentType}'."));
                }

                // A column is offered only if it passes all three filters in turn: not reserved,
                // not hidden and of a supported type. Each skip is logged so users can see why a
                // column is missing.
                foreach (var column in contentTypeEntry.Columns)
                {
                    // find columns that are able to be added and contain supported type
                    if (_reservedColumns.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
                    {
                        context.Logger.LogInformation($"Skipping reserved column '{column.DisplayName}', type '{column.SharePointType}'");
                        continue;
                    }

                    if (column.IsHidden)
                    {
                        context.Logger.LogInformation($"Skipping hidden column '{column.DisplayName}', type '{column.SharePointType}'");
                        continue;
                    }

                    if (column.IsUnsupportedType)
                    {
                        context.Logger.LogInformation($"Skipping unsupported column '{column.DisplayName}', type '{column.SharePointType}'");
                        continue;
                    }

                    context.Logger.LogInformation($"Adding field '{column.DisplayName}', type '{column.SharePointType}'");
                    // Each discovered field allows exactly one type, the type mapped from the
                    // SharePoint column, and it becomes required when the column is required.
                    var textFieldTypes = new[] { column.PluginType };
                    var valueRequired = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.None;

                    // If field exists from earlier extraction, do not overwrite the extracted value with a field default Name-Column value.
                    if (!customFields.Contains(column.Name))
                    {
                        customFields.AddField(column.Name, column.DefaultValue, column.HasDefaultValue, textFieldTypes, column.PluginType, column.MaxLength, column.MaxLength, valueRequired);
                    }
                }

                // check if we need to add DocumentSet columns
                string documentSetContentTypeName = currentFieldSet.Fields[DocumentSetContentType].Value;
                // If the DocumentSetContentType field is blank or names no known content type,
                // Find returns null here and no document set fields are added.
                SpContentType docSetContentType = contentTypeCollection.Find(documentSetContentTypeName);
                if (docSetContentType != null)
                {
                    foreach (var column in docSetContentType.Columns)
                    {
                        // find columns that are able to be added and contain supported type
                        if (_reservedColumns.Contains(column.Name, StringComparer.InvariantCultureIgnoreCase))
                        {
                            context.Logger.LogInformation($"Skipping reserved column '{column.DisplayName}', type '{column.SharePointType}'");
                            continue;
                        }

                        if (column.IsHidden)
                        {
                            context.Logger.LogInformation($"Skipping hidden column '{column.DisplayName}', type '{column.SharePointType}'");
                            continue;
                        }

                        if (column.IsUnsupportedType)
                        {
                            context.Logger.LogInformation($"Skipping unsupported column '{column.DisplayName}', type '{column.SharePointType}'");
                            continue;
                        }

                        context.Logger.LogInformation($"Adding field '{column.DisplayName}', type '{column.SharePointType}'");
                        var textFieldTypes = new[] { column.PluginType };
                        var valueRequired = column.Required ? ValueRequiredTypes.Required : ValueRequiredTypes.None;

                        // If field exists from earlier extraction, do not overwrite the extracted value with a field default Name-Column value.
                        string columnName = $"{DocumentSetFieldPrefix}{column.Name}";
                        // Document set columns are registered under the prefixed name, for example
                        // "DocumentSet:Fields:Author", so they stay apart from document columns of
                        // the same name.
                        if (!customFields.Contains(columnName))
                        {
                            customFields.AddField(columnName, column.DefaultValue, column.HasDefaultValue, textFieldTypes, column.PluginType, column.MaxLength, column.MaxLength, valueRequired);
                        }
                    }
                }

                return Task.FromResult(new ActionResult(StatusCodes.SUCCESS));
            }
            catch (ConnectionException exc)
            {
                // Connection failures keep their own status code and message.
                return Task.FromResult(new ActionResult(exc.StatusCode, exc.Message));
            }
            catch (Exception exc)
            {
                // Any other failure is logged with its stack trace and reported as invalid input,
                // prefixed with the method name.
                context.Logger.LogWarning(exc, exc.ToString());
                return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "GetCustomUploadFieldsAsync Ex: " + exc.Message));
            }
        }


        /// <summary>
        /// Carries out one upload. The phases run in a fixed order: parse the fields, resolve the
        /// target, ensure the folder and document set, then (unless bypassed) upload, label, run
        /// workflows and clean up on failure. Each phase can end the call early with an
        /// ActionResult.
        /// </summary>
        public Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo, IDocumentReferenceCollection documentReferences, CancellationToken cancellationToken)
        {
            try
            {
                var (connResult, connection, connError) = _connector.CreateConnection(context, connectionSettings, clientAuthorisation);
                if (connResult != StatusCodes.SUCCESS)
                    return Task.FromResult(new ActionResult(connResult, connError));

                //
                // Read Action Settings
                //
                var settings = LoadSettings(uploadSettings);

                //
                // Parse Upload Fields
                //
                string targetUrl = "";
                string contentType = "";
                string documentSet = "";
                string documentSetContentType = "";
                bool usingDocumentSet = false;
                var permissions = new List<DocumentPermission>();
                var customMetadataFields = new List<ITargetField>();
                var documentSetMetadataFields = new List<ITargetField>();
                // Defaults to a new upload; only a non-blank DocumentToReplace field switches to
                // uploading a new version.
                var uploadMethod = DocumentUploadMethods.UploadAsNew;
                RetentionLabel retentionLabel = null;
                var workflowFields = new List<ITargetField>();
                var allStartWorkflows = new List<Workflow>();
                var uploadActionFields = uploadFieldSet.Fields;

                // Fields are handled in the order the field set yields them, so if both Folder and
                // DocumentToReplace hold values, the later one sets targetUrl and uploadMethod.
                foreach (var field in uploadActionFields)
                {
                    // Blank fields are ignored completely, so an empty DocumentToReplace leaves
                    // the upload as new, and an empty DocumentSet does not turn on document set
                    // handling.
                    if (string.IsNullOrWhiteSpace(field.Value))
                    {
                        continue;
                    }

                    switch (field.Name)
                    {
                        case Folder:
                            targetUrl = field.Value;
                            uploadMethod = DocumentUploadMethods.UploadAsNew;
                            break;

                        case DocumentToReplace:
                            targetUrl = field.Value;
                            uploadMethod = DocumentUploadMethods.UploadAsVersion;
                            break;

                        // A non-blank DocumentSet is the only thing that turns on document set
                        // handling. DocumentSetContentType alone has no effect.
                        case DocumentSet:
                            documentSet = field.Value;
                            usingDocumentSet = true;
                            break;

                        case DocumentSetContentType:
                            documentSetContentType = field.Value;
                            break;

                        case ContentType:
                            contentType = field.Value;
                            break;

                        case RetentionLabel:
                            if (!string.IsNullOrEmpty(field.Value))
                            {
                                context.Logger.LogInformation("Parsing field '{FieldName}' = '{FieldValue}'", field.Name, field.Value);
                                retentionLabel = new RetentionLabel(field.Value);
                            }
                            break;

                        // The legacy field may add several workflows at once. They come before any
                        // Workflow[n] workflows in allStartWorkflows and so start first.
                        case RunWorkflow:
                            context.Logger.LogInformation("Parsing legacy workflow field");
                            allStartWorkflows.AddRange(ParseRunWorkflowFieldValue(field.Value, context.Logger));
                            break;

                        default:
                            // Fields that match no built-in name are routed by prefix. "Workflow["
                            // is matched case-insensitively and collected for ParseWorkflowFields,
                            // "Document ACL" is matched case-sensitively, and the document set
                            // prefix case-insensitively. Everything else becomes document
                            // metadata.
                            if (field.Name.StartsWith("Workflow[", StringComparison.CurrentCultureIgnoreCase))
                            {
                                workflowFields.Add(field);
                            }
                            else
                            {
                                // Any field whose name begins with "Document ACL" adds to the same
                                // permission list, so several ACL fields combine.
                                if (field.Name.StartsWith(DocumentAcl))
                                {
                                    context.Logger.LogInformation("Extracting permission items from field: " + field.Name);
                                    var docPermissions = ExtractDocumentPermissionsFromString(field.Value);
                                    permissions.AddRange(docPermissions);
                                }
                                else if (field.Name.StartsWith(DocumentSetFieldPrefix, StringComparison.CurrentCultureIgnoreCase))
                                    documentSetMetadataFields.Add(field);
                                else
                                {
                                    customMetadataFields.Add(field);
                                }
                            }
                            break;
                    }
                }

                //
                // Parse the workflow upload fields and add them to the list of all workflows to be started
                //
                context.Logger.LogInformation("Parsing workflow upload fields");
                // Workflow[n] fields are grouped and parsed only after all fields are read,
                // because the parts of one workflow can appear anywhere in the field order.
                allStartWorkflows.AddRange(ParseWorkflowFields(workflowFields, context.Logger));

                //
                // Build target url
                //
                if (!Regex.IsMatch(targetUrl.ToLower(), "^https?://"))
                {
                    targetUrl = SpHelper.UrlJoin(connection.SiteUrl, targetUrl);
                }

                //
                // Get target information
                //
                var targetUri = new Uri(targetUrl);
                // The library is found from the absolute form of the URL. Its Id is needed for
                // every later TryGetDocumentInfo call.
                SpList library = connection.DocumentLibraryFromUrl(targetUri.AbsoluteUri);
                if (library == null)
                {
                    context.Logger.LogWarning("Could not find a document library containing folder '" + targetUrl + "'");
                    return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "Could not find a document library containing folder '" + targetUrl + "'"));
                }

                context.Logger.LogDebug($"Document library ID is '{library.Id}'");

                SpFile documentInfo;

                string documentFolder;
                bool currentUrlIsDocument;
                bool currentUrlExists;

                // For a version upload the target is treated as a document whatever happens, and
                // its folder is everything before the last '/'. For example ".../Docs/a.pdf" gives
                // ".../Docs". The URL always contains a '/' because it passed Uri parsing with a
                // scheme.
                if (uploadMethod == DocumentUploadMethods.UploadAsVersion)
                {
                    documentFolder = targetUrl.Substring(0, targetUrl.LastIndexOf('/'));
                    currentUrlIsDocument = true;
                    currentUrlExists = connection.TryGetDocumentInfo(library.Id, targetUrl, out documentInfo);
                }
                else
                {
                    // For a new upload the target may still name an existing document. When
                    // TryGetDocumentInfo succeeds, the URL is treated as that document and its
                    // parent becomes the folder.
                    if (connection.TryGetDocumentInfo(library.Id, targetUrl, out documentInfo))
                    {
                        documentFolder = targetUrl.Substring(0, targetUrl.LastIndexOf('/'));
                        currentUrlIsDocument = true;
                        currentUrlExists = true;
                    }
                    else
                    {
                        // Otherwise the whole target URL is taken as the folder, and the file name
                        // is appended later.
                        documentFolder = targetUrl;
                        currentUrlIsDocument = false;
                        currentUrlExists = false;
                    }
                }

                // make sure document folder exists - do not reset currentUrlExists
                if (!currentUrlIsDocument || !currentUrlExists)
                {
                    // This runs unless the target is an existing document, which covers a new
                    // upload into a folder and a version upload whose document does not exist yet.
                    // A failure here returns the folder result unchanged.
                    var folderResult = EnsureDocumentFolder(context, connection, documentFolder, settings.CreateMissingFolders);
                    switch (folderResult.Status)
                    {
                        case StatusCodes.SUCCESS:
                            //
                            // Do not add Document URL field because the document has not been uploaded yet.
                            // This should be set once the document upload has been successful.
                            //
                            if (settings.BypassDocumentUpload)
                            {
                                // With bypass on, the folder link is the only reference produced
                                // by this step, because no document will be uploaded.
                                documentReferences.Add("DOCFOLDERID", "Document Folder URL", targetUrl, targetUrl, targetUrl, DocumentReferenceTypes.LINK);
                            }
                            break;
                        default:
                            return Task.FromResult(folderResult);
                    }

                    //
                    // check if we are adding a document to a DocumentSet. We only need to add the document
                    // if it doesnt already exist. If the caller is attempting to replace the document,
                    // we should leave it up to the the SP endpoint to apply versioning rules?
                    //
                    if (usingDocumentSet && !currentUrlIsDocument)
                    {
                        //
                        // Change targetUrl folder target to the Documents Set Folder
                        //
                        documentFolder = SpHelper.UrlJoin(documentFolder, documentSet);
                        // From here on the document set folder becomes both the folder and the
                        // upload target, so the file name appended later lands inside the set.
                        targetUrl = documentFolder;

                        // The document set is only created when the target is a folder, never when
                        // it names an existing or replaced document.
                        var setResult = EnsureDocumentSet(context, connection, documentFolder, documentSet, documentSetContentType, documentSetMetadataFields);
                        switch(setResult.Status)
                        {
                            case StatusCodes.SUCCESS:
                                if (settings.BypassDocumentUpload)
                                {
                                    documentReferences.Add("DOCSETID", "Document Set URL", documentFolder, documentFolder, documentFolder, DocumentReferenceTypes.LINK);
                                }
                                break;
                            default:
                                return Task.FromResult(setResult);
                        }
                    }
                }

                // With bypass on, nothing below runs and the method ends with SUCCESS after the
                // folder and document set steps.
                if (!settings.BypassDocumentUpload)
                {
                    //
                    // NOTE: `targetUrl` is provided, and if the targetUrl is a folder, we
                    // need to create the documentUrl to upload onto from the document name.
                    //
                    if (!currentUrlIsDocument)
                    {
                        // The uploaded file's own name becomes the document name. It is checked by
                        // SpHelper.IsDocumentNameValid before being joined to the folder URL.
                        string documentName = fileInfo.Name;
                        if (!SpHelper.IsDocumentNameValid(documentName))
                        {
                            context.Logger.LogWarning("Unable to upload document. The name must not include characters: # % & * : < > ? \\ / {{ | }} ~");
                            return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "Unable to upload document. The name must not include characters: # % & * : < > ? \\ / { | } ~"));
                        }

                        // Example: folder ".../Docs/Set1" with file "a.pdf" becomes the document
                        // URL ".../Docs/Set1/a.pdf".
                        targetUrl = SpHelper.UrlJoin(targetUrl, documentName);
                        context.Logger.LogDebug("Using document url '" + targetUrl + "'");
                    }

                    //
                    // Handle naming conflict if neccessary
                    //
                    if (settings.NamingConflictAction == NamingConflictActions.AbortUpload)
                    {
                        // The check runs against the final document URL for both upload methods.
                        // With Abort Upload, an existing document at that URL ends the call with
                        // INPUT_PARAMS_INVALID before any upload.
                        if (connection.TryGetDocumentInfo(library.Id, targetUrl, out documentInfo))
                        {
                            context.Logger.LogWarning("Cannot upload to " + targetUrl + ", a document already exists with the same name");
                            return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "Cannot upload to " + targetUrl + ", a document already exists with the same name"));
                        }
                    }

                    //
                    // Format metadata fields before attempting upload to SP
                    //
                    if (!FormatUploadTargetFields(context, customMetadataFields, out var fields, out var errorMessage))
                    {
                        // Metadata formatting stops at the first field that fails, and that
                        // field's message is returned as the whole error.
                        context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                        return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, errorMessage));
                    }

                    //
                    // run the SPDocumentUpload
                    //
                    var options = new UploadDocumentOptions
                    {
                        ContentType = contentType,
                        Fields = fields,
                        Permissions = permissions
                    };
                    // Collects one message per failed step, so a failure can report both the step
                    // error and any cleanup warning.
                    List<string> messages = new List<string>();
                    // The upload uses the file name, length and stream taken from fileInfo.
                    var fileContent = new FileContent(fileInfo.Name, fileInfo.Length, fileInfo.Stream);
                    // isExistingDocument reports whether the URL already held a document before
                    // this upload. It decides the cleanup further down, even when the upload
                    // itself failed.
                    var success = connection.UploadDocument(fileContent, targetUrl, options, uploadMethod,
                        out var newDocumentInfo, out var isExistingDocument, out var resultMessage);
                    if (!success)
                        messages.Add(resultMessage);

                    //
                    // If the upload was successful, apply the retention label
                    //
                    if (success && retentionLabel != null)
                    {
                        // The retention label is applied only after a successful upload, to the
                        // document info returned by UploadDocument. A failure here marks the whole
                        // upload as failed.
                        var retentionLabelResult = connection.SetRetentionLabel(newDocumentInfo, retentionLabel);
                        if (!retentionLabelResult.Succeeded)
                        {
                            messages.Add("Apply retention label failed. Error=" + retentionLabelResult.ErrorMessage);
                            success = false;
                        }
                    }

                    if (success)
                    {
                        //
                        // iterate over each StartWorkflow and run it
                        //
                        int i = 0;
                        // Workflows start one after another and the loop stops at the first
                        // failure. For example, with three workflows where the second fails, the
                        // third is never started.
                        while (success && i < allStartWorkflows.Count)
                        {
                            success = StartWorkflow(context, connection, allStartWorkflows[i], newDocumentInfo, contentType, out var startWorkflowError);
                            if (!success)
                            {
                                messages.Add(startWorkflowError);
                            }
                            i++;
                        }
                    }

                    //
                    // Test if all was successful, add Link reference and return
                    //
                    if (success)
                    {
                        // The document reference uses the URL returned by SharePoint rather than
                        // the locally built targetUrl.
                        documentReferences.Add("DOCID", "Document URL", newDocumentInfo.Url, newDocumentInfo.Url, newDocumentInfo.Url, DocumentReferenceTypes.DOCUMENT);
                        return Task.FromResult(new ActionResult(StatusCodes.SUCCESS));
                    }

                    //
                    // Cleanup by deleting document, unless it existed before this upload
                    //
                    if (!isExistingDocument)
                    {
                        // Attempt delete item in SharePoint
                        if (!connection.DeleteDocument(targetUrl, out var warningMessage))
                        {
                            // A failed delete only adds a warning to the messages; the result is
                            // still INPUT_PARAMS_INVALID.
                            messages.Add(warningMessage);
                        }
                    }


                    return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, messages));
                }

                // Reached only when BypassDocumentUpload is on.
                return Task.FromResult(new ActionResult(StatusCodes.SUCCESS));
            }
            catch (ConnectionException exc)
            {
                // Same exception mapping as GetCustomUploadFieldsAsync, so settings parse errors
                // and URI errors also end up as INPUT_PARAMS_INVALID.
                return Task.FromResult(new ActionResult(exc.StatusCode, exc.Message));
            }
            catch (Exception exc)
            {
                context.Logger.LogWarning(exc, exc.ToString());
                return Task.FromResult(new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "UploadDocumentAsync Ex: " + exc.Message));
            }
        }


        /// <summary>
        /// Creates the document set folder only if it does not exist yet; an existing set is
        /// accepted as it is and reported as SUCCESS.
        /// </summary>
        private ActionResult EnsureDocumentSet(IContext context, SharePointClient connection, string documentSetUrl, string documentSet, string documentSetContentType, List<ITargetField> documentSetMetadataFields)
        {
            if (!connection.DocumentFolderExists(documentSetUrl))
            {
                context.Logger.LogInformation($"Creating DocumentSet: Url='{documentSetUrl}', ContentType='{documentSetContentType}'");
                // A metadata formatting error, such as an unparsable date, stops creation before
                // any request is made to create the set.
                if (!FormatUploadTargetFields(context, documentSetMetadataFields, out var fields, out var fieldErrorMessage))
                {
                    context.Logger.LogWarning("Unable to format upload fields. Exiting upload");
                    return new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, fieldErrorMessage);
                }

                // NOTE: passing null as the associated fields till they become supported fields to set within the plugin
                if (!connection.CreateDocumentSet(documentSetUrl, documentSetContentType, null))
                {
                    context.Logger.LogWarning("Could not create/verify the destination documentset: '" + documentSetUrl + "'");
                    return new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "Could not create/verify the destination documentset: '" + documentSetUrl + "'");
                }

                context.Logger.LogInformation("DocumentSet creation succeeded.");
            }

            return new ActionResult(StatusCodes.SUCCESS);
        }

        /// <summary>
        /// Succeeds at once when the folder exists. Otherwise it either fails or creates the whole
        /// missing path, depending on the CreateMissingFolders setting.
        /// </summary>
        private ActionResult EnsureDocumentFolder(IContext context, SharePointClient connection, string targetUrl, bool createMissingFolders)
        {
            if (!connection.DocumentFolderExists(targetUrl))
            {
                if (!createMissingFolders)
                {
                    context.Logger.LogWarning("SharePoint folder does not exist: '" + targetUrl + "'");
                    return new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "SharePoint folder does not exist: '" + targetUrl + "'");
                }

                context.Logger.LogInformation("Creating folder '" + targetUrl + "'");
                if (!connection.CreateFolders(targetUrl))
                {
                    context.Logger.LogWarning("Could not create/verify the destination folder: '" + targetUrl + "'");
                    return new ActionResult(StatusCodes.INPUT_PARAMS_INVALID, "Could not create/verify the destination folder: '" + targetUrl + "'");
                }

                context.Logger.LogInformation("Folder creation succeeded.");
            }
            return new ActionResult(StatusCodes.SUCCESS);
        }


        /// <summary>
        /// Starts one workflow on the uploaded document. It returns true when there is nothing to
        /// start, and returns false with errorMessage set when starting fails or throws. Exceptions
        /// are caught here, so one bad workflow cannot escape as an exception from
        /// UploadDocumentAsync.
        /// </summary>
        private bool StartWorkflow(IContext context, SharePointClient connection, Workflow workflow, SpFile documentInfo, string contentType, out string errorMessage)
        {
            var name = "";
            errorMessage = null;

            try
            {
                if (workflow.FieldValues.ContainsKey(WorkflowFields.Name))
                {
                    name = (string)workflow.FieldValues[WorkflowFields.Name];
                }

                // A workflow without a name counts as success, so an empty or partially filled
                // template does not fail the upload.
                if (string.IsNullOrEmpty(name))
                {
                    context.Logger.LogDebug("Skipping workflow, no name was supplied");
                    return true;
                }

                // The association type defaults to List, both when the type is missing and when
                // EnumUtil cannot parse it.
                WorkflowAssociationTypes associationType = WorkflowAssociationTypes.List;

                if (workflow.FieldValues.ContainsKey(WorkflowFields.Type))
                {
                    string type = (string)workflow.FieldValues[WorkflowFields.Type];
                    if (!string.IsNullOrEmpty(type))
                    {
                        if (!EnumUtil.TryGetValue(type, out associationType))
                        {
                            context.Logger.LogWarning("Unable to parse workflow type '" + type + "', defaulting to 'List'");
                            associationType = WorkflowAssociationTypes.List;
                        }
                    }
                }

                bool useSP2010Workflow = true;

                if (workflow.FieldValues.ContainsKey(WorkflowFields.Version))
                {
                    string version = (string)workflow.FieldValues[WorkflowFields.Version];
                    // Only a version of "2013" (in any case) selects the 2013 engine; a missing,
                    // null or other version value falls back to 2010.
                    useSP2010Workflow = !string.Equals(version ?? string.Empty, "2013", StringComparison.CurrentCultureIgnoreCase);
                }

                Dictionary<string, object> initiationParameters = new Dictionary<string, object>();
                if (workflow.InitiationParameters != null)
                {
                    foreach (var workflowInitiationParameter in workflow.InitiationParameters)
                    {
                        string parameterName = "";
                        object parameterValue = null;

                        if (workflowInitiationParameter.FieldValues.ContainsKey(InitiationParameterFields.Name))
                        {
                            parameterName = (string)workflowInitiationParameter.FieldValues[InitiationParameterFields.Name];
                        }

                        if (workflowInitiationParameter.FieldValues.ContainsKey(InitiationParameterFields.Value))
                        {
                            parameterValue = workflowInitiationParameter.FieldValues[InitiationParameterFields.Value];
                        }

                        // A parameter needs a non-blank name and a non-null value, otherwise it is
                        // dropped without an error.
                        if (!string.IsNullOrWhiteSpace(parameterName) && parameterValue != null)
                        {
                            context.Logger.LogInformation($"Adding workflow initiation parameter '{parameterName}' = '{parameterValue}'");
                            // Dictionary.Add throws on a repeated name, and the catch below turns
                            // that into a failed start for this workflow.
                            initiationParameters.Add(parameterName, parameterValue);
                        }
                    }
                }

                // Both engines get the same document, association type, name, content type and
                // parameters; only the client call and the error text differ.
                if (useSP2010Workflow)
                {
                    context.Logger.LogDebug("Attempting start SP 2010 workflow: " + name);
                    bool successfulWorkflowStart = connection.StartSp2010Workflow(documentInfo, associationType, name, contentType, initiationParameters, out var workflowErrorMessage);
                    if (!successfulWorkflowStart)
                    {
                        errorMessage = "Start 2010 workflow '" + name + "' failed.\n\nError = " + workflowErrorMessage;
                        return false;
                    }
                }
                else
                {
                    context.Logger.LogDebug("Attempting start SP 2013 workflow: " + name);
                    bool successfulWorkflowStart = connection.StartSp2013Workflow(documentInfo, associationType, name, contentType, initiationParameters, out var workflowErrorMessage);
                    if (!successfulWorkflowStart)
                    {
                        errorMessage = "Start 2013 workflow '" + name + "' failed.\n\nError = " + workflowErrorMessage;
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                errorMessage = "Start workflow '" + name + "' failed. Error = " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns target fields into MetadataField entries for SharePoint, skipping fields marked
        /// IsIgnored. It stops at the first field whose value cannot be formatted, and
        /// formattedFields then holds only the fields before it.
        /// </summary>
        private bool FormatUploadTargetFields(IContext context, IEnumerable<ITargetField> uploadFields, out List<MetadataField> formattedFields, out string errorMessage)
        {
            formattedFields = new List<MetadataField>();
            foreach (var field in uploadFields)
            {
                if (!field.IsIgnored)
                {
                    try
                    {
                        // format field name
                        var fieldName = field.Name;
                        if (fieldName.StartsWith(DocumentSetFieldPrefix, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // For example "DocumentSet:Fields:Author" becomes "Author", the column
                            // name SharePoint expects.
                            fieldName = fieldName.Replace(DocumentSetFieldPrefix, "");
                        }

                        // format field value
                        var fieldValue = FormatUploadFieldValue(field);
                        context.Logger.LogDebug($"Adding metadata field: Name='{fieldName}'; FormattedValue='{fieldValue}'");
                        // The field's selected type is passed on with the name and value so the
                        // client can convert the value for that column type.
                        formattedFields.Add(new MetadataField(fieldName, field.SelectedType, fieldValue));
                    }
                    catch (Exception exc)
                    {
                        context.Logger.LogWarning(exc, exc.ToString());
                        errorMessage = exc.Message;
                        return false;
                    }
                }
            }

            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Only Date and Date &amp; Time values are changed. They are parsed with DateTime.TryParse
        /// under the current culture and rewritten in the sortable "s" pattern yyyy-MM-ddTHH:mm:ss.
        /// Null or empty values come back unchanged.
        /// </summary>
        private static string FormatUploadFieldValue(ITargetField uploadField)
        {
            string resultValue = uploadField.Value;
            if (!string.IsNullOrEmpty(resultValue))
            {
                if (uploadField.SelectedType == "Date" || uploadField.SelectedType == "Date & Time")
                {
                    if (DateTime.TryParse(resultValue, out var date))
                    {
                        resultValue = date.ToString("s");
                    }
                    else
                    {
                        // Throwing here lets FormatUploadTargetFields report the message, and
                        // makes ParseWorkflowFields fail the whole upload through the caller's
                        // catch.
                        throw new Exception("Unable to parse date value. Please ensure the date value is correctly formatted");
                    }
                }
            }

            return resultValue;
        }

        /// <summary>
        /// Parses the legacy field: workflows are separated by " || " and each may be "Type::Name"
        /// or just "Name". For example "List::Approval || Review" gives workflow 0 with type List
        /// and name Approval, and workflow 1 with only the name Review.
        /// </summary>
        private static List<Workflow> ParseRunWorkflowFieldValue(string uploadFieldValue, ILogger logger)
        {
            var workflows = new List<Workflow>();
            var flows = uploadFieldValue?.Split(new[] { " || " }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            for (int i = 0; i < flows.Length; i++)
            {
                workflows.Add(new Workflow(i, logger));
                // The split is limited to two parts, so a name may itself contain "::". An entry
                // that is only "::" yields no parts, which leaves a workflow without a name that
                // StartWorkflow later skips.
                var flowparts = flows[i].Split(new[] { "::" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (flowparts.Length == 1)
                {
                    workflows[i].AddFieldValue(WorkflowFields.Name, RunWorkflow, flowparts[0], flowparts[0]);
                }

                if (flowparts.Length > 1)
                {
                    workflows[i].AddFieldValue(WorkflowFields.Type, RunWorkflow, flowparts[0], flowparts[0]);
                    workflows[i].AddFieldValue(WorkflowFields.Name, RunWorkflow, flowparts[1], flowparts[1]);
                }
            }

            return workflows;
        }

        /// <summary>
        /// Groups the structured workflow fields by their first name segment and builds one
        /// Workflow per group. Values are formatted first, so date parameters arrive in the same
        /// pattern as date metadata.
        /// </summary>
        private static List<Workflow> ParseWorkflowFields(IEnumerable<ITargetField> uploadFields, ILogger logger)
        {
            var fieldValues = new List<FieldValue>();

            // create grouping by Workflow index
            foreach (var field in uploadFields)
            {
                fieldValues.Add(
                    new FieldValue()
                    {
                        FieldName = field.Name,
                        Keys = new Queue<string>(field.Name.Split(':')),
                        RawValue = field.Value,
                        Value = FormatUploadFieldValue(field),
                    });
            }

            // The key selector dequeues the first segment, so each field's queue keeps only the
            // remaining keys. For example "Workflow[1]:Initiation Parameter[1]:Name" is grouped
            // under "Workflow[1]" and keeps ["Initiation Parameter[1]", "Name"] for
            // Workflow.Parse. GroupBy runs once here because of ToList, so each queue is dequeued
            // exactly once.
            var workflowParts = fieldValues.GroupBy(field => field.Keys.Dequeue()).ToList();

            // create new workflow objects by parsing the field values
            var workflows = new List<Workflow>();
            foreach (var workflowKeyValue in workflowParts)
            {
                // The group key, such as "Workflow[2]", is handed to
                // FieldValueUtility.NumberFromKey to get the index given to Workflow.Parse.
                var workflowIndex = FieldValueUtility.NumberFromKey(workflowKeyValue.Key);
                workflows.Add(Workflow.Parse(workflowIndex, workflowKeyValue.ToList(), logger));
            }

            return workflows;
        }

        /// <summary>
        /// Reads alternating parts separated by "||". Each even part is the first argument of a
        /// DocumentPermission, and the part after it is split on commas into the second argument.
        /// </summary>
        private static IEnumerable<DocumentPermission> ExtractDocumentPermissionsFromString(string inputValue)
        {
            var result = new List<DocumentPermission>();
            if (!string.IsNullOrWhiteSpace(inputValue))
            {
                var parts = inputValue.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                // Two indexes walk the pairs together. For example "a||Read,Edit||b||Read" gives
                // (a, [Read, Edit]) and (b, [Read]); a last part without a partner is not used.
                for (int index = 0, index1 = 1; index1 < parts.Length; index += 2, index1 += 2)
                {
                    var item = parts[index1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    result.Add(new DocumentPermission(parts[index], item));
                }
            }

            return result;
        }
    }
}
