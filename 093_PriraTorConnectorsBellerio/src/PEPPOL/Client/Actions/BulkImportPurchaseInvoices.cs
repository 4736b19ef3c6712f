/*
 * Lists the purchase invoices not yet fetched and writes two files for each into the target
 * folder: a PDF and an XML serialisation of its mapped details. The PDF is downloaded from the
 * invoice's attachment URL, or copied from a placeholder file when there is no URL. The download
 * limit and the placeholder path are defined as settings in SettingDefinitions and read back by
 * key in ImportDocumentsAsync. A failed API call, download or copy stops the loop and returns an
 * error result, and any thrown exception is turned into an error result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Bellerio.ApiClients;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.PEPPOL.Xml;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Client.Actions
{
  public class BulkImportPurchaseInvoices : IJobImportDocuments, IRoutingImportDocuments
  {
    /// <summary>
    /// These keys link the setting definitions to the lookups in ImportDocumentsAsync, so both
    /// places must use the same value.
    /// </summary>
    private const string DOWNLOAD_LIMIT = "DownloadLimit";
    private const string PLACEHOLDER_DOCUMENT_PATH = "PlaceholderDocumentPath";

    private readonly Connector _connector;

    public BulkImportPurchaseInvoices(
      Connector connector)
    {
      _connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
      setting_definitions.AddTextSetting(
        DOWNLOAD_LIMIT,
        "Download Limit",
        "Specify a maximum number of purchase invoices to be processed in a single pass, or change to 0 to process all available purchase invoices.",
        ConnectorTextBoxValidations.ZeroOrGreater,
        defaultValue: "0");

      setting_definitions.AddBrowseSetting(
        PLACEHOLDER_DOCUMENT_PATH,
        "Placeholder Document",
        "Path of placeholder document to use when no PDF attachment is available",
        ConnectorBrowseButtons.Files,
        ConnectorEditModes.ForceBrowse,
        "");

      return true;
    }

    public async Task<ImportedDocumentsResult> ImportDocumentsAsync(
      IContext context,
      ISettings connection_settings,
      ISettings import_documents_settings,
      IEnumerable<string> files_to_import,
      IEnumerable<string> files_to_delete,
      string target_folder,
      CancellationToken cancellation_token = default(CancellationToken))
    {
      try
      {
        // Logon failure returns Unauthorised before any settings are read or any invoices are
        // listed.
        if (!_connector.CreateClient(context, connection_settings, out var api_client))
          return ImportedDocumentsResult.Unauthorised("Logon error");

        var placeholder_document_path = context.ReplacePlaceholders(import_documents_settings[PLACEHOLDER_DOCUMENT_PATH].Value);

        // The placeholder is required up front, even if every invoice turns out to have a PDF URL.
        if (string.IsNullOrEmpty(placeholder_document_path))
        {
          context.Logger.LogWarning("Placeholder document path is required");

          return ImportedDocumentsResult.Error("Placeholder document path is required");
        }

        // A missing value falls back to 0, and 0 means no limit.
        var download_limit = import_documents_settings[DOWNLOAD_LIMIT]
          .ValueAs<int>(0);

        var apply_limit = download_limit != 0;

        var list_result = await api_client.ReceivePurchaseInvoices
          .ListUnfetchedAsync(cancellation_token)
          .ConfigureAwait(false);

        if (list_result.IsFailed)
          return ProcessError(context, list_result);

        context.Logger.LogInformation($"Found {list_result.Value?.Count ?? 0} purchase invoices");

        if (!list_result.Value?.Any() ?? true)
          return ImportedDocumentsResult.Accept();

        var copied_files = new List<string>();

        // With 12 invoices, a limit of 5 processes the first 5 and a limit of 0 processes all 12.
        var limit = apply_limit ? download_limit : list_result?.Value?.Count ?? 0;

        context.Logger.LogInformation($"Processing {limit} purchase invoices");

        foreach (var purchase_invoice in list_result?.Value?.Take(limit) ?? Array.Empty<PurchaseInvoice>())
        {
          // A failure for one invoice returns at once, and files already written for earlier
          // invoices stay in the target folder.
          var details_result = await api_client.ReceivePurchaseInvoices[purchase_invoice.Id]
            .GetAsync(cancellation_token)
            .ConfigureAwait(false);

          if (details_result.IsFailed)
            return ProcessError(context, details_result);

          var purchase_invoice_details = details_result.Value;

          // InvoiceId gives the PDF and XML the same stem; for example, INV-7 produces INV-7.pdf
          // and INV-7.xml.
          var pdf_file_name = $"{purchase_invoice_details.InvoiceId}.pdf";
          var pdf_file_path = CombineInTargetFolder(target_folder, pdf_file_name);

          if (!string.IsNullOrEmpty(purchase_invoice_details.PdfAttachmentUrl))
          {
            var download_result = await new FileDownloadClient(context.Logger)
              .DownloadFileAsync(purchase_invoice_details.PdfAttachmentUrl, pdf_file_path, cancellation_token)
              .ConfigureAwait(false);

            if (download_result.IsFailed)
              return ProcessError(context, download_result);
          }
          else
          {
            try
            {
              context.Logger.LogInformation("No PDF data available, copying placeholder document instead");

              context.Logger.LogInformation("Copying file '{SourceFile}' to '{TargetFile}'", placeholder_document_path, pdf_file_path);

              // File.Copy without overwrite throws if the target already exists, and the catch
              // below turns that into an error result.
              File.Copy(placeholder_document_path, pdf_file_path);
            }
            catch (Exception ex)
            {
              context.Logger.LogError(ex, ex.ToString());
              context.LogUserErrorMessage("Copy placeholder document failed. Error = {Error}", ex.Message);

              return ImportedDocumentsResult.Error(ex.Message);
            }
          }

          copied_files.Add(pdf_file_path);

          var xml_file_name = $"{purchase_invoice_details.InvoiceId}.xml";
          var xml_file_path = CombineInTargetFolder(target_folder, xml_file_name);

          var serialised_data = XmlSerialiser.SerialiseObject<Xml.Models.PurchaseInvoice>(ModelConverter.Map(purchase_invoice_details));

          // CreateNew throws if the XML file already exists. Because of `using var`, the writer
          // and stream are disposed at the end of each iteration, which flushes the XML to disk.
          using var file_stream = new FileStream(xml_file_path, FileMode.CreateNew);

          using var writer = new StreamWriter(file_stream);

          writer.Write(serialised_data);

          copied_files.Add(xml_file_path);
        }

        files_to_import = copied_files;

        return ImportedDocumentsResult.Accept();
      }
      catch (Exception ex)
      {
        // This also catches the InvalidDataException from CombineInTargetFolder and file-creation
        // errors, and reports them as an error result.
        context.Logger.LogWarning(ex, ex.ToString());

        context.LogUserErrorMessage($"ImportDocumentsAsync Ex: {ex.Message}");

        return ImportedDocumentsResult.Error(ex.Message);
      }
    }

    /// <summary>
    /// Resolves the folder and the combined path to full paths, then checks the relative path
    /// between them. A name of "../x.pdf" gives ".." plus a separator, so it throws. An empty name
    /// gives ".", which also throws. An empty target folder is checked against the current
    /// directory.
    /// </summary>
    private static string CombineInTargetFolder(string target_folder, string file_name)
    {
      var base_path = Path.GetFullPath(string.IsNullOrEmpty(target_folder) ? "." : target_folder);
      var full_path = Path.GetFullPath(Path.Combine(base_path, file_name));
      var relative_path = Path.GetRelativePath(base_path, full_path);

      if (Path.IsPathRooted(relative_path)
          || relative_path == "."
          || relative_path == ".."
          || relative_path.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal))
        throw new InvalidDataException($"File name '{file_name}' resolves outside the target folder");

      // Returns the combination without resolving it, so the caller gets a path in the same form
      // as target_folder.
      return Path.Combine(target_folder, file_name);
    }

    /// <summary>
    /// This is shared by every failed list, details or download result. It shows the message to the
    /// user and returns an error result that carries the same text.
    /// </summary>
    public static ImportedDocumentsResult ProcessError(
      IContext context,
      IClientResult result)
    {
      context.LogUserErrorMessage($"ImportDocumentsAsync Error: {result.ErrorMessage}");

      return ImportedDocumentsResult.Error(result.ErrorMessage);
    }
  }
}
