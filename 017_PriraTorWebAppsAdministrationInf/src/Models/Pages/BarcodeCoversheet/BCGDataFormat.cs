namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet
{
    /// <summary>
    /// Controls how the data is output on a document after lookup
    /// i.e. on coversheet, should the value of a field be outputted or should the key, value be outputted
    /// </summary>
    public enum BCGDataFormat
    {
        /// <summary>
        /// Value is first, so it is this enum's default.
        /// </summary>
        Value,
        KeyValuePair
    }
}
