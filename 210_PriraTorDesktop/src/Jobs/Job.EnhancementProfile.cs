namespace PriraTor.Desktop.Jobs;

internal sealed partial class Job
{
    /// <summary>
    /// The job's enhancement profile for how its batch was first acquired (scanned, imported from a file or from a
    /// repository); null while no batch is loaded.
    /// </summary>
    public EnhanceProfileConfiguration? EnhancementProfile =>
        BatchContext?.Batch is { } batch ? JobConfiguration.GetSelectedEnhancementProfile(batch.InitialSource, _logger) : null;
}
