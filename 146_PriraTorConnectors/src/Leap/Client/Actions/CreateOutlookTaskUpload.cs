/*
 * Exposes an upload action that creates a task record through the Leap client instead of storing a
 * file. GetBuiltinUploadFields declares the fields a user maps, and BrowseStaticFieldValue opens
 * picker dialogs so matter, assignee and status values can be chosen. At upload time
 * ReadCreateDiaryTaskOptions turns the mapped field values into options. CreateOutlookTask then
 * fetches the session's staff member as owner and posts the task. Every member finds fields by the
 * same name constants, so a constant's text is the shared key between declaration, browsing and
 * reading.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.Common.Upload;
using PriraTor.Connectors.Leap.States;
using PriraTor.Connectors.Leap.UI.WPF;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.Leap.Client.Actions
{
    internal class CreateOutlookTaskUpload : IAsyncUploadDocument
    {
        public CreateOutlookTaskUpload(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <summary>
        /// Accepts the given setting definitions without adding any and reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }
        /// <summary>
        /// Registers the nine built-in fields with the "Guid", "String" or "Date" type names, which
        /// also appear in CUSTOM_FIELD_TYPES. Subject is the only field passed true as the third
        /// argument and RECOMMEND as its value-required type; the others use NONE. Arbitrary field
        /// names are switched off, so only these declared names can be mapped.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField(MATTER_ID, string.Empty, false, UploadFieldTypes.GUID_FIELD_TYPES, "Guid", 0, 0, ValueRequiredTypes.NONE, true);
            upload_field_set.AddField(DOCUMENT_ID, string.Empty, false, UploadFieldTypes.GUID_FIELD_TYPES, "Guid", 0, 0, ValueRequiredTypes.NONE, false);
            upload_field_set.AddField(SUBJECT, string.Empty, true, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.RECOMMEND, false);
            upload_field_set.AddField(STATUS, string.Empty, false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NONE, false);
            upload_field_set.AddField(START_DATE, string.Empty, false, UploadFieldTypes.DATE_FIELD_TYPES, "Date", 0, 0, ValueRequiredTypes.NONE, false);
            upload_field_set.AddField(DUE_DATE, string.Empty, false, UploadFieldTypes.DATE_FIELD_TYPES, "Date", 0, 0, ValueRequiredTypes.NONE, false);
            upload_field_set.AddField(COMPLETED_DATE, string.Empty, false, UploadFieldTypes.DATE_FIELD_TYPES, "Date", 0, 0, ValueRequiredTypes.NONE, false);
            upload_field_set.AddField(ASSIGNEE_EMAIL_ADDRESS, string.Empty, false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NONE, true);
            upload_field_set.AddField(ASSIGNEE_STAFF_ID, string.Empty, false, UploadFieldTypes.GUID_FIELD_TYPES, "Guid", 0, 0, ValueRequiredTypes.NONE, true);

            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
            upload_field_set.AllowArbitraryFieldNameEntry = false;

            return ActionResult.SUCCESS;
        }
        /// <summary>
        /// Custom fields are not offered; callers always get NOT_IMPLEMENTED.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.NOT_IMPLEMENTED);
        }
        /// <summary>
        /// Builds a client from the connection settings, then sends the request to the picker for
        /// the named field. field_value is only overwritten when the picker returns SUCCESS, so a
        /// cancelled dialog keeps the earlier value. Fields without a picker (dates, subject,
        /// document id) return NOT_IMPLEMENTED. Any exception, including a failed cast of the
        /// selected matter, is logged and reported to the user as ERROR.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // The status branch does not use the client, but a client is still required here,
                // so a bad connection fails every browse.
                if (!_connector.CreateClient(context, connection_settings, out var client)) return ActionResult.ERROR;

                switch (field_name)
                {
                    case MATTER_ID:
                        {
                            var selected_result = BrowseForMatter(context, client, out var selected_item);
                            if (selected_result == ActionResult.SUCCESS)
                            {
                                field_value = selected_item!.MatterId.ToString()!;
                            }
                            return selected_result;
                        }
                    case ASSIGNEE_EMAIL_ADDRESS:
                        {
                            var selected_result = BrowseForStaffMember(context, client, out var selected_item);
                            if (selected_result == ActionResult.SUCCESS)
                            {
                                field_value = selected_item!.Email;
                            }
                            return selected_result;
                        }
                    case ASSIGNEE_STAFF_ID:
                        {
                            var selected_result = BrowseForStaffMember(context, client, out var selected_item);
                            if (selected_result == ActionResult.SUCCESS)
                            {
                                // The staff id string is written unchanged, while the email branch
                                // above writes the Email property of the same selected record.
                                field_value = selected_item!.StaffId;
                            }
                            return selected_result;
                        }
                    case STATUS:
                        {
                            var selected_result = BrowseForStatus(context, out var selected_status);
                            if (selected_result == ActionResult.SUCCESS)
                            {
                                field_value = selected_status!;
                            }
                            return selected_result;
                        }
                    default:
                        return ActionResult.NOT_IMPLEMENTED;
                }
            }
            catch (Exception exer)
            {
                context.Logger.LogWarning(exer, exer.ToString());
                context.LogUserErrorMessage(string.Concat("BrowseStaticFieldValue Ex: ", exer.Message));
                return ActionResult.ERROR;
            }
        }

        /// <summary>
        /// Shows the shared matter search form. On success only the first selected item is used,
        /// cast to MatterSearchItem, and the cast throws if the form returns another type.
        /// </summary>
        private ActionResult BrowseForMatter(IContext context, LeapClient client, out MatterSearchItem? selected_item)
        {
            var search_handler = new SearchMatters();

            var search = new Search<SearchSettings>(_connector, search_handler);

            var result = search.ShowSearchForm(context, client, null, null, out var selected_matters);

            if (result == ActionResult.SUCCESS)
            {
                selected_item = selected_matters.Cast<MatterSearchItem>().First();
                return result;
            }

            selected_item = null;
            return result;
        }
        /// <summary>
        /// Builds the staff search view model and presenter directly instead of using the Search
        /// wrapper. Refresh is disabled, and the search function ignores force_refresh. It waits
        /// synchronously on LookupItems for each query. A dialog that is not confirmed gives
        /// NOT_IMPLEMENTED rather than a cancel result.
        /// </summary>
        private static ActionResult BrowseForStaffMember(IContext context, LeapClient client, out Staff? selected_item)
        {
            var search_handler = new SearchStaff();

            var vm = search_handler.GenerateSearchViewModel();
            vm.AllowRefresh = false;

            var presenter = new SearchWindowPresenter<SearchWindowViewModel>(context.Logger, vm, null, null)
            {
                SearchFunction = (new_query, force_refresh) => search_handler.LookupItems(context, client, null, new_query).GetAwaiter().GetResult()
            };

            if (DialogUtil.ShowSearchWindow(presenter, context, null, out selected_item) == true) return ActionResult.SUCCESS;
            return ActionResult.NOT_IMPLEMENTED;
        }
        /// <summary>
        /// Offers a fixed list of five status names in a choose-from-list form owned by the host
        /// window. The chosen string is returned exactly as listed.
        /// </summary>
        private static ActionResult BrowseForStatus(IContext context, out string? selected_item)
        {
            var all_statuses = new[]
            {
                "NotStarted",
                "InProgress",
                "Completed",
                "WaitingOnOthers",
                "Pending"
            };

            var form_tools = context.GetService<IFormTools>();
            return form_tools.ShowChooseFromListForm("Outlook Task Status", "Select a status", all_statuses, null, out selected_item, null, context.OwnerWindowHandle);
        }
        /// <summary>
        /// Creates a client before the try block, so if creation fails ERROR is returned with
        /// nothing to dispose. Once the client exists, the finally block disposes it on every path.
        /// The document and index file paths are not read; the task is built only from the mapped
        /// fields.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection? document_references, IDocumentInfo? document_info, CancellationToken cancellation_token)
        {
            if (!_connector.CreateClient(context, connection_settings, out var client)) return PriraTor.Connectors.Sdk.Client.ActionResult.ERROR;

            try
            {
                var create_diary_task = ReadCreateDiaryTaskOptions(upload_field_set);

                var result = await CreateOutlookTask(client, create_diary_task).ConfigureAwait(false);

                // A successful ClientResult is converted directly. Otherwise the error is always
                // written to the log, but it is shown to the user only when the result is marked
                // Cancelled.
                if (result.Success) return result.ToActionResult();
                context.Logger.LogWarning(result.ErrorMessage);
                if (result.Cancelled)
                {
                    context.LogUserErrorMessage(result.ErrorMessage!);
                }
                return result.ToActionResult();
            }
            catch (Exception exer)
            {
                context.Logger.LogWarning(exer, exer.ToString());
                context.LogUserErrorMessage(exer.Message);
                return PriraTor.Connectors.Sdk.Client.ActionResult.ERROR;
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// Makes two calls in order. Session info comes first because the owner is the signed-in
        /// staff member; if that call fails, its ClientResult is returned unchanged and no task is
        /// posted. The options' assignee and document helpers fill the request's remaining fields.
        /// </summary>
        private async Task<ClientResult> CreateOutlookTask(LeapClient client, CreateDiaryTaskOptions options)
        {
            var client_result = await client.GetSessionInfoAsync().ConfigureAwait(false);
            if (!client_result.Success) return client_result;
            var session_info = client_result.Value!;

            var client_person = new DiaryEmailAddress()
            {
                StaffId = session_info.StaffId.ToString()
            };

            var task = new DiaryTaskRequest()
            {
                Subject = options.Subject,
                Status = options.Status,
                Start = options.Start,
                Due = options.Due,
                Completed = options.Completed,
                MatterId = options.MatterId,
                Assignees = options.GetAssignees().ToList(),
                Owner = client_person,
                Document = options.GetDocumentOrNull(),
            };

            return await client.TaskPostAsync(task).ConfigureAwait(false);
        }
        /// <summary>
        /// Reads each built-in field by its name constant through UploadFieldReader. Matter and
        /// document ids are parsed as nullable Guids, dates as nullable DateTimeOffset, and the
        /// remaining fields as strings. The assignee email and staff id are both read and left to
        /// the options object to combine.
        /// </summary>
        private static CreateDiaryTaskOptions ReadCreateDiaryTaskOptions(IFieldSet upload_field_set)
        {
            var builtin_fields = upload_field_set.BuiltinFields;

            var reader = new UploadFieldReader(builtin_fields);

            var record = new CreateDiaryTaskOptions
            {
                MatterId = reader.GetNullableGuid(MATTER_ID),
                DocumentId = reader.GetNullableGuid(DOCUMENT_ID),
                Subject = reader.GetString(SUBJECT),
                Status = reader.GetString(STATUS),
                Start = reader.GetNullableDateTimeOffset(START_DATE),
                Due = reader.GetNullableDateTimeOffset(DUE_DATE),
                Completed = reader.GetNullableDateTimeOffset(COMPLETED_DATE),
                AssigneeEmailAddress = reader.GetString(ASSIGNEE_EMAIL_ADDRESS),
                AssigneeStaffId = reader.GetString(ASSIGNEE_STAFF_ID),
            };

            return record;
        }

        /// <summary>
        /// These strings are the field names shown to users and used to look up values, so changing
        /// one renames the field everywhere in this class.
        /// </summary>
        private const string MATTER_ID = "Matter Id";
        private const string DOCUMENT_ID = "Document Id";
        private const string START_DATE = "Start Date";
        private const string DUE_DATE = "Due Date";
        private const string COMPLETED_DATE = "Completed Date";
        private const string SUBJECT = "Subject";
        private const string STATUS = "Status";
        private const string ASSIGNEE_EMAIL_ADDRESS = "Assignee Email Address";
        private const string ASSIGNEE_STAFF_ID = "Assignee Staff Id";
        /// <summary>
        /// Assigned as the field set's available types in GetBuiltinUploadFields.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES = new[] { "String", "Boolean", "Date", "Guid" };

        /// <summary>
        /// Set once in the constructor and never null. It supplies client creation and the matter
        /// search.
        /// </summary>
        private readonly Connector _connector;
    }
}
