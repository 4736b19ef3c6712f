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
        GridInputDocument,
        // Names Core (110) uses; new members.
        AlignPrompt = 9,
        Basic = BasicOcr,
        CloudUpload = 11,
        ColumnMap = 12,
        Data = 13,
        DataSource = 14,
        Grid = 15,
        MapPrompt = 16,
        OCR = Ocr,
        OcrPoints = 18,
        Page = 19,
        TabularData = 20,
        TabularRecognition = 21,
        Upload = 22,
        Xml = XML,
        // Names the desktop client (210) uses: a state of its own.
        ExtractionLayout = 23,
    }
}
