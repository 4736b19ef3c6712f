/*
 * Provides the shared attachment handling for purchase invoice uploads to the accounts payable
 * API. It declares the four built-in attachment fields and lets the user fill Type and Media Type
 * from choose-from-list forms. PostAttachmentAsync then builds and posts one attachment per field
 * set to an invoice record. The Media Type choices are read from the client session cache under
 * "MediaTypes" when that key is present; otherwise they are fetched from the server and stored
 * there. Physical attachments stream the document file; link attachments send only the URL.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Shared.Actions;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Cache;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    internal abstract class PurchaseInvoiceUploadBase : PurchaseInvoiceUploadSharedBase
    {
        protected readonly Connector _connector;

        public PurchaseInvoiceUploadBase(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Returns true without adding any upload settings; derived classes can override it to
        /// declare their own.
        /// </summary>
        public virtual bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            return true;
        }

        /// <summary>
        /// Only "Type" and "Media Type" are handled. On Success the chosen value is written back
        /// through the ref parameter. Any other field name, or a dismissed form, falls through to
        /// Cancel and leaves field_value unchanged.
        /// </summary>
        public ActionResult BrowseAttachmentStaticFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            switch (field_name)
            {
                case "Type":
                {
                    // These two names are what AttachmentTypeFromName later maps back to an
                    // AttachmentType in PostAttachmentAsync.
                    var choices = new[] { LINK_ATTACHMENT_TYPE, PHYSICAL_ATTACHMENT_TYPE };
                    if (context.GetService<IFormTools>().ShowChooseFromListForm("Attachment Types", "", choices, field_value, out var chosen_value, null, context.OwnerWindowHandle) == ActionResult.Success)
                    {
                        field_value = chosen_value;
                        return ActionResult.Success;
                    }

                    break;
                }
                case "Media Type":
                    {
                        // Blocks on the async lookup, sorts the media types by Value, and offers
                        // only their Value strings. The chosen string is later copied straight
                        // into Attachment.MediaType.
                        var media_types = GetAttachmentMediaTypesCachedAsync(context, connection_settings).GetAwaiter().GetResult().OrderBy(i => i.Value).ToList().Select(i => i.Value).ToList();
                        if (context.GetService<IFormTools>().ShowChooseFromListForm("Media Types", "", media_types, field_value, out var chosen_value, null, context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            field_value = chosen_value;
                            return ActionResult.Success;
                        }

                        break;
                    }
            }

            return ActionResult.Cancel;
        }

        public void GetAttachmentBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField("Name", "", false, STRING_FIELD_TYPES, STRING);
            // Type and Media Type are the two fields that BrowseAttachmentStaticFields answers
            // for; Name and Link URL are plain text.
            upload_field_set.AddField("Type", "", false, STRING_FIELD_TYPES, STRING, 0, 0, default(ValueRequiredTypes), true);
            upload_field_set.AddField("Link URL", "", false, STRING_FIELD_TYPES, STRING);
            upload_field_set.AddField("Media Type", "", false, STRING_FIELD_TYPES, STRING, 0, 0, default(ValueRequiredTypes), true);
        }

        /// <summary>
        /// On a cache hit the stored items are returned without a request. On a miss the server
        /// results are added under the same key, so a later call that finds the key reads them from
        /// the cache instead.
        /// </summary>
        private async Task<IEnumerable<MediaType>> GetAttachmentMediaTypesCachedAsync(IContext context, ISettings connection_settings)
        {
            context.Logger.LogInformation("Getting attachment media types");

            // The client is disposed when the method returns, on both the cache and server paths.
            using var client = _connector.CreateAccountsPayableClient(context, connection_settings);

            if (client.Session.Cache.Contains("MediaTypes"))
            {
                context.Logger.LogDebug("Fetching from cache");

                return client.Session.Cache.GetItems<MediaType>("MediaTypes");
            }

            context.Logger.LogDebug("Fetching results from server");

            var results = (await client.ListAccountsPayableMediaTypesAsync().ConfigureAwait(false)).Results;

            client.Session.Cache.Add("MediaTypes", new MemoryCache<MediaType>
            {
                CacheLifetime = TimeSpan.Zero,
                Items = results
            });

            return results;
        }

        /// <summary>
        /// The field set must contain a "Type" field, because it is indexed directly before the
        /// loop. Link URL is copied only for Link attachments, and file details and a stream are
        /// set only for Physical ones. For any other type the stream stays null and is passed as
        /// null to the create call.
        /// </summary>
        protected async Task PostAttachmentAsync(ILogger logger, AccountsPayableClient client, IFieldSet attachment_fields, FileInfo document, string mime_type, int record_id)
        {
            logger.LogInformation($"Processing '{attachment_fields.Name}'");

            var attachment = new Attachment();

            attachment.ParentId = record_id;
            // The type is set before the loop so that the "Link URL" case can test it, whatever
            // order the fields come in.
            attachment.Type = AttachmentTypeFromName(attachment_fields.Fields["Type"].Value);

            logger.LogInformation($"Attachment Type = {attachment.Type}");

            foreach (var field in attachment_fields.Fields)
            {
                logger.LogInformation($"{field.Name} = '{field.Value}'");

                switch (field.Name)
                {
                    case "Name":
                        attachment.Name = field.Value;
                        break;

                    case "Media Type":
                        attachment.MediaType = field.Value;
                        break;

                    case "Link URL":
                        if (attachment.Type == AttachmentType.Link)
                        {
                            attachment.Url = field.Value;
                        }

                        break;
                }
            }

            // The stream stays null for non-physical attachments; a using block on a null
            // reference simply disposes nothing.
            Stream? stream = null;

            if (attachment.Type == AttachmentType.Physical)
            {
                attachment.File = new AttachmentFileInfo();
                attachment.File.FileName = document.Name;
                attachment.File.ContentType = mime_type;
                // A file longer than int.MaxValue bytes makes Convert.ToInt32 throw
                // OverflowException before the file is opened or anything is uploaded.
                attachment.File.ContentLength = Convert.ToInt32(document.Length);

                stream = document.OpenRead();
            }

            // The file stream is disposed after the upload call completes or throws.
            using (stream)
            {
                logger.LogInformation($"Uploading attachment to invoice record number {record_id}");

                var result = await client.CreateInvoiceAttachmentAsync(attachment, stream).ConfigureAwait(false);

                logger.LogInformation($"Attachment upload successful: Id={result.RecordId}");
            }
        }
    }
}
