namespace PriraTor.Kfis.Output
{
    /// <summary>
    /// CreateOnce is the default: a custom XML node is written once, not appended or replaced.
    /// </summary>
    public enum CustomXmlActions
    {
        CreateOnce,
        Append,
        Replace,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AppendNew = Append,
        Create = CreateOnce,
        CreateIfNotExists = 3,
        OverwriteExisting = Replace,
    }
}
