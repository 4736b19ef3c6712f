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
    }
}
