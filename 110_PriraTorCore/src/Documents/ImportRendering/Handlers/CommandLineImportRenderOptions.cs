/*
 * Command template and output path template for the command-line render handler.
 */
namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class CommandLineImportRenderOptions
{
    public required string RunCommand { get; init; }
    public required string OutputFilePath { get; init; }
}
