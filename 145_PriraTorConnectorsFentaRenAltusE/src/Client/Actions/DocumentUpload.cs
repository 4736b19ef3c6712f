/*
 * Implements a document upload action. It declares the upload fields a user can map, offers pick
 * lists for several of them by querying the repository client, and finally sends a file with its
 * metadata. Field values flow from the field set through LoadFields into a DocumentUploadFields
 * object, then through LoadRecord into an upload record that UploadFileAsync sends along with the
 * file path. Multi-valued fields (folders, managers, owners) travel as one string joined with " ||
 * ": the browse code writes that form and LoadFields splits it again. Each browse and upload call
 * builds its own client from the connection settings, so no client is kept between calls.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Common;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using Upload = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Create;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.FentaRen.AltusEcm.Utils.Extensions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.UI;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.Connectors.Shared.Core.Extensions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions
{
    /// <summary>
    /// Holds only the connector. Every method reads its settings and fields afresh, so one instance
    /// can serve repeated calls.
    /// </summary>
    internal class DocumentUpload : IAsyncUploadDocument
    {
        #region Upload Mode, Folders, Content Type, Document Type, Managers, Owners, Received Date,Status, Summary, Related Apps

        /// <summary>
        /// These names are used both when the fields are declared and when their values are read
        /// back. Renaming one use alone would break the match between a declared field and the
        /// value LoadFields reads for it.
        /// </summary>
        private const string FIELD_NAME_UPLOAD_MODE = "Upload Mode";
        private const string FIELD_NAME_FOLDERS = "Folders";
        private const string FIELD_NAME_DOCUMENT_TYPE = "Document Type";
        private const string FIELD_NAME_CONTENT_TYPE = "Content Type";
        private const string FIELD_NAME_MANAGERS = "Managers";
        private const string FIELD_NAME_OWNERS = "Owners";
        private const string FIELD_NAME_RECEIVED_DATE = "Received Date";
        private const string FIELD_NAME_STATUS = "Status";
        private const string FIELD_NAME_SUMMARY = "Summary";
        private const string RELATED_APPS = "Related Apps";
        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_BOOLEAN = "Boolean";
        private const string FIELD_TYPE_CURRENCY = "Currency";
        private const string FIELD_TYPE_DATE = "Date";
        private const string FIELD_TYPE_DATETIME = "DateTime";
        private const string FIELD_TYPE_EMAIL = "Email";
        private const string FIELD_TYPE_FLOAT = "Float";
        private const string FIELD_TYPE_INTEGER = "Integer";
        private const string FIELD_TYPE_LONG = "Long";
        private const string FIELD_TYPE_MENU = "Menu";
        private const string FIELD_TYPE_URL = "URL";

        /// <summary>
        /// Offered as the list of types for the field set and for every field declared in
        /// GetBuiltinUploadFields.
        /// </summary>
        private static readonly string[] FIELD_TYPES = new string[]
        {
            FIELD_TYPE_STRING,
            FIELD_TYPE_BOOLEAN,
            FIELD_TYPE_CURRENCY,
            FIELD_TYPE_DATE,
            FIELD_TYPE_DATETIME,
            FIELD_TYPE_EMAIL,
            FIELD_TYPE_FLOAT,
            FIELD_TYPE_INTEGER,
            FIELD_TYPE_LONG,
            FIELD_TYPE_MENU,
            FIELD_TYPE_URL
        };

        /// <summary>
        /// ReadRelatedApps compares each child field set's template name with this text and skips
        /// sets built from any other template. GetBuiltinUploadFields declares the template with
        /// the same text as a literal, so both must change together.
        /// </summary>
        private static class TemplateNames
        {
            public const string RelatedApp = "Related App";
        }

        /// <summary>
        /// ReadRelateApp matches each field name in a Related App entry against these names to fill
        /// the record. Fields whose names are not listed here are ignored.
        /// </summary>
        private static class RelatedAppFieldNames
        {
            public const string AccountName = "Account Name";
            public const string Metadata = "Metadata";
            public const string RefId = "Ref ID";
            public const string SystemName = "System Name";
        }
        #endregion

        /// <summary>
        /// Used only to build a client from the connection settings at the start of each browse or
        /// upload.
        /// </summary>
        private readonly Connector _connector;

        public DocumentUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers browse window settings under the same key that LoadSettings later reads, so
        /// the two calls must keep using matching keys.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            upload_settings.AddBrowseWindowSettings("");
            return true;
        }

        /// <summary>
        /// Declares the fixed upload fields. Upload Mode defaults to the display name of CreateNew
        /// and is the only top-level field not required for import. Document Type defaults to
        /// "INT", Received Date is typed as DateTime, and the other fields are typed as String.
        /// Arbitrary field names may also be entered.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            var uploadMode = UploadMode.CreateNew.GetDisplayName();
            upload_field_set.AddField(FIELD_NAME_UPLOAD_MODE, uploadMode, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.None, true);
            upload_field_set.AddField(FIELD_NAME_FOLDERS, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, true);
            upload_field_set.AddField(FIELD_NAME_CONTENT_TYPE, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, true);
            upload_field_set.AddField(FIELD_NAME_DOCUMENT_TYPE, "INT", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, true);
            upload_field_set.AddField(FIELD_NAME_MANAGERS, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, true);
            upload_field_set.AddField(FIELD_NAME_OWNERS, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, true);
            upload_field_set.AddField(FIELD_NAME_RECEIVED_DATE, String.Empty, true, FIELD_TYPES, FIELD_TYPE_DATETIME, 0, 0, ValueRequiredTypes.RequiredForImport, false);
            upload_field_set.AddField(FIELD_NAME_STATUS, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, true);
            upload_field_set.AddField(FIELD_NAME_SUMMARY, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, false);
            // The Related Apps set holds no fields of its own; its single template defines the
            // fields of one entry. ReadRelatedApps later reads the child field sets whose template
            // name matches. Within the template, Metadata is the only field not required for
            // import.
            var relatedAppsFieldSet = upload_field_set.AddFieldSet(RELATED_APPS, FIELD_TYPES, true, ValueRequiredTypes.None);
            var templateRelatedApps = relatedAppsFieldSet.Templates.AddFieldSet("Related App", FIELD_TYPES, false, ValueRequiredTypes.None);
            templateRelatedApps.AddField(RelatedAppFieldNames.AccountName, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, false);
            templateRelatedApps.AddField(RelatedAppFieldNames.Metadata, String.Empty, false, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.None, false);
            templateRelatedApps.AddField(RelatedAppFieldNames.RefId, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, false);
            templateRelatedApps.AddField(RelatedAppFieldNames.SystemName, String.Empty, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, ValueRequiredTypes.RequiredForImport, false);

            return ActionResult.Success;
        }

        /// <summary>
        /// Offers no custom fields and does no work; it simply reports None.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set,
            ICustomFields custom_fields,
            CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.None);
        }

        /// <summary>
        /// Fills field_value for the fields that have a pick list. Returns Success only when the
        /// user picks something. Returns None when the pick is cancelled, the lookup fails or the
        /// field has no browse. Returns Failed when no client can be created or an exception is
        /// thrown. Each lookup blocks on the async client call with GetAwaiter().GetResult()
        /// because this method is synchronous.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // The current field values are read first so that the folder browser can start at
                // the folder already entered.
                var uploadSettings = LoadSettings(upload_settings);
                var uploadFields = LoadFields(context.Logger, current_field_set);

                if (!_connector.CreateClient(context, connection_settings, out IAltusEcmClient client))
                {
                    return ActionResult.Failed;
                }
                switch (field_name)
                {
                    case FIELD_NAME_FOLDERS:
                        {
                            var windowMediator = new AltusEcmBrowseWindowMediator(context.Logger, client, new[] { BrowseTypes.FOLDER });
                            // Only the first of several " || "-joined folders is passed as the
                            // starting point. The chosen folder's number, not its name, becomes
                            // the field value.
                            var selectedFolder = context.ShowBrowseWindow(windowMediator, uploadFields.Folders?.FirstOrDefault(), uploadSettings.BrowseWindowSettings);
                            if (selectedFolder != null)
                            {
                                field_value = selectedFolder.FolderNumber;

                                context.Logger.LogInformation("Item returned = " + field_value);
                                return ActionResult.Success;
                            }
                        }
                        break;
                    case FIELD_NAME_UPLOAD_MODE:
                        {
                            var selectedName = UploadModeExtensions.PickUploadModeName(context);
                            if (selectedName != null)
                            {
                                field_value = selectedName;
                                context.Logger.LogInformation("Item returned = " + field_value);
                                return ActionResult.Success;
                            }
                        }
                        break;
                    case FIELD_NAME_CONTENT_TYPE:
                        {
                            // The result's keys are the stored values and its values the text
                            // shown. The index the user selects among the shown texts picks the
                            // key at the same position; for example, choosing the second shown
                            // entry stores the second key. A failure is logged only when it was
                            // not cancelled, and the method then falls through to None.
                            var Result = client.GetContentTypesAsync().GetAwaiter().GetResult();
                            if (!Result.Success)
                            {
                                if (!Result.Cancelled)
                                {
                                    context.Logger.LogWarning(Result.ErrorMessage);
                                }
                            }
                            else
                            {
                                var displayNames = Result.Value.Keys.ToList();
                                var values = Result.Value.Values.ToList();
                                if (context.GetService<IFormTools>().ShowChooseFromListForm("Choose Content Type", "", values, null, false, out IEnumerable<int> selection, null, context.OwnerWindowHandle) == ActionResult.Success)
                                {
                                    field_value = displayNames[selection.First()];
                                    context.Logger.LogInformation("Item returned = " + field_value);
                                    return ActionResult.Success;
                                }
                            }
                        }
                        break;
                    case FIELD_NAME_DOCUMENT_TYPE:
                        {
                            // Follows the same pattern as the content type list: the text is
                            // shown, and the key at the selected position is stored.
                            var Result = client.GetDocumentTypesAsync().GetAwaiter().GetResult();
                            if (!Result.Success)
                            {
                                if (!Result.Cancelled)
                                {
                                    context.Logger.LogWarning(Result.ErrorMessage);
                                }
                            }
                            else
                            {
                                var displayNames = Result.Value.Keys.ToList();
                                var values = Result.Value.Values.ToList();
                                if (context.GetService<IFormTools>().ShowChooseFromListForm("Choose Document Type", "", values, null, false, out IEnumerable<int> selection, null, context.OwnerWindowHandle) == ActionResult.Success)
                                {
                                    field_value = displayNames[selection.First()];
                                    context.Logger.LogInformation("Item returned = " + field_value);
                                    return ActionResult.Success;
                                }
                            }
                        }
                        break;
                    case FIELD_NAME_MANAGERS:
                    case FIELD_NAME_OWNERS:
                        {
                            // Managers and Owners share this user list. Full names are shown, but
                            // user IDs are stored. Multi-select is enabled, so each selected index
                            // maps to the ID at that position and the IDs are joined with " || ".
                            // For example, picking the first and third users with IDs a and c
                            // yields "a || c", which LoadFields later splits back into a list.
                            var Result = client.SearchUsersAsync("").GetAwaiter().GetResult();
                            if (!Result.Success)
                            {
                                if (!Result.Cancelled)
                                {
                                    context.Logger.LogWarning(Result.ErrorMessage);
                                }
                            }
                            else
                            {
                                var users = Result.Value;
                                var users_ids = users.Select(x => x.UserId).ToList();
                                var users_names = users.Select(x => x.FullName).ToList();
                                if (context.GetService<IFormTools>().ShowChooseFromListForm("Choose a User", "", users_names, null, true, out IEnumerable<int> selection, null, context.OwnerWindowHandle) == ActionResult.Success)
                                {
                                    var value = selection.Select(x => users_ids[x]);

                                    field_value = string.Join(" || ", value);
                                    context.Logger.LogInformation("Item returned = " + field_value);
                                    return ActionResult.Success;
                                }
                            }
                        }
                        break;
                    case FIELD_NAME_STATUS:
                        {
                            // Follows the same pattern as the content type list: the text is
                            // shown, and the key at the selected position is stored.
                            var Result = client.GetDocumentStatusesAsync().GetAwaiter().GetResult();
                            if (!Result.Success)
                            {
                                if (!Result.Cancelled)
                                {
                                    context.Logger.LogWarning(Result.ErrorMessage);
                                }
                            }
                            else
                            {
                                var displayNames = Result.Value.Keys.ToList();
                                var values = Result.Value.Values.ToList();
                                if (context.GetService<IFormTools>().ShowChooseFromListForm("Choose Document Status", "", values, null, false, out IEnumerable<int> selection, null, context.OwnerWindowHandle) == ActionResult.Success)
                                {
                                    field_value = displayNames[selection.First()];
                                    context.Logger.LogInformation("Item returned = " + field_value);
                                    return ActionResult.Success;
                                }
                            }
                        }
                        break;
                }
                // Reached when the field has no browse, the user cancelled or a lookup failed.
                return ActionResult.None;
            }
            catch (Exception ex)
            {
                // Any exception is logged in full and reported to the user. Browsing then returns
                // Failed rather than letting the exception escape.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("BrowseStaticFieldValue Ex: " + ex.Message);
                return ActionResult.Failed;
            }
        }
        /// <summary>
        /// Reads the mapped values into DocumentUploadFields. Text values are trimmed. Folders,
        /// managers and owners are split on " || " into lists, and each list is empty when its
        /// field value is null. A missing or unparsable upload mode falls back to CreateNew, and an
        /// empty or unparsable received date falls back to today's date, so ReceivedDate is always
        /// set on return.
        /// </summary>
        private static DocumentUploadFields LoadFields(ILogger logger, IFieldSet action_field_set)
        {
            var fieldReader = new FieldReaderWithLogging(logger, action_field_set);
            // This overload of Enum.TryParse is case-sensitive and also accepts numeric text, so
            // "1" or the exact member name both parse. Any other text ends up as CreateNew,
            // including a display name that differs from the member name.
            if (!Enum.TryParse(fieldReader.GetValueOrDefault(FIELD_NAME_UPLOAD_MODE, ""),
               out UploadMode uploadMode))
            {
                uploadMode = UploadMode.CreateNew;
            }
            var folders = fieldReader.GetValueOrDefault(FIELD_NAME_FOLDERS)?.Trim();
            var managers = fieldReader.GetValueOrDefault(FIELD_NAME_MANAGERS)?.Trim();
            var owners = fieldReader.GetValueOrDefault(FIELD_NAME_OWNERS)?.Trim();
            var receivedDate = fieldReader.GetValueOrDefault(FIELD_NAME_RECEIVED_DATE)?.Trim();
            IList<Upload.RelatedApp> relatedApps = null;
            // Related apps stay null when the Related Apps set is ignored. They become an empty
            // list when the set is used but has no matching entries. The indexer relies on the
            // builtin set that GetBuiltinUploadFields declares.
            if (!action_field_set.BuiltinFieldSets[RELATED_APPS].IsIgnored)
            {
                relatedApps = ReadRelatedApps(logger, action_field_set.BuiltinFieldSets[RELATED_APPS]);
            }
            DateTime? receivedDateValue = null;
            if (!string.IsNullOrEmpty(receivedDate))
            {
                try
                {
                    // Conversion errors are swallowed so that a bad date does not stop the upload;
                    // the value then falls back to today when the fields object is built.
                    receivedDateValue = StringConverter.ConvertToDate(receivedDate);
                } catch {
                }
            }
            return new DocumentUploadFields
            {
                UploadMode = uploadMode,
                Folders = folders?.Split(" || ").ToList() ?? new(),
                ContentType = fieldReader.GetValueOrDefault(FIELD_NAME_CONTENT_TYPE)?.Trim(),
                DocumentType = fieldReader.GetValueOrDefault(FIELD_NAME_DOCUMENT_TYPE)?.Trim(),
                Managers = managers?.Split(" || ").ToList() ?? new(),
                Owners = owners?.Split(" || ").ToList() ?? new(),
                ReceivedDate = receivedDateValue ?? DateTime.Today,
                RelatedApps = relatedApps,
                Status = fieldReader.GetValueOrDefault(FIELD_NAME_STATUS)?.Trim(),
                Summary = fieldReader.GetValueOrDefault(FIELD_NAME_SUMMARY)?.Trim()
            };
        }

        /// <summary>
        /// Collects one RelatedApp per child field set built from the Related App template. Entries
        /// come in natural name order, so, for example, "App 2" comes before "App 10". Ignored sets
        /// are skipped silently, and sets from any other template are skipped with a warning.
        /// </summary>
        private static IList<Upload.RelatedApp>? ReadRelatedApps(ILogger logger, IFieldSet field_set)
        {
            logger.LogInformation("Reading related apps from field sets");
            var fieldSets = field_set.FieldSets.OrderBy(field => field.Name, new NaturalComparer());
            var relatedApps = new List<Upload.RelatedApp>();
            foreach (var fieldSet in fieldSets)
            {
                if (fieldSet.IsIgnored)
                {
                    logger.LogInformation("Skipping '{Name}', field set is ignored", fieldSet.Name);
                    continue;
                }
                if (fieldSet.Definition.TemplateName == TemplateNames.RelatedApp)
                {
                    logger.LogInformation("Reading line item '{Name}'", fieldSet.Name);
                    var item = ReadRelateApp(logger, fieldSet);
                    relatedApps.Add(item);
                }
                else
                {
                    logger.LogWarning("Skipping '{Name}', field set must derive from template '{TemplateName}'",
                        fieldSet.Name, TemplateNames.RelatedApp);
                }
            }
            return relatedApps;
        }

        /// <summary>
        /// Builds one RelatedApp from an entry's fields. Only non-empty values are copied, and
        /// names not in RelatedAppFieldNames are ignored. If a name occurs twice, the later value
        /// wins. Properties without a value keep their defaults.
        /// </summary>
        private static Upload.RelatedApp ReadRelateApp(ILogger logger, IFieldSet field_set)
        {
            var relatedApps = new Upload.RelatedApp();
            foreach (var targetField in field_set.Fields)
            {
                if (!string.IsNullOrEmpty(targetField.Value))
                {
                    logger.LogInformation($"Setting '{targetField.Name}' = '{targetField.Value}'");
                    switch (targetField.Name)
                    {
                        case RelatedAppFieldNames.AccountName:
                            relatedApps.AccountName = targetField.Value;
                            break;
                        case RelatedAppFieldNames.Metadata:
                            relatedApps.Metadata = targetField.Value;
                            break;
                        case RelatedAppFieldNames.RefId:
                            relatedApps.RefId = targetField.Value;
                            break;
                        case RelatedAppFieldNames.SystemName:
                            relatedApps.SystemName = targetField.Value;
                            break;
                    }
                }
            }
            return relatedApps;
        }

        /// <summary>
        /// Maps DocumentUploadFields onto the upload record. ReceivedDate.Value is read directly,
        /// which holds because LoadFields always sets it. Folders, managers and owners are wrapped
        /// in their reference types only when their lists have items, so empty lists leave those
        /// record properties at their defaults.
        /// </summary>
        private static Upload.Record LoadRecord(DocumentUploadFields document_upload_fields)
        {
            var record = new Upload.Record
            {

                ContentType = document_upload_fields.ContentType,
                DocType = document_upload_fields.DocumentType,
                ReceivedDate = document_upload_fields.ReceivedDate.Value,
                RelatedApps = document_upload_fields.RelatedApps,
                Status = document_upload_fields.Status,
                Summary = document_upload_fields.Summary
            };
            if (document_upload_fields.Folders?.Any() == true)
            {
                record.Folders = document_upload_fields.Folders?.Select(x =>
                (new UploadFolderReference() { Value = x })
                ).ToList();
            }

            if (document_upload_fields.Managers?.Any() == true)
            {
                record.Managers = document_upload_fields.Managers?.Select(x =>
                (new Manager() { Value = x })
                ).ToList();
            }

            if (document_upload_fields.Owners?.Any() == true)
            {
                record.Owners = document_upload_fields.Owners?.Select(x =>
                (new Owner() { Value = x })
                ).ToList();
            }
            return record;
        }

        /// <summary>
        /// Reads back the browse window settings that SettingDefinitions registered, using the same
        /// key.
        /// </summary>
        private static DocumentUploadSettings LoadSettings(ISettings action_settings)
        {
            return new DocumentUploadSettings
            {
                BrowseWindowSettings = action_settings.LoadBrowseWindowSettings("")
            };
        }

        /// <summary>
        /// Uploads the file at document_path with metadata taken from the field set. Only CreateNew
        /// mode sends anything; any other mode leaves the result null and returns None. On success
        /// the returned document ID is added as the primary-key reference "DOCID". A failure that
        /// was not cancelled is shown to the user, and the client result is turned into the action
        /// result.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set,
            string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out IAltusEcmClient client))
                {
                    return ActionResult.Failed;
                }

                // Stays null unless an upload is attempted, which is how the other modes are told
                // apart below.
                ClientResult<string>? itvResult = null;
                const int total_work = 2;
                var uploadFields = LoadFields(context.Logger, upload_field_set);

                // The using block disposes the progress item on every path, including the return
                // inside it and any exception.
                using (var progress = context.ProgressItems.CreateItem("Uploading file to FentaRen AltusECM ... Please wait", "",
                    total_work, 0))
                {
                    progress.StatusMessage = "Uploading document to Altus ECM";
                    var record = LoadRecord(uploadFields);

                    if (uploadFields.UploadMode == UploadMode.CreateNew)
                    {
                        itvResult = await client
                        .UploadFileAsync(document_path, record)
                        .ConfigureAwait(false);
                    }

                    if (itvResult != null)
                    {
                        if (itvResult.Success)
                        {
                            progress.Complete("Uploading document completed");
                            context.Logger.LogDebug("Adding document reference: DocumentId=" + itvResult.Value);
                            // The returned ID fills all three value arguments of the reference.
                            document_references.Add("DOCID", "Document ID", itvResult.Value, itvResult.Value, itvResult.Value, DocumentReferenceTypes.PrimaryKey);
                        }
                        else if (!itvResult.Cancelled)
                        {
                            context.LogUserErrorMessage(itvResult?.ErrorMessage);
                        }
                        return itvResult.ToActionResult();
                    }
                }
                return ActionResult.None;
            }
            catch (Exception ex)
            {
                // Exceptions from creating the client, loading fields, building the record or
                // uploading are logged in full, shown to the user and turned into Failed.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("UploadDocumentAsync Ex: " + ex.Message);

                return ActionResult.Failed;
            }
        }
    }
}
