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
    }
}
