using PriraTor.Core.Abstractions;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Services;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Jobs.Kfis.Services;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Kfis
{
    /// <summary>
    /// Factory for creating a <see cref="KfiManager"/> <seealso cref="JobKeyfile"/>
    /// </summary>
    internal class KfiManagerFactory
    {
        private readonly ILogger _logger;
        private readonly KfiContext _kfiContext;
        private readonly IProfileContext _profileContext;
        private readonly IMemoryServices _memoryServices;
        private readonly IKfiFieldBrowseService _browseService;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kfi_context">An object that implements the profile interface.</param>
        /// <param name="profile_context">The profile context.</param>
        /// <param name="memory_services">Memory services.</param>
        /// <param name="logger">Logger.</param>
        public KfiManagerFactory(KfiContext kfi_context, IProfileContext profile_context, IMemoryServices memory_services, ILogger logger)
        {
            _logger = logger;
            _kfiContext = kfi_context;
            _profileContext = profile_context;
            _memoryServices = memory_services;
            // A single browse service is created per factory and shared by every manager it
            // creates.
            _browseService = new JobsKfiFieldBrowseService(logger);
        }

        /// <summary>
        /// Create a new <see cref="KfiManager"/> object using the constructor parameters.
        /// </summary>
        /// <returns>A new manager with all KFI command line switches executed.</returns>
        public KfiManager Create()
        {
            // User variables come from the job's batch context rather than the KFI context, so
            // they span all documents in the batch.
            return new KfiManager(
                _profileContext.AppContext,
                _kfiContext.GlobalVariables,
                _profileContext.Job.BatchContext.KfiUserVariables,
                _profileContext.BatchPropertiesForKfi,
                _kfiContext.UserPrompts,
                _browseService,
                _memoryServices,
                _logger);
        }
    }
}
