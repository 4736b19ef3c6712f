/*
 * Builds the per-call PluginScope for a request. Four setting handlers are created afresh: three
 * from the injected services and the logger, and one from the request's owner window handle and
 * dialog-suppression flag. PluginScope.Create then makes the scope current until it is disposed.
 */
using PriraTor.PluginHost.Shared.ApplicationServices;
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using PriraTor.PluginHost.SettingHandlers;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Creates the scope for the duration of plugin invocation
    /// </summary>
    internal sealed class PluginScopeFactory(
        IAdhocSettingService adhoc_setting_service, 
        IDocumentCombinerService document_combiner_service, 
        IReplacePlaceholderService replace_placeholder_service, 
        ILogger logger)
    {
        private readonly IAdhocSettingService _adhocSettingService = adhoc_setting_service;
        private readonly IDocumentCombinerService _documentCombinerService = document_combiner_service;
        private readonly IReplacePlaceholderService _replacePlaceholderService = replace_placeholder_service;
        private readonly ILogger _logger = logger;

        public PluginScope Create(RequestContext request_context)
        {
            // List order is lookup priority: PluginSettings asks handlers in this order and stops
            // at the first one that answers, so the user interface handler is consulted last.
            return PluginScope.Create([
                new AdhocSettingHandler(_adhocSettingService, _logger),
                new DocumentCombinerSettingHandler(_documentCombinerService, _logger),
                new PlaceholderReplacerSettingHandler(_replacePlaceholderService, _logger),
                new UserInterfaceSettingHandler(request_context.OwnerHwndPtr, request_context.SuppressDialogs),

            ]);
        }
    }
}
