/*
 * Fetches unfetched purchase credit notes through an API client and writes a PDF and an XML file
 * for each into a target folder. SettingDefinitions declares the two settings that
 * ImportDocumentsAsync later reads by the same keys. ImportDocumentsAsync logs on, lists the
 * notes, then for each note up to the limit fetches its details, downloads the PDF attachment or
 * copies a placeholder file when there is no URL, and serialises a mapped model to XML.
 * CombineInTargetFolder keeps each generated path inside the target folder, and ProcessError turns
 * a failed client result into an error result. The first failure ends the run, and files already
 * written stay where they are.
 */
using PriraTor.Connectors.Bellerio.ApiClients;
using PriraTor.Connectors.Bellerio.PEPPOL.Xml;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Client.Actions
{
    public class BulkImportPurchaseCreditNotes : IJobImportDocuments, IActionProvider, IRoutingImportDocuments
	{
        /// <summary>
        /// Keys shared by the setting definitions and the lookups in ImportDocumentsAsync, so both
        /// must use the same strings.
        /// </summary>
        private const string DOWNLOAD_LIMIT = "DownloadLimit";
        private const string PLACEHOLDER_DOCUMENT_PATH = "PlaceholderDocumentPath";

        private readonly Connector _connector;

		public BulkImportPurchaseCreditNotes(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Stored as numeric text with a default of "0", which means no limit.
            setting_definitions.AddTextSetting(
                DOWNLOAD_LIMIT,
                "Download Limit",
                "Specify a maximum number of purchase credit notes to be processed in a single pass, or change to 0 to process all available purchase credit notes.",
                ConnectorTextBoxValidations.Number, "0");

            // Defaults to empty, and the import refuses to run while the value is still empty.
            setting_definitions.AddBrowseSetting(
                PLACEHOLDER_DOCUMENT_PATH,
                "Placeholder Document",
                "Path of placeholder document to use when no PDF attachment is available",
                ConnectorBrowseButtons.File,
                defaultValue: "");

            return true;
        }

        public async Task<ImportedDocumentsResult> ImportDocumentsAsync(IContext context, ISettings connection_settings, ISettings import_documents_settings, IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, CancellationToken cancellation_token = default(CancellationToken))
        {
            try
            {
                // A logon failure returns before any setting is read or any file is touched.
                if (!_connector.CreateClient(context, connection_settings, out IApiClient client))
                    return ImportedDocumentsResult.Unauthorised("Logon error");

                // The empty check runs on the value after ReplacePlaceholders, not on the raw
                // setting.
                string placeholder_path = context.ReplacePlaceholders(import_documents_settings[PLACEHOLDER_DOCUMENT_PATH].Value);
                if (string.IsNullOrEmpty(placeholder_path))
                {
                    context.Logger.LogWarning("Placeholder document path is required");
                    return ImportedDocumentsResult.Error("Placeholder document path is required");
                }

                int download_limit = import_documents_settings[DOWNLOAD_LIMIT].ValueAs(0);
                // Any nonzero value caps the batch. For example, a limit of 5 with 12 notes
                // processes the first 5, and 0 processes all 12. A negative limit makes Take yield
                // nothing.
                var use_download_limit = download_limit != 0;

                ClientResult<List<ApiClients.Models.PurchaseCreditNote>> list_result = await client.ReceiveCreditNotes.ListUnfetchedAsync(cancellation_token).ConfigureAwait(false);
                if (list_result.IsFailed)
                    return ProcessError(context, list_result);

                context.Logger.LogInformation($"Found {list_result.Value?.Count ?? 0} purchase credit notes");
                // A null or empty list skips the loop and still returns Accept.
                if (list_result.Value?.Any() == true)
                {
                    var files = new List<string>();
                    var num = use_download_limit ? download_limit : list_result.Value?.Count ?? 0;
                    context.Logger.LogInformation($"Processing {num} purchase credit notes");
                    foreach (var pcn in list_result.Value?.Take(num) ?? [])
                    {
                        // Details are fetched one note at a time. A failure here returns at once,
                        // and earlier notes' files stay on disk.
                        ClientResult<ApiClients.Models.PurchaseCreditNoteDetails> get_result = await client.ReceiveCreditNotes[pcn.Id].GetAsync(cancellation_token).ConfigureAwait(false);
                        if (get_result.IsFailed)
                            return ProcessError(context, get_result);

                        var pcn_details = get_result.Value;
                        // The PDF and XML files share the InvoiceId as their base name, so
                        // InvoiceId "A1" gives A1.pdf and A1.xml. A name that escapes the folder
                        // throws, and the outer catch turns that into an error result.
                        var pdf_file_name = pcn_details.InvoiceId + ".pdf";
                        var pdf_file_path = CombineInTargetFolder(target_folder, pdf_file_name);
                        if (string.IsNullOrEmpty(pcn_details.PdfAttachmentUrl))
                        {
                            try
                            {
                                context.Logger.LogInformation("No PDF data available, copying placeholder document instead");
                                context.Logger.LogInformation("Copying file '{SourceFile}' to '{TargetFile}'", placeholder_path, pdf_file_path);

                                // With overwrite set to false, an existing PDF of the same name
                                // throws and ends the import with an error.
                                File.Copy(placeholder_path, pdf_file_path, false);
                            }
                            catch (Exception ex)
                            {
                                context.Logger.LogError(ex, ex.ToString());
                                context.LogUserErrorMessage("Copy placeholder document failed. Error = {Error}", ex.Message);
                                return ImportedDocumentsResult.Error(ex.Message);
                            }
                        }
                        else
                        {
                            // A new download client is created for each note, and it writes
                            // straight to the target path.
                            ClientResult fd_result = await new FileDownloadClient(context.Logger).DownloadFileAsync(pcn_details.PdfAttachmentUrl, pdf_file_path, cancellation_token).ConfigureAwait(false);
                            if (fd_result.IsFailed)
                                return ProcessError(context, fd_result);
                        }
                        files.Add(pdf_file_path);

                        var xml_file_name = pcn_details.InvoiceId + ".xml";
                        var xml_file_path = CombineInTargetFolder(target_folder, xml_file_name);

                        // The API details are mapped to the XML model first, because only that
                        // model is serialised.
                        var pcn_xml = ModelConverter.Map(pcn_details);
                        string xml_content = XmlSerialiser.SerialiseObject(pcn_xml);

                        using (FileStream fx = new FileStream(xml_file_path, FileMode.CreateNew)) // throws exception if exists
                        using (StreamWriter writer = new StreamWriter(fx))
                        {
                            writer.Write(xml_content);
                        }
                        files.Add(xml_file_path);
                    }

                    files_to_import = files;
                }

                // Accept is returned whether zero or many notes were processed.
                return ImportedDocumentsResult.Accept();
            }
            catch (Exception ex)
            {
                // Catches exceptions the inner steps don't handle, such as the path check, XML
                // serialisation or the XML file already existing.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ImportDocumentsAsync Ex: " + ex.Message);
                return ImportedDocumentsResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// Resolves the target folder, or the current directory when it is empty, to a full path
        /// ending in a separator. It then requires the resolved combined path to start with it,
        /// compared ordinally. The trailing separator stops a folder such as "out2" passing as
        /// "out". "../x.pdf" under "out" resolves outside and throws. The unresolved combined path
        /// is returned.
        /// </summary>
        private static string CombineInTargetFolder(string target_folder, string file_name)
        {
            var base_path = Path.GetFullPath(string.IsNullOrEmpty(target_folder) ? "." : target_folder);
            if (!Path.EndsInDirectorySeparator(base_path))
                base_path += Path.DirectorySeparatorChar;

            var file_path = Path.Combine(target_folder ?? string.Empty, file_name);
            var full_path = Path.GetFullPath(file_path);
            if (!full_path.StartsWith(base_path, StringComparison.Ordinal))
                throw new InvalidOperationException($"File name '{file_name}' does not resolve to a location inside the target folder");

            return file_path;
        }

        /// <summary>
        /// The result's error message is used both for the user log and for the returned error.
        /// </summary>
        public static ImportedDocumentsResult ProcessError(IContext context, IClientResult result)
        {
            context.LogUserErrorMessage($"ImportDocumentsAsync Error: {result.ErrorMessage}");
            return ImportedDocumentsResult.Error(result.ErrorMessage);
        }
    }
}
