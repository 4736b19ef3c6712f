using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Recognition.Text.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Recognition.Text
{
    /// <summary>
    /// Asks the user, page by page, for the zones of the page image to read (the OCR zone selection form). Choosing
    /// Abort stops the OCR of the document (the template result comes back as Abort).
    /// </summary>
    internal sealed class ManualOcrZoneSelector : IManualOcrZoneSelector
    {
        private readonly IWin32Window _owner;
        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        // The event notifier, progress factory and memory services are the OCR run's; the zone form needs none of them.
        public ManualOcrZoneSelector(IWin32Window owner, AppContext app_context, IEventNotifier event_notifier, IItemProgressFactory item_progress_factory,
            IMemoryServices memory_services, ILogger logger)
        {
            _owner = owner;
            _appContext = app_context;
            _logger = logger;
        }

        public List<Rectangle> GetManualOcrZones(string image_path, int page_number, ref AdhocOcrTemplateDialogResult form_result)
        {
            using var form = new OcrZoneSelection_Form(_appContext, _logger);
            var zones = form.SelectZones(_owner, image_path, page_number, out var aborted);
            form_result = aborted ? AdhocOcrTemplateDialogResult.Abort : AdhocOcrTemplateDialogResult.Continue;
            _logger.LogInformation("{count} OCR zone(s) chosen on page {page} of {path}", zones.Count, page_number, image_path);
            return zones;
        }
    }
}
