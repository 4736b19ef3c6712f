using Microsoft.Extensions.Logging;
using System;
using PriraTor.Core.Common;
using PriraTor.Core.Architecture.CommandPattern;
using PriraTor.Configuration.Models;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Settings
{
    /// <summary>
    /// Command that queues a save of the current application settings.
    /// </summary>
    public class StoreSettingsCommand : IStoreSettingsCommand
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        public StoreSettingsCommand(AppContext app_context, ILogger  logger)
        {
            _appContext = app_context;
            _logger = logger;
        }

        public void Execute()
        {
            // Returns once the save is queued, not when it has been written.
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
        }
    }
}
