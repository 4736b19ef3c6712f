namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// Where an automatic value came from; Unknown is the default.
    /// </summary>
    public enum AutomaticValueSources
    {
        Unknown,
        VerifyKfi,
        // The sources Core and the desktop record (added for the build).
        NotSet,
        None,
        AutomaticField,
        BatchBarcode,
        Default,
        DropDown,
        ExceptionData,
        ExtractFromPrevious,
        Import,
        Odbc,
        Retained,
        ReusePreviousValue,
    }
}
