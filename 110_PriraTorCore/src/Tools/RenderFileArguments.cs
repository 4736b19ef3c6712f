/*
 * Holds source and target paths, a render type that defaults to "PDF", and default limits of 0 to
 * 600 for resolution and 1 to 24 for bit depth.
 */
namespace PriraTor.Core.Tools;

public class RenderFileArguments
{
    public string SourceFile { get; set; } = string.Empty;

    public string TargetFile { get; set; } = string.Empty;

    public string RenderType { get; set; } = "PDF";

    public int MinResolution { get; set; }

    public int MaxResolution { get; set; } = 600;

    public int MinBitDepth { get; set; } = 1;

    public int MaxBitDepth { get; set; } = 24;
}
