/*
 * Holds input paths, one output file path and a deletion flag that is off by default.
 */
namespace PriraTor.Core.Tools;

public class MergeTiffsArguments
{
    public List<string> FilePaths { get; set; } = new();

    public string OutputFilePath { get; set; } = string.Empty;

    public bool DeleteSourceTiffs { get; set; }
}
