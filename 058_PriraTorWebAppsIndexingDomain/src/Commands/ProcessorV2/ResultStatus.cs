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
        Cancelled = 5
    }
}
