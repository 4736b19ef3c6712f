/*
 * Provides an upload action for an ECM connector: it declares the action's settings and upload
 * fields, then turns a filled-in field set into a new document or a revision on the server.
 * UploadDocumentAsync loads the settings and opens a pooled connection through the CmisConnector.
 * It hands the field set to the nested UploadFieldsParser, then calls UploadRevision or
 * CreateDocument depending on whether the fields named a parent document. After a successful
 * upload it records the returned document and document set IDs as references and creates any
 * parsed tasks on the new document. GetCustomUploadFieldsAsync reads the server's document field
 * definitions to offer extra fields, and the parser reads the same definitions to bind each custom
 * value to its definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Utils;
using System.Threading;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

/// <summary>
/// Per-instance state is only the connector and readonly arrays; every action opens its own pooled
/// connection and disposes it in a finally block before returning.
/// </summary>
internal class UploadDocumentProvider : IUpload, IActionProvider

{
    #region Upload Field Constants
    /// <summary>
    /// The switch in Parse compares these names exactly and case-sensitively, so they must equal
    /// the names the field set carries; only Document Indexes and Create Task are also matched by a
    /// case-insensitive prefix in its default branch.
    /// </summary>
    private const string FIELD_NAME_PRECIS = "Precis";
    private const string FIELD_NAME_CLASS_NAME = "Class Name";
    private const string FIELD_NAME_DOCUMENT_INDEXES = "Document Indexes";
    private const string FIELD_NAME_DOCDATE = "Document Date";
    private const string FIELD_NAME_AUTHOR = "Author";
    private const string FIELD_NAME_CREATE_TASK = "Create Task";
    private const string FIELD_NAME_LOCK_DOCUMENT = "Lock Document";
    private const string FIELD_NAME_DOCUMENT = "Document";
    private const string FIELD_NAME_DOCUMENT_SET = "Document Set";
    private const string FIELD_NAME_NOTE_TITLE = "Note Title";
    private const string FIELD_NAME_NOTE_TEXT = "Note Text";
    private const string FIELD_NAME_PARENT_COMPOUND_DOC = "Parent Compound Document";
    private const string FIELD_NAME_PARENT_COMPOUND_DOC_SET = "Parent Compound Document Set";
    /// <summary>
    /// These type names are also the values of SelectedType that Parse switches on; a type it has
    /// no case for is passed on as the raw string.
    /// </summary>
    private const string FIELD_TYPE_STRING = "String";
    private const string FIELD_TYPE_DATE = "Date";
    private const string FIELD_TYPE_NUMBER = "Number";
    private const string FIELD_TYPE_BOOLEAN = "Boolean";
    private const string FIELD_TYPE_CUSTOM = "Custom";
    #endregion

    #region Settings Constants
    /// <summary>
    /// Keys under which the two action settings are registered in SettingDefinitions and read back
    /// in LoadSettings; the two places must use the same key.
    /// </summary>
    private const string ATTACH_FILE_TO_DOCUMENT = "AttachFileToDocument";
    private const string UPLOAD_CHUNK_SIZE = "UploadChunkSize";
    /// <summary>
    /// Labels offered in the chunk-size list; LoadSettings turns the chosen label into a size
    /// through Converters.GetUploadChunkSizeFromParameters.
    /// </summary>
    private static readonly string[] UPLOAD_CHUNK_SIZES = new[] { "256 KB", "512 KB", "1 MB", "2 MB" };
    #endregion

    /// <summary>
    /// Shared by field discovery and upload to open a pooled ECM connection per call.
    /// </summary>
    private readonly CmisConnector _connector;

    public UploadDocumentProvider(CmisConnector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Every upload type is offered on each custom field and on the builtin field set, so the user
    /// may pick any of them.
    /// </summary>
    private readonly string[] UPLOAD_FIELD_TYPES = new[] { FIELD_TYPE_STRING, FIELD_TYPE_DATE, FIELD_TYPE_NUMBER,
        FIELD_TYPE_BOOLEAN, FIELD_TYPE_CUSTOM
    };

    /// <summary>
    /// Single-entry lists pin each builtin field to exactly one type.
    /// </summary>
    private readonly string[] STRING_FIELD_TYPES = new[] { FIELD_TYPE_STRING };

    private readonly string[] DATE_FIELD_TYPES = new[] { FIELD_TYPE_DATE };

    private readonly string[] BOOLEAN_FIELD_TYPES = new[] { FIELD_TYPE_BOOLEAN };

    /// <summary>
    /// A named internal string to uploadfield datatype
    /// </summary>
    /// <param name="document_field_types"></param>
    /// <returns>backwardscompatible string values for upload fields</returns>
    internal static string NameToUploadFieldType(DocumentFieldTypes document_field_types)
    {
        // Maps a field definition's data type to its type name. Any value outside the five named
        // cases falls back to String, the same as String itself, so an unexpected data type is
        // still offered as plain text.
        switch (document_field_types)
        {
            case DocumentFieldTypes.Boolean:
                return FIELD_TYPE_BOOLEAN;
            case DocumentFieldTypes.Custom:
                return FIELD_TYPE_CUSTOM;
            case DocumentFieldTypes.Date:
                return FIELD_TYPE_DATE;
            case DocumentFieldTypes.Number:
                return FIELD_TYPE_NUMBER;
            case DocumentFieldTypes.String:
                return FIELD_TYPE_STRING;
            default:
                return FIELD_TYPE_STRING;
        }
    }

    #region Upload Action
    // ReSharper disable once UnusedMember.Global
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        // Defaults to checked, so a new document gets the file attached unless the user unticks
        // it; LoadSettings reads it as AttachFileToDocument.
        upload_settings.AddCheckBoxSetting(ATTACH_FILE_TO_DOCUMENT, "Attach File To Document",
            "Uncheck this option to create a new document in ECM without attaching the upload file.", "true", "false",
            true);
        // The default 512 KB is one of the UPLOAD_CHUNK_SIZES labels.
        upload_settings.AddListSetting(UPLOAD_CHUNK_SIZE, "Upload Chunk Size",
            "The upload chunk size to use when uploading files to ECM using the CMIS connector.", "512 KB",
            UPLOAD_CHUNK_SIZES);
        return true;
    }

    private static UploadDocumentProviderSettings LoadSettings(ISettings action_settings)
    {
        // Both values are read by the keys registered in SettingDefinitions.
        return new UploadDocumentProviderSettings
        {
            AttachFileToDocument = action_settings[ATTACH_FILE_TO_DOCUMENT].Checked,
            UploadChunkSize = Converters.GetUploadChunkSizeFromParameters(action_settings[UPLOAD_CHUNK_SIZE].Value)
        };
    }

    // Unused, but included to maintain backwards compatibility
    // ReSharper disable once UnusedMember.Global
    public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token) 
    {
        
        // Note: This method is deprecated, and only included so the code works. Old versions of PriraTor use this method to create an upload task, in which case the fields created here will always be overwritten by the fields from the custom class definition.

        upload_field_set.AvailableFieldTypes = UPLOAD_FIELD_TYPES;
        // Lets the user type names that are not listed; Parse sends such names to its default
        // branch, where they become indexes, tasks or custom field values.
        upload_field_set.AllowArbitraryFieldNameEntry = true;

        #region Add Builtin Upload Fields

        // Class Name and Document Indexes are the only builtin fields marked required; every other
        // builtin field is optional.
        upload_field_set.AddField(FIELD_NAME_PRECIS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 255, 255,
            ValueRequiredTypes.No);

        upload_field_set.AddField(FIELD_NAME_CLASS_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 255, 255,
            ValueRequiredTypes.Yes);

        upload_field_set.AddField(FIELD_NAME_DOCUMENT_INDEXES, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
            ValueRequiredTypes.Yes);

        upload_field_set.AddField(FIELD_NAME_DOCDATE, "", false, DATE_FIELD_TYPES, FIELD_TYPE_DATE, 255, 255,
            ValueRequiredTypes.No);

        upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 255, 255,
            ValueRequiredTypes.No);

        upload_field_set.AddField(FIELD_NAME_CREATE_TASK, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
            ValueRequiredTypes.No);

        // Lock Document is the only Boolean builtin; Parse reads its value with a regex, not a
        // boolean parser.
        upload_field_set.AddField(FIELD_NAME_LOCK_DOCUMENT, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN, 255, 255,
            ValueRequiredTypes.No);

        // When Document or Document Set has a value, UploadDocumentAsync uploads a revision of
        // that document instead of creating a new one.
        upload_field_set.AddField(FIELD_NAME_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 255, 255,
            ValueRequiredTypes.No);

        upload_field_set.AddField(FIELD_NAME_DOCUMENT_SET, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 255, 255,
            ValueRequiredTypes.No);

        // Note Title and Note Text can each hold several values separated by ||, which Parse pairs
        // up by position.
        upload_field_set.AddField(FIELD_NAME_NOTE_TITLE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
            ValueRequiredTypes.No);

        upload_field_set.AddField(FIELD_NAME_NOTE_TEXT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
            ValueRequiredTypes.No);

        // The parent compound document fields fill CreateInfo.ParentCompoundDocument and do not
        // switch to revision mode.
        upload_field_set.AddField(FIELD_NAME_PARENT_COMPOUND_DOC, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING, 0, 0,
            ValueRequiredTypes.No);

        upload_field_set.AddField(FIELD_NAME_PARENT_COMPOUND_DOC_SET, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING,
            0, 0,
            ValueRequiredTypes.No);

        #endregion

        return new ActionResult(StatusCodes.Success);
    }

    /// <summary>
    /// Offers the server's document field definitions as extra upload fields. The connection is
    /// opened first, and a failed connection returns its own status and message unchanged.
    /// </summary>
    public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)    {
        // Declared outside the try so the finally block can dispose it on every exit path,
        // including a throw from a later call.
        IPooledConnection ConPooled = null;
        try
        {
            var result = _connector.CreateConnection(context, connection_settings, client_authorisation,
                out ConPooled);

            if (result.StatusCode != StatusCodes.Success)
            {
                context.Logger.LogWarning(result.ErrorMessage);
                return new ActionResult(result.StatusCode, result.ErrorMessage);
            }

            // Result wrapper: when Success is false, the method ends by returning Failure with its
            // ErrorMessage and adds no fields.
            var docDefs = ConPooled.Instance.GetDocumentFieldDefinitions();
            // The fields Precis,Class,DocumentDate and Author are already upload fields so we must not add them again here
            List<SystemDocumentFields> existingFieldsToIgnore = new List<SystemDocumentFields>();
            existingFieldsToIgnore.Add(SystemDocumentFields.Precis);
            existingFieldsToIgnore.Add(SystemDocumentFields.Class);
            existingFieldsToIgnore.Add(SystemDocumentFields.DocumentDate);
            existingFieldsToIgnore.Add(SystemDocumentFields.Author);
            if (docDefs.Success)
            {
                foreach (DocumentFieldDefinition d in docDefs.Value)
                {
                    // A mandatory definition becomes a required upload field.
                    var valueRequired = d.IsMandatory ? ValueRequiredTypes.Yes : ValueRequiredTypes.No;
                    // Lookup definitions become Custom whatever their data type, so Parse later
                    // reduces their value to an object ID; other definitions map through
                    // NameToUploadFieldType.
                    string valueType = d.IsLookup ? FIELD_TYPE_CUSTOM : NameToUploadFieldType(d.DataType);

                    // A definition is also skipped when custom_fields.Contains already reports its
                    // display name, so the call adds no field that is already present under that
                    // name.
                    if (!existingFieldsToIgnore.Contains(d.Field) && !custom_fields.Contains(d.DisplayName))
                    {
                        // All types stay selectable, and valueType is the one preselected; the
                        // definition's MaxLength is passed as the length limit.
                        custom_fields.AddField(d.DisplayName, "", false, UPLOAD_FIELD_TYPES, valueType, 0,
                            d.MaxLength, valueRequired);
                        context.Logger.LogInformation("Added custom field: " + d.DisplayName);
                    }
                }


                // The count is taken from custom_fields after adding, so it includes fields that
                // were already there before this call.
                context.Logger.LogInformation($"Processed {custom_fields.Count} document fields");
                
                return new ActionResult(StatusCodes.Success);
            }

            return new ActionResult(StatusCodes.Failure, docDefs.ErrorMessage);
        }
        catch (Exception ex)
        {
            // Any exception, including one from CreateConnection, is logged and turned into a
            // Failure result, so the caller gets an ActionResult instead of an exception.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.Failure, "GetCustomUploadFieldsAsync Ex: " + ex.Message);
        }
        finally
        {
            if (ConPooled != null)
            {
                // Reached after the early returns too, so the pooled connection is disposed
                // whether the call succeeded or failed.
                ConPooled.Dispose();
            }
        }
    }

    #endregion

    #region IUpload Members

    /// <summary>
    /// Uploads document_path with the metadata parsed from upload_field_set. It runs in revision
    /// mode when the fields name a parent document and in create mode otherwise, then creates the
    /// requested tasks.
    /// </summary>
    public async Task<ActionResult> UploadDocumentAsync(IContext context,
        ISettings connection_settings, ClientAuthorisation client_authorisation,
        ISettings upload_settings, IFieldSet upload_field_set, string document_path,
        string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
    {
        IPooledConnection ConPooled = null;
        try
        {
            // Settings are loaded before connecting, so if reading them throws, the catch returns
            // Failure and no connection has yet been opened.
            var settings = LoadSettings(upload_settings);
            var result = _connector.CreateConnection(context, connection_settings, client_authorisation,
                out ConPooled);

            if (result.StatusCode != StatusCodes.Success)
            {
                context.Logger.LogWarning(result.ErrorMessage);
                return new ActionResult(result.StatusCode, result.ErrorMessage);
            }

            var client = ConPooled.Instance;

            // The parser needs the live client for the current user, used in placeholder
            // replacement, and for the field definitions.
            var fieldsResult = UploadFieldsParser.Parse(context.Logger, upload_field_set, client);
            if (!fieldsResult.Success)
            {
                return new ActionResult(StatusCodes.Failure, fieldsResult.ErrorMessage);
            }

            // Holds the result of whichever call runs; the task loop below reads the new document
            // ID from it.
            EcmClientResult<DocumentLink> uploadResult = null;

            if (fieldsResult.ParentDocument != null)
            {
                context.Logger.LogInformation("Executing UploadRevision");
                // A missing ID becomes 0; for example, if only Document=1234 is set, docId is 1234
                // and docSetId is 0.
                int docId = fieldsResult.ParentDocument.DocumentId ?? 0;
                int docSetId = fieldsResult.ParentDocument.DocumentSetId ?? 0;

                // Revision mode always passes the file and does not read the AttachFileToDocument
                // setting.
                uploadResult = client.UploadRevision(docId, settings.UploadChunkSize, fieldsResult.CreateInfo,
                    docSetId,
                    document_path);

                if (uploadResult.Success)
                {
                    context.Logger.LogInformation("UploadRevision was successful");

                    context.Logger.LogInformation(
                        $"Updating document reference. DocID={uploadResult.Value.DocumentId}, DocSetID={uploadResult.Value.DocumentSetId}");
                    // The references use the IDs returned by the server, not the values from the
                    // input fields.
                    AddDocumentIdsToReferences(uploadResult.Value.DocumentId.ToString(),
                        uploadResult.Value.DocumentSetId.ToString(), ref document_references);
                }
                else
                {
                    return new ActionResult(StatusCodes.Failure, uploadResult.ErrorMessage);
                }
            }
            else
            {
                context.Logger.LogInformation("Executing CreateDocument");

                // Create mode passes the attach flag, so a document can be created without the
                // file.
                uploadResult = client.CreateDocument(document_path,
                    settings.AttachFileToDocument, settings.UploadChunkSize, fieldsResult.CreateInfo);

                if (uploadResult.Success)
                {
                    context.Logger.LogInformation("CreateDocument was successful");
                    context.Logger.LogInformation(
                        $"Updating document reference. DocID={uploadResult.Value.DocumentId}, DocSetID={uploadResult.Value.DocumentSetId}");
                    AddDocumentIdsToReferences(uploadResult.Value.DocumentId.ToString(),
                        uploadResult.Value.DocumentSetId.ToString(), ref document_references);
                }
                else
                {
                    return new ActionResult(StatusCodes.Failure, uploadResult.ErrorMessage);
                }
            }

            // Tasks are created only after a successful upload and in the order they were parsed;
            // the first failure returns Failure, and the document and any tasks already created
            // stay in place.
            foreach (var task in fieldsResult.CreateTasks)
            {
                context.Logger.LogInformation("Executing CreateTask");
                // The explicit int cast throws if the result has no DocumentId, and the catch
                // below turns that into Failure.
                var createTaskResult = client.CreateTask((int)uploadResult.Value.DocumentId, task);

                context.Logger.LogInformation("CreateTask Success = " + createTaskResult.Success);

                if (!createTaskResult.Success)
                {
                    return new ActionResult(StatusCodes.Failure, createTaskResult.ErrorMessage);
                }
            }

            return new ActionResult(StatusCodes.Success);
        }
        catch (Exception ex)
        {
            // Parse errors from DateTime.Parse, int.Parse or long.Parse inside the parser also end
            // up here, reported with the exception message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.Failure, ex.Message);
        }
        finally
        {
            if (ConPooled != null)
            {
                ConPooled.Dispose();
            }
        }
    }

    #endregion

    #region Static helper functions

    /// <summary>
    /// Adds a Document ID reference and a Document Set ID reference, passing the same ID string for
    /// each of the value arguments; the set reference passes DocumentReferenceTypes.None
    /// explicitly.
    /// </summary>
    static void AddDocumentIdsToReferences(string document_id, string document_set_id, ref IDocumentReferenceCollection document_references)
    {
        document_references.Add("DocumentId", "Document ID", document_id,
            document_id, document_id);
        document_references.Add("DocumentSetId", "Document Set ID",
            document_set_id, document_set_id,
            document_set_id, DocumentReferenceTypes.None);
    }

    #endregion

    /// <summary>
    /// Turns a field set into a CreateDocInfo, an optional parent DocumentLink and a list of tasks;
    /// all working state lives in locals of Parse.
    /// </summary>
    private static class UploadFieldsParser
    {
        /// <summary>
        /// Fields are read in order, so if a field repeats, the last value wins for scalar
        /// properties, while indexes, tasks and custom field values add up.
        /// </summary>
        public static UploadFieldsParserResult Parse(ILogger logger, IFieldSet field_set,
            IEcmClient client)
        {
            DocumentLink parentDoc = null;
            CreateDocInfo createInfo = new CreateDocInfo();
            List<CreateTaskOptions> tasks = new List<CreateTaskOptions>();

            logger.LogDebug("Getting ECM user info");
            // Read once and passed to every placeholder replacement below.
            var currentUser = client.CurrentUser;

            // If the definitions cannot be read, parsing stops before any field is looked at.
            var docFieldDef = client.GetDocumentFieldDefinitions();
            if (!docFieldDef.Success)
            {
                return new UploadFieldsParserResult()
                {
                    Success = false,
                    ErrorMessage = docFieldDef.ErrorMessage
                };
            }

            var fieldDefinitions = docFieldDef.Value;

            foreach (var uploadField in field_set.Fields)
            {
                // Null or empty values are skipped, so a blank Document field cannot switch the
                // upload to revision mode.
                if (string.IsNullOrEmpty(uploadField.Value))
                    continue;

                var tokenReplacedValue =
                    Utilities.ReplacePlaceholders(uploadField.Value, currentUser);

                switch (uploadField.Name)
                {
                    case FIELD_NAME_PRECIS:
                        createInfo.Precis = tokenReplacedValue;
                        break;

                    case FIELD_NAME_CLASS_NAME:
                        // Uses the OrNull helper, unlike the Custom type below, which uses
                        // GetIdFromObjectReference.
                        createInfo.ClassID = Utilities.GetIdFromObjectReferenceOrNull(tokenReplacedValue);
                        break;

                    case FIELD_NAME_AUTHOR:
                        createInfo.Author = tokenReplacedValue;
                        break;

                    case FIELD_NAME_DOCDATE:
                        logger.LogInformation("Parsing Document Date value");
                        // DateTime.Parse follows the current culture; a value it cannot read
                        // throws, and the catch in UploadDocumentAsync turns that into Failure.
                        createInfo.DocumentDate = DateTime.Parse(tokenReplacedValue);
                        break;

                    case FIELD_NAME_CREATE_TASK:
                        logger.LogInformation("Parsing Create Task value(s)");
                        // The helper may return null or an empty list; neither adds a task.
                        var ctOpts = Utilities.GetCreateTaskOptionsFromString(tokenReplacedValue);

                        if (ctOpts != null && ctOpts.Any())
                        {
                            tasks.AddRange(ctOpts);
                        }

                        break;

                    case FIELD_NAME_LOCK_DOCUMENT:
                        // The pattern is anchored only at the start and ignores case: "true", "T",
                        // "yes", "Y" and "1" give true, and so do "Tx" or "10"; "false" and "0"
                        // give false.
                        createInfo.LockDocument =
                            Regex.IsMatch(tokenReplacedValue, "^(T(rue)?|Y(es)?|1)", RegexOptions.IgnoreCase);
                        break;

                    case FIELD_NAME_DOCUMENT:
                        // Either ID field creates the link, so a value in Document or Document Set
                        // alone selects revision mode in UploadDocumentAsync.
                        if (parentDoc == null)
                            parentDoc = new DocumentLink();

                        // int.Parse throws on any non-numeric text, for example a placeholder that
                        // was left unreplaced.
                        parentDoc.DocumentId = int.Parse(tokenReplacedValue);
                        break;

                    case FIELD_NAME_DOCUMENT_SET:
                        if (parentDoc == null)
                            parentDoc = new DocumentLink();

                        parentDoc.DocumentSetId = int.Parse(tokenReplacedValue);
                        break;

                    case FIELD_NAME_PARENT_COMPOUND_DOC:
                        // Both parent compound fields share one link, so they can arrive in either
                        // order.
                        if (createInfo.ParentCompoundDocument == null)
                            createInfo.ParentCompoundDocument = new DocumentLink();

                        createInfo.ParentCompoundDocument.DocumentId = int.Parse(tokenReplacedValue);
                        break;

                    case FIELD_NAME_PARENT_COMPOUND_DOC_SET:
                        if (createInfo.ParentCompoundDocument == null)
                            createInfo.ParentCompoundDocument = new DocumentLink();

                        createInfo.ParentCompoundDocument.DocumentSetId = int.Parse(tokenReplacedValue);
                        break;

                    case FIELD_NAME_NOTE_TITLE:
                        // Splits on || with at most one space on either side; "A || B||C" gives A,
                        // B and C.
                        var noteTitles = Regex.Split(tokenReplacedValue, @" ?[|]{2} ?");
                        for (var i = 0; i < noteTitles.Length; i++)
                        {
                            // Grows Notes until index i exists, so titles and texts pair by
                            // position whatever the field order; titles "A||B" with text "x" give
                            // A with x, and B with no text set.
                            while (i >= createInfo.Notes.Count)
                                createInfo.Notes.Add(new DocumentNote());
                            createInfo.Notes[i].Title = noteTitles[i];
                        }

                        break;

                    case FIELD_NAME_NOTE_TEXT:
                        var noteTexts = Regex.Split(tokenReplacedValue, @" ?[|]{2} ?");
                        for (var i = 0; i < noteTexts.Length; i++)
                        {
                            while (i >= createInfo.Notes.Count)
                                createInfo.Notes.Add(new DocumentNote());
                            createInfo.Notes[i].Text = noteTexts[i];
                        }

                        break;

                    default:
                        // The switch has no case for Document Indexes, so the builtin field and
                        // any name starting with it, in any letter case, are handled here, before
                        // the task prefix is checked.
                        if (IsDocumentIndexesUploadField(uploadField))
                        {
                            logger.LogInformation(
                                $"Extracting indexes from field: {uploadField.Name}");

                            // A null result adds no indexes.
                            var indexStrings = Utilities.SplitDocumentIndexesString(tokenReplacedValue);
                            if (indexStrings != null)
                            {
                                for (var i = 0; i < indexStrings.Length; i++)
                                {
                                    logger.LogDebug($"Processing index string: {indexStrings[i]}");
                                    var docIndexId = Utilities.GetIdFromDocumentIndexString(indexStrings[i]);
                                    logger.LogInformation($"Appending document index: {docIndexId}");
                                    createInfo.Indexes.Add(docIndexId);
                                }
                            }
                        }
                        else
                        {
                            // Reached for names that start with Create Task but do not exactly
                            // equal it, such as "create task" or "Create Task 2"; the exact name
                            // was handled by the switch.
                            if (IsCreateTaskUploadField(uploadField))
                            {
                                logger.LogInformation(
                                    $"Extracting tasks from field: {uploadField.Name}");

                                var tasksOptions = Utilities.GetCreateTaskOptionsFromString(tokenReplacedValue);

                                if (tasksOptions != null && tasksOptions.Any())
                                {
                                    tasks.AddRange(tasksOptions);
                                }
                            }
                            else
                            {
                                logger.LogInformation(
                                    $"Parsing {uploadField.Name} value as type {uploadField.SelectedType}");

                                // The caption keeps the name as typed; a matched definition links
                                // the value to the server field.
                                FieldValue docField = new FieldValue();
                                docField.Caption = uploadField.Name;

                                // A field is matched against both the internal name and the
                                // display name, ignoring case. The loop stops at the first hit,
                                // as the field listing does. If none matches, Defintion stays
                                // unset.
                                foreach (var definition in fieldDefinitions)
                                {
                                    if (string.Equals(uploadField.Name, definition.Name,
                                            StringComparison.CurrentCultureIgnoreCase) ||
                                        string.Equals(uploadField.Name, definition.DisplayName,
                                            StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        logger.LogDebug("Located field defintion for upload field: " +
                                            uploadField.Name);
                                        docField.Defintion = definition;
                                        break;
                                    }
                                }

                                // The type chosen on the field decides the conversion; Boolean has
                                // no case here, so it is passed as the raw string, like any other
                                // type not listed.
                                switch (uploadField.SelectedType)
                                {
                                    case FIELD_TYPE_STRING:
                                        docField.Value = tokenReplacedValue;
                                        break;

                                    case FIELD_TYPE_NUMBER:
                                        // Only whole numbers parse, for example "12"; "12.5"
                                        // throws.
                                        docField.Value = long.Parse(tokenReplacedValue);
                                        break;

                                    case FIELD_TYPE_DATE:
                                        docField.Value = DateTime.Parse(tokenReplacedValue);
                                        break;

                                    case FIELD_TYPE_CUSTOM:
                                        // Custom values, which include lookup fields, are reduced
                                        // to an object ID.
                                        docField.Value =
                                            Utilities.GetIdFromObjectReference(tokenReplacedValue);
                                        break;

                                    default:
                                        docField.Value = tokenReplacedValue;
                                        break;
                                }

                                // The value is added even when no definition matched.
                                createInfo.Fields.Add(docField);
                            }
                        }

                        break;
                }
            }

            // ParentDocument stays null unless Document or Document Set had a value.
            return new UploadFieldsParserResult()
            {
                Success = true,
                ParentDocument = parentDoc,
                CreateInfo = createInfo,
                CreateTasks = tasks
            };
        }

        static bool IsDocumentIndexesUploadField(ITargetField field)
        {
            // Both sides are lowered, so the match ignores case; "DOCUMENT INDEXES A" counts as an
            // index field.
            return field.Name.ToLower().StartsWith(FIELD_NAME_DOCUMENT_INDEXES.ToLower());
        }

        static bool IsCreateTaskUploadField(ITargetField field)
        {
            // Same prefix test for task fields, used only after the index prefix has failed.
            return field.Name.ToLower().StartsWith(FIELD_NAME_CREATE_TASK.ToLower());
        }
    }
}
