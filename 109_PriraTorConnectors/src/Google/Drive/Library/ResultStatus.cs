/*
 * Lists the outcomes a Drive library call can report.
 */
namespace PriraTor.Connectors.Google.Drive.Library
{
    public enum ResultStatus
    {
        Success,
        Cancelled,
        Error,
        Unauthorised
    }
}
