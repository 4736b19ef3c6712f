namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Html is 0; CsvNoTitles is 2 under implicit numbering.
    /// </summary>
    public enum ReportFileFormats
    {
        Html,
        Csv,
        CsvNoTitles,
        // Names Core (110) uses; new members.
        Htm = Html,
    };
}
