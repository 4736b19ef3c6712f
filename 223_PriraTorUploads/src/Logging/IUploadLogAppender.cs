/*
 * A log target with separate success and failure appends, each returning a bool.
 */
namespace PriraTor.Uploads.Logging
{
    public interface IUploadLogAppender
    {
        bool AppendSuccess(string message);
        bool AppendFailure(string message);
    }
}
