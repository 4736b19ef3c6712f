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
        QuitInstance = Index
    }
}
