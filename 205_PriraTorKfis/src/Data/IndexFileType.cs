namespace PriraTor.Kfis.Data
{
    /// <summary>
    /// XST is pinned to 4, so 3 is unused and INI and HPS follow as 5 and 6; stored values depend
    /// on these numbers.
    /// </summary>
    public enum IndexFileType
    {
        Undefined,
        CSV,
        XML,
        XST = 4,
        INI,
        HPS,
        // Names Core (110) uses; new members (an alias where the name means a member above).
        DocCentre = 7,
        Hyland = 8,
        None = Undefined,
        Sql = 10,
        Txt = 11,
        Xml = XML,
    }
}
