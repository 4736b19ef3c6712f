/*
 * Holds split settings: a Type that defaults to "NORMAL", a FileSize that defaults to 10,000,000,
 * input and output paths, and five flags that are all off by default.
 */
namespace PriraTor.Core.Tools;

public class SplitPdfsArguments
{
    public string Type { get; set; } = "NORMAL";

    public int FileSize { get; set; } = 10_000_000;

    public string InputFilePath { get; set; } = string.Empty;

    public string OutputFolder { get; set; } = string.Empty;

    public bool SplitTxt { get; set; }

    public bool SplitCsv { get; set; }

    public bool DeleteSourcePdf { get; set; }

    public bool DeleteSourceTxt { get; set; }

    public bool DeleteSourceCsv { get; set; }
}
