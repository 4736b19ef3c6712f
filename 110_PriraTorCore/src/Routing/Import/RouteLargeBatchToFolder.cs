/*
 * Copies the documents of a large batch and their companion index files into the folder named by
 * the route's large-document setting, after placeholders are replaced. Route turns each input
 * document into a plain copy record, then resolves and checks the target folder. MoveLargeFiles
 * then creates the folder and handles each document in turn. The destination paths for a document
 * and its index files are versioned together. If the document's name had to change, each index
 * file's text is rewritten so it names the new file; otherwise the index files are copied
 * unchanged. A document's index files are written before the document itself, and the sources are
 * copied, not moved.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.IO;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Import;

internal sealed class RouteLargeBatchToFolder
{
    private readonly AppContext _appContext;
    private readonly RouteConfiguration _route;
    private readonly ILogger _logger;

    public RouteLargeBatchToFolder(AppContext app_context, RouteConfiguration route, ILogger logger)
    {
        this._appContext = app_context;
        this._route = route;
        this._logger = logger;
    }

    public void Route(IReadOnlyList<InputDocument> source_documents)
    {
        // ToArray builds every record before the folder is resolved.
        DocumentToMove[] documents_to_move = ConvertToDocumentsToMove(source_documents).ToArray();

        string target_folder = new RoutePlaceholderReplacerFactory(this._appContext, this._logger).Create(this._route).Replace(this._route.LargeDocumentHandling.MoveLargeFilesTo, null);
        // A blank folder throws before any folder is created or file copied.
        if (string.IsNullOrWhiteSpace(target_folder))
        {
            throw new InvalidOperationException("Unable to move large documents as target folder is blank");
        }

        this.MoveLargeFiles(documents_to_move, target_folder);
    }

    private static IEnumerable<DocumentToMove> ConvertToDocumentsToMove(IReadOnlyList<InputDocument> source_documents)
    {
        foreach (InputDocument source_document in source_documents)
        {
            yield return new DocumentToMove()
            {
                SourceLocation = source_document.SourceFile.CurrentLocation ?? string.Empty,
                TargetFileName = source_document.SourceFile.SourceDetails.OriginalFileName,
                IndexFilesToMove = CreateIndexFiles(source_document.CompanionFiles),
            };
        }
    }

    private static IndexFileToMove[] CreateIndexFiles(IList<SourceFile>? companion_files)
    {
        // Null companion files give an empty array, so the loops below need no null check.
        IndexFileToMove[]? index_files = companion_files?.Select(static f => new IndexFileToMove()
        {
            SourceLocation = f.CurrentLocation ?? string.Empty,
            TargetFileName = f.SourceDetails.OriginalFileName
        }).ToArray();

        if (index_files == null)
        {
            index_files = Array.Empty<IndexFileToMove>();
        }

        return index_files;
    }

    private void MoveLargeFiles(IList<DocumentToMove> documents_to_move, string target_folder)
    {
        // The folder is created once, before any copy.
        DirectoryUtil.Create(target_folder, this._logger);

        foreach (DocumentToMove document in documents_to_move)
        {
            string document_destination_path = this.OutputRelatedIndexFiles(document, target_folder);
            this._logger.LogInformation($"Moving large batch document to '{document_destination_path}'");
            // File.Copy without overwrite throws if the destination exists, which stops the loop
            // and leaves the documents already copied in place.
            File.Copy(document.SourceLocation, document_destination_path);
        }
    }

    private string OutputRelatedIndexFiles(DocumentToMove document, string target_folder)
    {
        string target_document_path = PathUtil.Combine(target_folder, document.TargetFileName);
        // The document path goes first, then one path per index file in order; the results are
        // read back by position, the first as the document and the rest matched to
        // IndexFilesToMove by index.
        var all_file_destinations = new[] { target_document_path }.Concat(document.IndexFilesToMove.Select(i => PathUtil.Combine(target_folder, i.TargetFileName))).ToArray();
        var destinations = new UniqueFilePathGenerator(this._logger).GenerateVersionedFilePaths(all_file_destinations).ToArray();

        string document_destination_path = destinations.First();
        string[] index_file_destinations = destinations.Skip(1).ToArray();

        // A changed document path means the index files must be rewritten to name the new file.
        if (document_destination_path != target_document_path)
        {
            // We had to update the document path before copying the index file.
            for (int i = 0; i < index_file_destinations.Length; i++)
            {
                this.UpdateDocumentPathWhileOutputtingIndexFile(document, document_destination_path, document.IndexFilesToMove[i], index_file_destinations[i]);
            }
        }
        else
        {
            // No need to update document links while copying the index file
            for (int i = 0; i < index_file_destinations.Length; i++)
            {
                IndexFileToMove index_file = document.IndexFilesToMove[i];
                this._logger.LogInformation($"Moving index file to '{index_file_destinations[i]}'");
                File.Copy(index_file.SourceLocation, index_file_destinations[i]);
            }
        }

        return document_destination_path;
    }

    private void UpdateDocumentPathWhileOutputtingIndexFile(DocumentToMove document, string versioned_document_path, IndexFileToMove index_file, string versioned_index_file_path)
    {
        this._logger.LogInformation($"Updating contents of index file '{index_file.TargetFileName}' and saving to '{versioned_index_file_path}'");
        // Read and written with the detected encoding, so the content keeps the source file's
        // encoding.
        System.Text.Encoding encoding = FileUtil.DetectEncoding(index_file.SourceLocation);
        string file_contents = File.ReadAllText(index_file.SourceLocation, encoding);
        // Each occurrence of the original name, matched ignoring case under the current culture,
        // becomes the versioned file name without its folder, e.g. 'REPORT.PDF' becomes
        // 'report2.pdf' if versioning gave report2.pdf.
        file_contents = file_contents.Replace(document.TargetFileName, Path.GetFileName(versioned_document_path), StringComparison.CurrentCultureIgnoreCase);

        // WriteAllText creates or overwrites the destination, unlike File.Copy in the other
        // branch.
        File.WriteAllText(versioned_index_file_path, file_contents, encoding);
    }

    /// <summary>
    /// Holds paths taken from the input documents before any copy starts.
    /// </summary>
    private sealed class DocumentToMove
    {
        public required string SourceLocation { get; init; }
        public required string TargetFileName { get; init; }
        public required IndexFileToMove[] IndexFilesToMove { get; init; }
    }

    private sealed class IndexFileToMove
    {
        public required string SourceLocation { get; init; }
        public required string TargetFileName { get; init; }
    }
}
