namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Where a manual value came from; Unknown is the default.
    /// </summary>
    public enum ManualValueSources
    {
        Unknown,
        UserOdbcSearch,
        // The sources Core and the desktop record (added for the build).
        NotSet,
        None,
        Typed,
        User,
        Result,
        RecognitionConfidence,
        FromFreshRecognition,
    }
}
