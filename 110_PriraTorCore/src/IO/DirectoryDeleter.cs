/*
 * Lazily creates and caches two process-wide deleters, one logged and one debug-logged, each built
 * on first access with a logger named "DirectoryDeleter" and reused afterwards.
 */
using PriraTor.Core.Logging;
using PriraTor.IO;

namespace PriraTor.Core.IO;

class DirectoryDeleter
{
    private static LoggedSafeDirectoryDeleter? _instance;
    private static DebugLoggedSafeDirectoryDeleter? _debugInstance;

    public static LoggedSafeDirectoryDeleter Instance
    {
        get { return _instance ?? (_instance = new LoggedSafeDirectoryDeleter(LoggerFactory.Instance.CreateLogger("DirectoryDeleter"))); }
    }

    public static DebugLoggedSafeDirectoryDeleter DebugInstance
    {
        get { return _debugInstance ?? (_debugInstance = new DebugLoggedSafeDirectoryDeleter(LoggerFactory.Instance.CreateLogger("DirectoryDeleter"))); }
    }
}
