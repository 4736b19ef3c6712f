namespace PriraTor.Kfis.UI
{
    /// <summary>
    /// Operator forms the indexing screen can show.
    /// </summary>
    public enum KfiForms
    {
        Admin,
        Field,
        Discovery,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        DiscoveryEditor = Discovery,
        Editor = 3,
        FieldEditor = Field,
        KfiEditor = Admin,
    }
}
