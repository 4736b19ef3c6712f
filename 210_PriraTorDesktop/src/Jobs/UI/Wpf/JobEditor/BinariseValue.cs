namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    /// <summary>
    /// Binarise value
    /// </summary>
    internal class BinariseValue : JobEditorEnumWrapper<Configuration.Models.BinariseOption>
    {
    }
}
