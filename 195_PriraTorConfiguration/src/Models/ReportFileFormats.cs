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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CSVWithTitles = Csv,
        CSVWithoutTitles = CsvNoTitles,
        HTML = Html,
        Text = 3,
    };
}
