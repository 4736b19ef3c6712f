namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

using PriraTor.UI.Wpf.Framework;

internal class JobTypeOptionViewModel : ObservableObject
{
    #region Fields

    /// <summary>
    /// Both fields default to empty rather than null, so bindings and comparisons never meet a null
    /// value.
    /// </summary>
    private string _name = string.Empty;
    private string _uid = string.Empty;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Name of the job
    /// </summary>
    /// <remarks>
    /// This describes a different than
    /// JobConfiguration.Name and ScanProfileConfiguration.Name.
    /// A job type is both a JobConfiguration and a ScanProfileConfiguration,
    /// so the Uid is required for a unique key.
    /// </remarks>
    public string Name { get => _name; set => SetProperty(ref _name, value); }

    /// <summary>
    /// UID of scan profile this job is configured with
    /// </summary>
    public string Uid { get => _uid; set => SetProperty(ref _uid, value); }

    #endregion Properties
}
