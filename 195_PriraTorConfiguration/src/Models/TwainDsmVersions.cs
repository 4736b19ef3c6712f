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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Version_1_X = V1,
        Version_2_X = V2,
    }
}
