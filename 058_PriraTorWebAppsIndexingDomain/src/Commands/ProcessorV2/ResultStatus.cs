namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2
{
    /// <summary>
    /// Values are numbered explicitly; Fail is zero, so an unset result reads as Fail.
    /// </summary>
    public enum ResultStatus
    {
        Fail = 0,
        Success = 1,
        Skip = 2,
        Index = 3,
        External = 4,
        Cancelled = 5,
        // The processing stage scheduler's (056) name for a failed result.
        Failed = Fail,
        // The API endpoint stage's (056) names for a finished stage, and for one whose item then
        // waits to be indexed.
        Complete = Success,
        CompleteAwaitingIndex = Index,
        // The stage-result handler's (056) names: a finished stage, and one that ends the processor
        // with its item sent for indexing.
        Succeeded = Success,
        QuitInstance = Index,
        // The complete-indexing and export stages' (056) names for a stage that ends the processor
        // with its item sent for indexing (the export stage's when its Index setting is on).
        Finished = Index,
        Faulted = Index,
        // The update-metadata and query stages' (056) names for the same two ends: a finished
        // stage, and one that ends the processor with its item sent for indexing.
        Completed = Success,
        CompleteNoProcessing = Success,
        LegacyComplete = Index,
        // The server upload stage's (056) names for the same two ends.
        Ok = Success,
        Indexed = Index,
        // The output-to-forms stage's (056) name for a stage that ends the processor with its item
        // sent for indexing, and the redaction stage's for a stage that redacted nothing.
        Handled = Index,
        Skipped = Skip,
        // The condition stages' (056) state: the stage succeeded and the action goes on, to the
        // next stage the stage names or else the one the scheduler finds in the action.
        Continue = 6,
        // The delete stage's (056) state: the stage ends the processor and the item is deleted, taken out
        // of its queue on the path the cleaner also uses (it is marked indexed and its stored file marked
        // for deletion, or removed where recycling is off), with the deletion in its file's history.
        Delete = 7
    }
}
