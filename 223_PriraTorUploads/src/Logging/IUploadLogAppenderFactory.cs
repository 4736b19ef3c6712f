/*
 * Builds a log appender for one upload configuration and its input index file.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Uploads.Logging
{
    public interface IUploadLogAppenderFactory
    {
        IUploadLogAppender Create(UploadConfiguration upload, IUploadIndexFile input_file);
    }
}
