/*
 * Builds one shared logged file deleter on first access, with a "FileDeleter" logger, and reuses
 * it afterwards.
 */
using PriraTor.Core.Logging;
using PriraTor.IO;

namespace PriraTor.Core.IO;

class FileDeleter
{
    private static LoggedSafeFileDeleter? _instance;

    public static LoggedSafeFileDeleter Instance
    {
        get { return _instance ?? (_instance = new LoggedSafeFileDeleter(LoggerFactory.Instance.CreateLogger("FileDeleter"))); }
    }
}
