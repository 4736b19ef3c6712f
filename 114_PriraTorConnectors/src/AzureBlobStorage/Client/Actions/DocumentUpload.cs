/*
 * Uploads a document, its index file or both to an Azure blob container, depending on the Store
 * list setting. SettingDefinitions registers that setting and GetBuiltinUploadFields declares the
 * Container and Folder fields. UploadDocumentAsync reads all three back by the same keys, builds a
 * container client through the injected factory, and hands each file to a BlobUploader. The URI of
 * each uploaded blob is recorded in the document references, and a progress item counts one step
 * per file. Failures are logged and reported as ActionResult.Error instead of being rethrown.
 */
using PriraTor.Connectors.AzureBlobStorage.Actions;
using PriraTor.Connectors.AzureBlobStorage.Extensions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System;

namespace PriraTor.Connectors.AzureBlobStorage.Client.Actions
{
    internal class DocumentUpload : IAsyncUploadDocument
    {
        /// <summary>
        /// Supplies a container client per upload, built from the connection settings and the
        /// Container field value.
        /// </summary>
        private readonly IBlobContainerClientFactory _containerClientFactory;
        /// <summary>
        /// Keys used both when defining the fields and setting and when reading them in
        /// UploadDocumentAsync, so both sides must keep the same strings.
        /// </summary>
        private const string CONTAINER = "Container";
        private const string FOLDER = "Folder";
        private const string STORE = "Store";

        public DocumentUpload(IBlobContainerClientFactory container_client_factory)
        {
            _containerClientFactory = container_client_factory;
        }

        public bool SettingDefinitions(IContext context, ISettings upload_settings)
        {
            // Offers every StoreOptions value with BOTH preselected. The stored value later goes
            // through LoadStoreOptions, which rejects anything outside these three.
            upload_settings.AddListSetting(STORE, "Upload", "Select which item(s) to upload to the container",
                ConnectorEditModes.All, StoreOptions.BOTH, StoreOptions.ALL);

            return true;
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField(CONTAINER, String.Empty, false, UploadFieldTypes.STRING_TYPES);
            upload_field_set.AddField(FOLDER, String.Empty, false, UploadFieldTypes.STRING_TYPES);

            upload_field_set.AvailableFieldTypes = UploadFieldTypes.STRING_TYPES;
            // Field names other than Container and Folder may be typed in, and only string field
            // types are offered.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            return ActionResult.Success;
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields,
            System.Threading.CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.Success);
        }

        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.Success;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings,
            ISettings upload_settings, IFieldSet upload_field_set,
            string document_path, string index_file_path,  IDocumentReferenceCollection document_references,
            IDocumentInfo document_info, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                var container = upload_field_set.BuiltinFields[CONTAINER].Value;
                var folder = upload_field_set.BuiltinFields[FOLDER].Value;

                var (store_document, store_index_file) = LoadStoreOptions(upload_settings[STORE].Value);
                // An index file is skipped when the document is also stored but no index path was
                // given. BOTH with an empty index_file_path gives (true, true), then (true,
                // false), so only the document is uploaded.
                store_index_file &= !(store_document && string.IsNullOrEmpty(index_file_path));

                var container_client = _containerClientFactory.Create(context.Logger, connection_settings, container);
                var blob_uploader = new BlobUploader(context.Logger, container_client);

                // Two steps only when both files go up, otherwise one, matching the StatusValue
                // increments below.
                var progress_steps = 1;
                if (store_document && store_index_file)
                    progress_steps++;

                using (IProgressItem progress = context.ProgressItems.CreateItem("Uploading to Azure Blob Storage ... Please wait", "", progress_steps))
                {

                    try
                    {
                        if (store_document)
                        {
                            progress.StatusMessage = "Uploading document";

                            var document_file_info = new System.IO.FileInfo(document_path);
                            var upload_uri = await blob_uploader.UploadFileAsync(document_file_info, folder,
                                cancellation_token).ConfigureAwait(false);

                            // The document reference is added before the index upload starts. If
                            // the index upload then fails, the document stays uploaded and
                            // referenced while the method returns Error.
                            document_references.AddDocumentUri(upload_uri);

                            progress.StatusValue++;
                        }

                        if (store_index_file)
                        {
                            progress.StatusMessage = "Uploading index file";

                            var index_file_info = new System.IO.FileInfo(index_file_path);
                            var upload_uri = await blob_uploader.UploadFileAsync(index_file_info, folder,
                                cancellation_token).ConfigureAwait(false);

                            document_references.AddIndexFileUri(upload_uri);

                            progress.StatusValue++;
                        }

                        progress.Complete("Uploading completed");
                        return ActionResult.Success;
                    }
                    catch (Exception exception)
                    {
                        // Errors during the uploads are logged at error level and also close the
                        // progress item with a failure message.
                        context.Logger.LogError(exception, exception.ToString());
                        context.LogUserErrorMessage($"Upload to Azure Blob Storage failed. Error = {exception.Message}");
                        progress.Complete("Upload failed");
                        return ActionResult.Error;
                    }
                }
            }
            catch (Exception exception)
            {
                // Reached for failures before the progress item exists, such as a missing field,
                // an unsupported Store value or a failing factory call. These are logged only as
                // warnings.
                context.Logger.LogWarning(exception, exception.ToString());
                context.LogUserErrorMessage($"UploadDocumentAsync Ex: {exception.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Maps a Store setting value to the pair of upload flags. The string switch compares
        /// exactly and case-sensitively.
        /// </summary>
        private static (bool store_document, bool store_index_file) LoadStoreOptions(string store_option)
        {
            switch (store_option)
            {
                case StoreOptions.BOTH:
                    return (true, true);
                case StoreOptions.DOCUMENT:
                    return (true, false);
                case StoreOptions.INDEX_FILE:
                    return (false, true);
                default:
                    // Any other value, including null or empty, lands in the outer catch of
                    // UploadDocumentAsync and becomes ActionResult.Error.
                    throw new NotSupportedException($"Store option '{store_option}' is not supported");
            }
        }
    }
}
