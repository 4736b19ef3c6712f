/*
 * Holds a list of input file paths and one output folder path.
 */
namespace PriraTor.Core.Tools;

public class MergeOxisArguments
{
    public List<string> FilePaths { get; set; } = new();

    public string OutputFolderPath { get; set; } = string.Empty;
}
