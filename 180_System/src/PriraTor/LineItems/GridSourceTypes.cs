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
        XML,

        // Line items from an input document layout (the grid input document processors).
        GridInputDocument
    }
}
