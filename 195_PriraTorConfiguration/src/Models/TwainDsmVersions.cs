namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Latest is 0, V1 is 1, V2 is 2.
    /// </summary>
    public enum TwainDsmVersions
    {
        Latest, V1, V2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Legacy1 = V1,
    }
}
