using NodaTime;

namespace PriraTor.Documents;

/// <summary>
/// Batch Log Details.
/// </summary>
public class BatchSerialisationRecord
{
    /// <summary>
    /// Date and Time of batch save.
    /// </summary>
    public required Instant Saved { get; init; }

    /// <summary>
    /// PriraTor Version which saved Batch.
    /// </summary>
    public required string Version { get; init; }

    /// <summary>
    /// User Login Name of who saved the batch.
    /// </summary>
    public required string UserName { get; init; }

    /// <summary>
    /// User Full Name of who saved the batch.
    /// </summary>
    public required string UserFullName { get; init; }

    /// <summary>
    /// Machine that batch was saved on.
    /// </summary>
    public required string MachineName { get; init; }

    /// <summary>
    /// Reason why the batch is kept.
    /// </summary>
    public required string KeptReason { get; init; }

    /// <summary>
    /// Was batch kept.
    /// </summary>
    public required bool Kept { get; init; }
}
