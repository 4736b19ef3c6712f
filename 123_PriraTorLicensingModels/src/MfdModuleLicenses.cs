namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// enumerates the feature for a modules that can be used in license key
    /// </summary>
    public enum MfdModuleLicenses
    {
        /// <summary>
        /// Values follow declaration order, so Konica is 0; reordering renumbers members.
        /// </summary>
        Konica,
        Ricoh,
        Xerox
    }
}
