/*
 * Creates a task in Leap from the values of an upload's field set. GetBuiltinUploadFieldsAsync
 * declares the fixed fields a user can fill in. UploadDocumentAsync opens a LeapClient and reads
 * those fields into CreateDiaryTaskOptions. It then looks up the session to find the owner, posts
 * a DiaryTaskRequest through the same client, and turns the ClientResult into an ActionResult.
 */
namespace PriraTor.Connectors.Leap.Service.Actions
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using PriraTor.Connectors.Leap.ApiClients;
    using PriraTor.Connectors.Leap.ApiClients.Models;
    using PriraTor.Connectors.Leap.Common.Upload;
    using PriraTor.Connectors.Sdk.Service;
    using PriraTor.Connectors.Sdk.Service.Actions;
    using PriraTor.Connectors.Sdk.Service.Actions.Upload;
    using PriraTor.Connectors.Sdk.Service.Authorisation;
    using Microsoft.Extensions.Logging;

    internal class CreateOutlookTaskUpload : IUpload
    {
        /// <summary>
        /// These names are shared by the field declarations in GetBuiltinUploadFieldsAsync and the
        /// reads in ReadCreateDiaryTaskOptions, so renaming one without the other would leave that
        /// value unread.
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
        /// Assigned as the field set's AvailableFieldTypes when the built-in fields are declared.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES = ["String", "Boolean", "Date", "Guid"];

        private readonly Connector _connector;

        public CreateOutlookTaskUpload(Connector connector)
        {
            // Failing at construction means UploadDocumentAsync can always call CreateClient on a
            // non-null connector.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Reports success without adding any setting definitions, so this upload has no
            // settings of its own.
            return true;
        }

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
        {
            // Subject is the only field marked ValueRequiredTypes.Required; every other field may
            // be left empty.
            upload_field_set.AddField(MATTER_ID, string.Empty, false, UploadFieldTypes.GUID_FIELD_TYPES, "Guid");
            upload_field_set.AddField(DOCUMENT_ID, string.Empty, false, UploadFieldTypes.GUID_FIELD_TYPES, "Guid");
            upload_field_set.AddField(SUBJECT, string.Empty, true, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.Required);
            upload_field_set.AddField(STATUS, string.Empty, false, UploadFieldTypes.STRING_FIELD_TYPES, "String");
            upload_field_set.AddField(START_DATE, string.Empty, false, UploadFieldTypes.DATE_FIELD_TYPES, "Date");
            upload_field_set.AddField(DUE_DATE, string.Empty, false, UploadFieldTypes.DATE_FIELD_TYPES, "Date");
            upload_field_set.AddField(COMPLETED_DATE, string.Empty, false, UploadFieldTypes.DATE_FIELD_TYPES, "Date");
            upload_field_set.AddField(ASSIGNEE_EMAIL_ADDRESS, string.Empty, false, UploadFieldTypes.STRING_FIELD_TYPES, "String");
            upload_field_set.AddField(ASSIGNEE_STAFF_ID, string.Empty, false, UploadFieldTypes.GUID_FIELD_TYPES, "Guid");

            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
            // Turning off arbitrary name entry limits the field set to the nine names declared
            // above.
            upload_field_set.AllowArbitraryFieldNameEntry = false;

            return Task.FromResult(new ActionResult(StatusCodes.Success, null));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            // Adds no custom fields, so the field set holds only the built-in ones.
            return Task.FromResult(new ActionResult(StatusCodes.Success, null));
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, Sdk.Core.IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
        {
            // If client creation fails, the method returns before the try block, so the finally
            // clause never disposes a client that was not created.
            var sc = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error_message, 200);
            if (sc != StatusCodes.Success)
            {
                return new ActionResult(sc, error_message);
            }
            try
            {
                // Any exception from reading fields or from the request is caught below and
                // reported as StatusCodes.ConfigurationError with the exception message.
                var options = ReadCreateDiaryTaskOptions(upload_field_set);

                var result = await CreateOutlookTask(client, options).ConfigureAwait(false);

                if (result.Success)
                {
                    return result.ToActionResult();
                }

                // A failed ClientResult is logged as a warning, and ToStatusCode maps it to the
                // status code that is returned.
                context.Logger.LogWarning(result.ErrorMessage);

                return new ActionResult(result.ToStatusCode(), result.ErrorMessage);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());

                return new ActionResult(StatusCodes.ConfigurationError, ex.Message);
            }
            finally
            {
                // Runs on the success, failure and exception paths alike, so the client is
                // released after every attempt that got past client creation.
                client.Dispose();
            }
        }

        private async Task<ClientResult> CreateOutlookTask(LeapClient client, CreateDiaryTaskOptions options)
        {
            // The session lookup must succeed before the post, because its StaffId becomes the
            // task owner. On failure that ClientResult is returned unchanged, and
            // UploadDocumentAsync sees Success as false.
            var sessionInfo = await client.GetSessionInfoAsync().ConfigureAwait(false);

            if (!sessionInfo.Success)
            {
                return sessionInfo;
            }

            var info = sessionInfo.Value;

            // The owner is set to the staff member of the current session, with the Guid converted
            // to its string form.
            var owner = new DiaryEmailAddress { StaffId = info.StaffId.ToString() };

            var request = new DiaryTaskRequest
            {
                Subject = options.Subject,
                Status = options.Status,
                Start = options.Start,
                Due = options.Due,
                Completed = options.Completed,
                MatterId = options.MatterId,
                Assignees = options.GetAssignees().ToList(),
                Owner = owner,
                Document = options.GetDocumentOrNull(),
            };

            // The result of the post is returned as is, so its success or failure reaches
            // UploadDocumentAsync directly.
            return await client.TaskPostAsync(request).ConfigureAwait(false);
        }

        private static CreateDiaryTaskOptions ReadCreateDiaryTaskOptions(IFieldSet upload_field_set)
        {
            // Only BuiltinFields are read, which matches GetCustomUploadFieldsAsync adding no
            // custom fields.
            var fieldReader = new UploadFieldReader(upload_field_set.BuiltinFields);

            var options = new CreateDiaryTaskOptions
            {
                MatterId = fieldReader.GetNullableGuid(MATTER_ID),
                DocumentId = fieldReader.GetNullableGuid(DOCUMENT_ID),
                Subject = fieldReader.GetString(SUBJECT),
                Status = fieldReader.GetString(STATUS),
                Start = fieldReader.GetNullableDateTimeOffset(START_DATE),
                Due = fieldReader.GetNullableDateTimeOffset(DUE_DATE),
                Completed = fieldReader.GetNullableDateTimeOffset(COMPLETED_DATE),
                AssigneeEmailAddress = fieldReader.GetString(ASSIGNEE_EMAIL_ADDRESS),
                AssigneeStaffId = fieldReader.GetString(ASSIGNEE_STAFF_ID)
            };
            return options;
        }
    }
}
