/*
 * Runs a design-time zonal Discovery recognition for one field of a KFI configuration and returns
 * the result. PerformFieldRecognition builds a test context from the configuration, copying field
 * state from the active viewer document's KFI when there is one. It then registers a field
 * placeholder handler bound to that context on a clone of the injected replacer and wraps each
 * supplied page in a zonal page summary. Together with an image processor and a lookup handler
 * factory, these are handed to FieldRecognition.GetFieldValueUsingDiscovery.
 */
using System.Collections.Generic;
using System.Threading;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Imaging;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Placeholders;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    internal sealed class DiscoveryFieldService
    {
        private readonly KfiConfiguration _kfi;
        private readonly KfiFieldConfiguration _currentField;
        private readonly ActiveViewerDocument _activeViewerDocument;
        private readonly ImagXpress _imagxpress;
        private readonly AppContext _appContext;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly IEventNotifier _eventNotifier;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public DiscoveryFieldService(
            KfiConfiguration kfi,
            KfiFieldConfiguration current_field,
            ActiveViewerDocument active_viewer_document,
            ImagXpress imagxpress,
            AppContext app_context,
            PlaceholderReplacer placeholder_replacer,
            IEventNotifier event_notifier,
            IMemoryServices memory_services,
            ILogger logger)
        {
            _kfi = kfi;
            _currentField = current_field;
            _activeViewerDocument = active_viewer_document;
            _imagxpress = imagxpress;
            _appContext = app_context;
            _placeholderReplacer = placeholder_replacer;
            _eventNotifier = event_notifier;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public FieldRecognitionResult PerformFieldRecognition(ViewerDocumentPage[] pages, SimpleNativeWindow owner, CancellationToken cancellation_token)
        {
            var kfiTestContext = CreateKfiTestContext(_kfi);
            // The current field is looked up by its Index in the test context, so that index must
            // fall within the context's Fields.
            var targetField = kfiTestContext.Fields[_currentField.Index];

            var profileRepositoryFactory = DiscoveryUIServices.Instance.CreateProfileRepositoryFactoryForUI(_appContext, _logger);
            // The KFI field handler is registered on the clone rather than on the injected
            // replacer, so it is tied to this run's test context.
            var placeholderReplacer = _placeholderReplacer.Clone();
            placeholderReplacer.RegisterHandler(new KfiFieldPlaceholderHandler(kfiTestContext, _logger));

            // Design-mode zonal options that also request zone positions and every Discovery
            // match, not just the first.
            var options = new FieldRecognitionOptions
            {
                DesignMode = true,
                RecognitionType = RecognitionTypes.Zonal,
                CalculateZonePosition = true,
                FindAllDiscoveryMatches = true
            };

            // One summary per page, in input order, each with its own ZonalPageInfo; an empty
            // pages array gives an empty list.
            var pageSummary = new List<ZonalPageSummary>();
            foreach (var page in pages)
            {
                pageSummary.Add(new ZonalPageSummary
                {
                    PageNumber = page.PageNumber,
                    DocumentPage = page.DocumentPage,
                    PageInfo = new ZonalPageInfo(_logger)
                });
            }

            // The processor is disposed when the method returns, after the recognition call has
            // finished with it.
            using var imageProcessor = new ImageProcessor_Class(_imagxpress, _logger);
            // The owner window is used only to build the connector UI context that the lookup
            // handler factory receives.
            var uiContext = WinFormsConnectorUIContextFactory.Create(owner, _logger);
            var lookupHandlerFactory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(placeholderReplacer, uiContext);

            _logger.LogDebug("Executing PerformRecognitionOnField");
            // This instance is replaced by the out parameter of the recognition call.
            var result = new FieldRecognitionResult();
            FieldRecognition.GetFieldValueUsingDiscovery(imageProcessor, _appContext, kfiTestContext, targetField, profileRepositoryFactory, placeholderReplacer, pageSummary, options, true,
                lookupHandlerFactory, _eventNotifier, out result, _memoryServices, _logger, cancellation_token);
            return result;
        }

        private IKfiContext CreateKfiTestContext(KfiConfiguration kfi)
        {
            var kfiContext = BasicKfiContext.FromKfi( kfi );

            // preserve processing state of kfi
            if (_activeViewerDocument is null || _activeViewerDocument.Kfi is null)
                return kfiContext;

            // Only the shorter field list is copied. For example, 5 configured fields and 3 in the
            // document's KFI copy fields 0 to 2, while 3 and 4 keep the state from FromKfi.
            var fields_count = System.Math.Min(kfiContext.Fields.Count, _activeViewerDocument.Kfi.Fields.Count);
            for (var i = 0; i < fields_count; i++)
            {
                var source_state = _activeViewerDocument.Kfi.Fields[i];
                var target_state = kfiContext.State.Fields[i];
                // Carrying over the value and the last joined OCR words lets the test run start
                // from the document's current processing state.
                target_state.FieldValue = source_state.FieldValue;
                target_state.LastJoinedOcrWords = source_state.LastJoinedOcrWords;
            }

            return kfiContext;
        }
    }
}
