namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// FieldIgnored is 0, so an unset source ignores the field.
    /// </summary>
    public enum UploadFieldSources
    {
        FieldIgnored,
        StaticValueSource,
        CsvColumnIndexSource,
        XmlNodeNameSource,
        RelativeXPathSource,
        XPathSource,

        // Names used by callers in other files; an alias only where the name says the same member.
        AttributeReference = 6,
        CsvColumn = CsvColumnIndexSource,
        Ignore = FieldIgnored,
        Index = 7,
        NodeValue = 8,
        None = 9,
        Static = StaticValueSource,
        StaticValue = StaticValueSource,
        XPath = XPathSource,
        XmlName = 10,
        XmlPath = 11,
        XmlPathRoot = 12,
        // Names Core (110) uses; new members.
        CSV = CsvColumnIndexSource,
        Csv = CsvColumnIndexSource,
        EXIF = 15,
        Ignored = FieldIgnored,
        Json = 17,
        Kfi = 18,
        Nitro = 19,
        NitroKfis = 20,
        RecognitionEngine = 21,
        XFA = 22,
        XMP = 23,
        Xml = 24,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Authority = 25,
        Count = 26,
        CsvData = 27,
        CsvField = CsvColumnIndexSource,
        CsvInput = 28,
        CsvValue = 29,
        CurrentDateTime = 30,
        DirectValue = 31,
        IncomingMapping = 32,
        IndexData = 33,
        InputMapping = 34,
        InputSource = 35,
        JsonData = 36,
        Literal = StaticValueSource,
        NotUsed = 46,
        UploadValue = 37,
        User = 38,
        XPathLookup = 47,
        XPathLookupMultiple = 39,
        XmlAnyXPath = 40,
        XmlAttribute = 41,
        XmlData = 42,
        XmlElement = 43,
        XmlFilter = 44,
        XmlItemRelativeXPath = RelativeXPathSource,
        XmlNodeItemName = XmlNodeNameSource,
        XmlProperty = 45,
    }
}
