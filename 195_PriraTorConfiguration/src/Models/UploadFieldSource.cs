namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// The UploadFieldSources values as the int an upload field's SourceField holds, under the names Core's upload
    /// mappers use: an ignored (do-not-use) field, or one filled from a static value or text.
    /// </summary>
    public static class UploadFieldSource
    {
        public const int Ignored = (int)UploadFieldSources.FieldIgnored;
        public const int DoNotUse = (int)UploadFieldSources.FieldIgnored;
        public const int StaticValue = (int)UploadFieldSources.StaticValueSource;
        public const int StaticText = (int)UploadFieldSources.StaticValueSource;
    }
}
