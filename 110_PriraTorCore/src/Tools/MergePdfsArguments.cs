/*
 * Holds input paths, one output file path and two flags that are off by default.
 */
namespace PriraTor.Core.Tools;

public class MergePdfsArguments
{
    public List<string> FilePaths { get; set; } = new();

    public string OutputFilePath { get; set; } = string.Empty;
    
    public bool DeleteSourcePdfs { get; set; }

    public bool InsertSeparators { get; set; }
}
