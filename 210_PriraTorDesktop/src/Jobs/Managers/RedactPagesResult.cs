/*
 * Reports whether redacting pages succeeded and, if not, why.
 */
namespace PriraTor.Desktop.Jobs.Managers
{
    internal class RedactPagesResult
    {
        public bool Succeeded { get; set; }

        public string ErrorMessage { get; set; }
    }
}
