namespace PriraTor.LineItems
{
    /// <summary>
    /// Where a grid's data came from. None is the default value.
    /// </summary>
    public enum GridSourceTypes
    {
        None,
        BasicOcr,
        Ocr,
        OcrHeadersOnly,
        Manual,
        SQL,
        Connector,
        XML
    }
}
