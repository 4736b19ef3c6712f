/*
 * Holds a single configuration path, which is empty unless a caller sets it.
 */
namespace PriraTor.Core.Tools;

public class LargeOcrArguments
{
    public string ConfigPath { get; set; } = string.Empty;
}
