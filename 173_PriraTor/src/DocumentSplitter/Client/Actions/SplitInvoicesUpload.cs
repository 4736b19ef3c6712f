/*
 * Defines the "Split Invoices" upload action, which splits a PDF into separate invoice files using
 * an XML index. SettingDefinitions declares two settings, an output folder and a copy-index-file
 * flag, and UploadDocument reads them back by the same keys. UploadDocument accepts only a .pdf
 * document with a .xml index and passes both paths to PdfInvoiceSplitter. It deletes the index
 * file only after the split returns. Any exception is logged and turned into PriraTorError rather
 * than propagated.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;
using System;

namespace DocumentSplitter.Client.Actions
{
    /// <summary>
    /// Batch provider used to generate upload documents (used during ProcessDocument)
    /// </summary>
    class SplitInvoicesUpload : IUploadDocument
    {
        /// <summary>
        /// These keys link the settings declared in SettingDefinitions to the lookups in
        /// UploadDocument, so renaming one side alone breaks the lookup.
        /// </summary>
        private const string OUTPUT_FOLDER = "OutputFolder";
        private const string COPY_INDEX_FILE = "CopyIndexFile";

        /// <summary>
        /// No upload fields are defined, so this method and the two field methods below return
        /// Success without touching their arguments.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.Success;
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            return ActionResult.Success;
        }

        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            return ActionResult.Success;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Editing is disabled, so the folder can only be set through the folder browse button.
            setting_definitions.AddBrowseSetting(OUTPUT_FOLDER, "Output Folder", "Destination for split invoices", 
                ConnectorBrowseButtons.Folder,  ConnectorEditModes.DisableEdit);
            
            setting_definitions.AddCheckBoxSetting(COPY_INDEX_FILE, "Copy Index File",
                "Also output a copy of the original index file for each invoice split. It is expected that the original index file exists in the directory above the PDF and has the same base name", "true", "false", false);
            return true;
        }

        /// <summary>
        /// Upload a document provided the document path and index file path
        /// </summary>
        public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                string output_folder = upload_settings[OUTPUT_FOLDER].Value;
                bool copy_index_file = upload_settings[COPY_INDEX_FILE].Checked;


                // An empty setting means the split files land beside the source PDF, for example
                // C:\in\batch.pdf gives C:\in.
                if (string.IsNullOrEmpty(output_folder))
                {
                    output_folder = System.IO.Path.GetDirectoryName(document_path);
                }

                // The extension is compared case-insensitively without its dot, so ".Pdf" passes;
                // a path with no extension yields an empty string and is rejected.
                string document_extension = System.IO.Path.GetExtension(document_path)
                    .TrimStart('.');
                if (!string.Equals(document_extension, "PDF", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new NotSupportedException("Document type " + document_extension.ToUpper() + " is not supported");
                }

                string index_extension = System.IO.Path.GetExtension(index_file_path)
                    .TrimStart('.');
                if (!string.Equals(index_extension, "XML", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new NotSupportedException("Index type " + index_extension.ToUpper() + " is not supported");
                }

                PdfInvoiceSplitter splitter = new PdfInvoiceSplitter(context.Logger);
                // The split runs before the deletion below, so if it throws, the index file is
                // left in place.
                splitter.SplitInvoices(document_path, index_file_path, output_folder, copy_index_file);

                LoggedSafeFileDeleter file_deleter = new LoggedSafeFileDeleter(context.Logger);
                // Only the index file is deleted here; the source PDF is not touched by this
                // method.
                file_deleter.Delete(index_file_path);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Full details go to the log; the user sees only a short message and the host gets
                // PriraTorError.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Split invoices failed");
                return ActionResult.PriraTorError;
            }
        }
    }
}
