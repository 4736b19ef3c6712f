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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Csv = CsvSource,
        HpsFile = HpsSource,
        Ini = IniSource,
        IniFile = IniSource,
        Ntf = 21,
        Scan = 22,
        SpireData = 23,
        TextFile = 24,
        TextFile2 = 25,
        VerifyKfi = 26,
        Xml = XmlSource,
        XmlFile = XmlSource,
        Xst = XstSource,
        XstFile = XstSource,
    }
}
