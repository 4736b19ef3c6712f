/*
 * Holds a static field's name, a settable new value and a cancel flag.
 */
namespace PriraTor.Core.Integrations;

public class BrowseStaticFieldArgs
{
    public required string FieldName { get; init; }
    public required string NewValue { get; set; }
    public bool Cancel { get; set; } = false;
}
