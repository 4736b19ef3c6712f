/*
 * Creates the ServiceLock for the integration service, bound to a fixed lock file name and the
 * common data folder accessor.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;

namespace PriraTor.Core.IntegrationServices
{
    /// <summary>
    /// Creates <see cref="ServiceLock"/> for the Integration Service.
    /// </summary>
    public sealed class IntegrationServiceLockFactory
    {
        /// <summary>
        /// Lock file name given to every ServiceLock this factory creates.
        /// </summary>
        private const string LOCK_FILE_NAME = "IntegrationService.lck";
        private readonly ILogger _logger;
        private readonly ICommonDataFolderAccessor _commonDataFolderAccessor;

        public IntegrationServiceLockFactory(ILogger logger, ICommonDataFolderAccessor common_data_folder_accessor)
        {
            _logger = logger;
            _commonDataFolderAccessor = common_data_folder_accessor;
        }

        public ServiceLock Create()
        {
            // Each call returns a new ServiceLock instance over the same file name and
            // dependencies.
            return new ServiceLock(_logger, _commonDataFolderAccessor, LOCK_FILE_NAME);
        }
    }
}
