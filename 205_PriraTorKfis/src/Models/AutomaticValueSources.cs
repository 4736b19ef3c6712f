namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Where an automatic value came from; Unknown is the default.
    /// </summary>
    public enum AutomaticValueSources
    {
        Unknown,
        VerifyKfi,
    }
}
