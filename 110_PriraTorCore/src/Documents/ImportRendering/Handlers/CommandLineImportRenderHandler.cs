/*
 * Renders a document by running an external command that should produce an output file, then
 * passes that file to the next render handler in the chain. The command and the output path both
 * come from the options, with the RenderInputFile placeholder filled with the source path. Before
 * handing it on, the output is moved into the target folder under a generated temporary name. Each
 * page the next handler returns gets the original source appended to its source chain.
 */
using PriraTor.Documents.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.IO;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class CommandLineImportRenderHandler : IImportRenderHandler
{
    private readonly CommandLineImportRenderOptions _options;
    private readonly ILogger _logger;

    /// <summary>
    /// Empty, so this handler declares no file types or MIME types of its own.
    /// </summary>
    public string[] SupportedFileTypes { get; } = [];

    public string[] SupportedMimeTypes { get; } = [];

    public CommandLineImportRenderHandler(CommandLineImportRenderOptions options, ILogger logger)
    {
        _options = options;
        _logger = logger;
    }
    
    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token)
    {
        try
        {
            // Prepare the command line
            var run_command = FilePlaceholderFormatter.FormatWithAngleBrackets(_options.RunCommand!, "RenderInputFile", source_path);
            _logger.LogInformation("Run Command = " + run_command);

            // The check runs on the formatted value, and the plain Exception it throws is wrapped
            // by the outer catch into an ImportRenderException.
            if (string.IsNullOrWhiteSpace(run_command))
            {
                throw new Exception($"Run Command is required");
            }
            
            // Prepare the output file path
            var output_file_path = FilePlaceholderFormatter.FormatWithAngleBrackets(_options.OutputFilePath!, "RenderInputFile", source_path);
            _logger.LogInformation("Output Filepath = " + output_file_path);

            if (string.IsNullOrWhiteSpace(output_file_path))
            {
                throw new Exception($"Output Filepath is required");
            }

            // The output path must be absolute because it is deleted before the run, moved
            // afterwards and deleted again in the finally block.
            if (!PathUtil.IsValidAbsoluteFilePath(output_file_path))
            {
                throw new Exception("Output Filepath is not a valid file path");
            }
            
            try
            {
                // Remove any old or abandoned file
                FileDeleter.Instance.Delete(output_file_path);

                _logger.LogInformation("Run command - " + run_command);

                var process_result = WindowsProcessUtil.ExecuteCommandAndWait(run_command, WindowStates.SW_SHOWNORMAL, _logger);

                if (process_result.IsFailed)
                {
                    throw new Exception($"Run command failed, exit code = {process_result.ValueOrDefault}");
                }

                // Move the file to a temp location (so that next render handler deletes it)
                var render_dest_file_path = PathUtil.GenerateTempFilePath(
                    directory: render_options.TargetFolderPath,
                    extension: Path.GetExtension(output_file_path));

                // A successful exit is not enough: the command must also have created the file at
                // the formatted output path.
                if (!File.Exists(output_file_path))
                {
                    throw new FileNotFoundException("Output file '" + output_file_path + "' does not exist");
                }

                var move_result = new PriraTor.IO.Windows.MoveWithLocking(_logger).MoveFileUsingLocking(output_file_path, render_dest_file_path);

                if (move_result != FileSystemResult.Success)
                {
                    throw new Exception($"Move file '{output_file_path}' to '{render_dest_file_path}'");
                }

                // Select is lazy, so the source entry is added as the caller enumerates the pages,
                // after whatever entries the next handler put in the chain. The finally block
                // below has already run by the time this happens.
                return render_options.NextRenderHandler(render_dest_file_path).Render(render_dest_file_path, render_options, item_progress_factory, cancellation_token).Select(r =>
                {
                    r.SourceDocumentChain.Add(new ImportRenderSource
                    {
                        SourceDocument = new FilePageReference(0, source_path)
                    });
                    return r;
                });
            }
            finally
            {
                // Removes anything still at the original output path, which covers runs that fail
                // after the command wrote its file but before the move succeeded.
                FileDeleter.Instance.Delete(output_file_path);
            }            
        }
        catch (Exception ex) when (ex is ImportRenderException or OperationCanceledException or PageRenderOverLimitException)
        {
            // Import, cancellation and page-limit exceptions pass through unchanged, so they are
            // not wrapped a second time.
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw new ImportRenderException(source_path, $"Failed to render '{source_path}'", ex);
        }
    }
}
