/*
 * Saves the files of one FentaZo form response into the configured output folder. The public entry
 * point picks the file source: either every paged response file, or only the files not already
 * attached to the EML. It can also add signature files. Each sequence goes to a loop that writes
 * one file at a time and may copy the imported index file beside it. Every client call blocks
 * synchronously. The sequences are lazy, so a page is fetched only when its files are about to be
 * written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Core.IO;
using Microsoft.Extensions.Logging;
using FentaZo.Clients;
using FentaZo.Models;

namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions
{
    internal class FentaZoFilesHandler
    {
        public void DownloadFormFiles(
            IContext context,
            IDocumentInfo document_info,
            FentaZoClient client,
            DownloadFentaZoOutputSettings settings,
            long response_id,
            EmailExtractorAttachmentData[] attachments)
        {
            // The filtered path runs only when the setting is on and attachments is non-null and
            // non-empty; a null array fails the ?.Any() == true test, so the local filter never
            // reads a null array.
            if (settings.SkipDownloadingExistingAttachments &&
                attachments?.Any() == true)
            {
                DownloadFormFiles(
                    context,
                    document_info,
                    client,
                    settings,
                    files: GetResponseFilesNotAttachedToEml());
            }
            else
            {
                DownloadFormFiles(
                    context,
                    document_info,
                    client,
                    settings,
                    files: GetFiles(context, client, response_id));
            }

            // Signatures come from a separate response call rather than the paged files API: every
            // answer of field type Signature adds all its files, which are not filtered against
            // EML attachments.
            if (settings.DownloadSignatures)
            {
                DownloadFormFiles(
                    context,
                    document_info,
                    client,
                    settings,
                    files: client
                        .ResponsesGET2Async(response_id)
                        .GetAwaiter()
                        .GetResult()
                        .Answers
                        .Where(x => x.FieldType == EInputType.Signature)
                        .SelectMany(x => x.Files));
            }

            // Lazy filter: a file is dropped only when some attachment has both the same Size and
            // exactly the same Name, e.g. 'a.pdf' of 100 bytes is skipped but 'a.pdf' of 101 bytes
            // is still downloaded.
            IEnumerable<FileModel> GetResponseFilesNotAttachedToEml()
            {
                foreach (var file in GetFiles(context, client, response_id))
                {
                    if (attachments.Any(x => x.Size == file.Size &&
                                             x.Name == file.FileName))
                    {
                        context.Logger.LogInformation(
                            $"Skipping file '{file.FileName}' as it matches an attachment on the EML file");
                        continue;
                    }

                    yield return file;
                }
            }
        }

        private void DownloadFormFiles(
            IContext context,
            IDocumentInfo document_info,
            FentaZoClient client,
            DownloadFentaZoOutputSettings settings,
            IEnumerable<IFileModel> files)
        {
            // Files are written in sequence order, and an exception from any file ends the loop,
            // leaving later files unwritten.
            foreach (var file in files)
            {
                DownloadFormFile(
                    context,
                    document_info,
                    client,
                    settings,
                    file);
            }
        }

        private void DownloadFormFile(
            IContext context,
            IDocumentInfo document_info,
            FentaZoClient client,
            DownloadFentaZoOutputSettings settings,
            IFileModel response_file)
        {
            // The output name is the response file name with invalid characters removed, joined to
            // OutputFolder and passed through the unique-path generator; CreateNew throws rather
            // than overwrite an existing path.
            var unique = new UniqueFilePathGenerator();
            var cleaner = new InvalidCharacters(context.Logger);

            var file_name = cleaner.RemoveFromFilename(response_file.FileName);
            var output_file =
                unique.GenerateUniqueWildcardFilePath(Path.Combine(settings.OutputFolder, file_name));

            using var file_stream = client
                .GetStreamAsync(response_file.FileLink)
                .GetAwaiter()
                .GetResult();

            using var output = File.Open(output_file,
                FileMode.CreateNew,
                FileAccess.ReadWrite);

            context.Logger.LogInformation("Importing FentaZo file '{FileName}' (Link: '{FileLink}') to '{TargetPath}'",
                response_file.FileName,
                response_file.FileLink,
                output_file);

            file_stream.CopyTo(output);

            if (settings.OutputImportedIndexFile)
            {
                CopyIndex(
                    context,
                    document_info,
                    output_file);
            }
        }

        private IEnumerable<FileModel> GetFiles(
            IContext context,
            FentaZoClient client,
            long response_id)
        {
            // Pages are 0-based and the page count comes from the first response only; the
            // do-while always fetches page 0, so with TotalPages 3 it reads pages 0, 1 and 2 and
            // stops when the counter reaches 3.
            int? total_pages = null;
            var current_page = 0;

            do
            {
                var all_files = client
                    .FilesAsync(response_id,
                        null,
                        current_page)
                    .GetAwaiter()
                    .GetResult();

                // The total file count is logged once, from the first page.
                if (current_page == 0)
                {
                    context.Logger.LogInformation("Response (Id: '{ResponseId}') has {FileCount} associated files",
                        response_id,
                        all_files.TotalItems);
                }

                total_pages ??= all_files.TotalPages;

                foreach (var file in all_files.Items)
                {
                    yield return file;
                }
            } while (++current_page < total_pages); // Files api is base 0 paginated
        }

        private void CopyIndex(
            IContext context,
            IDocumentInfo document_info,
            string output_file)
        {
            // A missing index property only logs a warning and a user error, leaving the file
            // without an index, whereas a recorded path that does not exist throws.
            if (!document_info.DocumentProperties.Contains(OutputDocumentPropertyNames
                .ImportedIndexFileStoredPath))
            {
                context.Logger.LogWarning("Document does not have imported index file to copy");
                context.LogUserErrorMessage("Document does not have imported index file to copy");
                return;
            }

            var source_index_path = document_info
                .DocumentProperties
                .ItemByName(OutputDocumentPropertyNames.ImportedIndexFileStoredPath)
                .Value as string;

            // A non-string property value becomes null and fails this check. The copy takes the
            // output path with the index's extension, so 'form.pdf' with an 'x.xml' index gives
            // 'form.xml'; overwrite is allowed, so outputs sharing a base name keep only the last
            // copy.
            if (File.Exists(source_index_path))
            {
                var extension = Path.GetExtension(source_index_path);
                var output_index_path = Path.ChangeExtension(
                    output_file,
                    extension);

                context.Logger.LogInformation("Copying imported index file '{SourcePath}' to '{TargetPath}'",
                    source_index_path,
                    output_index_path);

                File.Copy(source_index_path, output_index_path, overwrite: true);
            }
            else
            {
                throw new Exception("Imported index file '" + source_index_path + "' does not exist");
            }
        }
    }
}
