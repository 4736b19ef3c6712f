/*
 * Lists the KFI recognition modules; the later members share values with earlier ones, so either
 * name finds the same licence entry.
 */
namespace PriraTor.Licensing.Models
{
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
        Discover = Discovery,
        Form = FormsRecognition,
        Grid = LineItems,
        Linemark = LineMarkRecognition,
    }
}
