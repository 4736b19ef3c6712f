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
        // Names Core (110) uses; new members.
        Discover = 8,
        Form = 9,
        Grid = 10,
        Linemark = 11,
    }
}
