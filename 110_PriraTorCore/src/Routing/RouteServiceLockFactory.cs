/*
 * Creates a `ServiceLock` on the fixed `Service.lck` file name, using the common data folder
 * accessor. Each call returns a new lock object.
 */
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing;

public sealed class RouteServiceLockFactory
{
    private const string LOCK_FILE_NAME = @"Service.lck";
    private readonly ILogger _logger;
    private readonly ICommonDataFolderAccessor _commonDataFolderAccessor;

    public RouteServiceLockFactory(ILogger logger, ICommonDataFolderAccessor common_data_folder_accessor)
    {
        _logger = logger;
        _commonDataFolderAccessor = common_data_folder_accessor;
    }

    public ServiceLock Create()
    {
        return new ServiceLock(_logger, _commonDataFolderAccessor, LOCK_FILE_NAME);
    }
}
