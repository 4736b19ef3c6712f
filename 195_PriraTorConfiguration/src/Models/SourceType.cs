namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// NoSource is 0 and the default when unset.
    /// </summary>
    public enum SourceType
    {
        NoSource,
        IdenticalSource,
        CsvSource,
        XmlSource,
        XstSource,
        IniSource,
        HpsSource,
    }
}
