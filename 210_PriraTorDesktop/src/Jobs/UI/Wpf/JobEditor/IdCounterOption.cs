/*
 * Holds one counter entry's name, value and NotFound flag; strings start empty.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class IdCounterOption
{
    public string Name { get; set; } = string.Empty;

    public bool NotFound { get; set; }

    public string Value { get; set; } = string.Empty;
}
