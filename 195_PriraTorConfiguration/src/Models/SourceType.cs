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
        // Names Core (110) uses; new members.
        Barcode = 7,
        Database = 8,
        DotNetExpectedFile = 9,
        ExpectedFile = 10,
        FirstGenieEntry = 11,
        FolderImport = 12,
        HylandExpectedFile = 13,
        INI = IniSource,
        None = NoSource,
        PrimaryFile = 16,
        Regex = 17,
        RenderedPages = 18,
        XML = XmlSource,
        XSTSTS = 20,
    }
}
