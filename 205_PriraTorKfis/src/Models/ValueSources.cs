namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// None is the default, meaning the value has no recorded source.
    /// </summary>
    public enum ValueSources
    {
        None,
        Automatic,
        Manual,
        // Names Core (110) uses; new members.
        Internal = 3,
        KfiAutomatic = Automatic,
    }
}
