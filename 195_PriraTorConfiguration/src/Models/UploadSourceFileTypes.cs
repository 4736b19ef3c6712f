namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Csv is 0 and the default when unset.
    /// </summary>
    public enum UploadSourceFileTypes
    {
        Csv,
        Xml,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CSV = Csv,
        CsvFile = Csv,
        Delimited = 2,
        Text = 3,
        XML = Xml,
        XmlFile = Xml,
    }
}
