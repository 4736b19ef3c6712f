/*
 * Serialisable entry recording one save of a batch: when, by whom, on which machine, and its kept
 * state.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class BatchSerialisationRecordStorageModel
{
    public required string Saved { get; init; }

    public required string Version { get; init; }
    public required string UserName { get; init; }
    public required string UserFullName { get; init; }
    public required string MachineName { get; init; }
    /// <summary>
    /// KeptReason and Kept have setters, so they can change after construction; the other members
    /// are init-only.
    /// </summary>
    public required string KeptReason { get; set; }
    public required bool Kept { get; set; }
}
