/*
 * Lets a user browse for a KFI field value through the route's integration plugin. It first clears
 * the field's warning state, then awaits the plugin browse only when the KFI and field
 * configuration support integration browse; otherwise it does nothing further. Failures are logged
 * rather than passed to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Managers;
using PriraTor.Core.Kfis.Services;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Kfis.Services
{
    class RoutingKfiFieldBrowseService : IKfiFieldBrowseService
    {
        private readonly ILogger _logger;
        
        public RoutingKfiFieldBrowseService(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Browse for field value
        /// </summary>
        public async Task BrowseForValue(AppContext app_context, KfiContext kfi_context, KfiFieldContext field_context, FieldValueManager field_value_manager, PlaceholderReplacer placeholder_replacer, CancellationToken cancellation_token)
        {
            try
            {
                // Both warning lists are reset before the support check, so they end up null even
                // when no browse runs.
                field_context.State.RecognitionWarnings = null;
                field_context.State.IgnoredWarnings = null;
                
                KfiFieldConfiguration field = field_context.FieldConfiguration;

                if (FieldProcessing.FieldSupportsIntegrationBrowse(kfi_context.KfiConfiguration, field))
                {
                    // Use configured routing plugin
                    await FieldProcessing.BrowsePlugin(app_context, kfi_context, field_context, field_value_manager, placeholder_replacer, false, false, kfi_context.OwnerWindow, cancellation_token, _logger);
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, including a cancellation raised through
                // the token, so the returned task never faults.
                _logger.LogError("{ex}", ex);
            }
        }

    }
}
