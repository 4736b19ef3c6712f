namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Where a manual value came from; Unknown is the default.
    /// </summary>
    public enum ManualValueSources
    {
        Unknown,
        UserOdbcSearch,
    }
}
