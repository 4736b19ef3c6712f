namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// Values are implicit. Adding members only at the end keeps the existing numbers.
    /// </summary>
    public enum KfiModuleLicenses
    {
        Discovery,
        FormsRecognition,
        Icr,
        LineItems,
        LineMarkRecognition,
        Micr,
        Ocr,
        Omr,
    }
}
