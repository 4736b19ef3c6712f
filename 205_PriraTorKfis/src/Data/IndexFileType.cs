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
    }
}
