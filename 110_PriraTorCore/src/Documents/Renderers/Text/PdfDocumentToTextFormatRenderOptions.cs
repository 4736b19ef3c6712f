    /*
     * Options for text-format rendering; the progress factory and event notifier must be set when
     * the object is created.
     */
    using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common.Notifications;

namespace PriraTor.Core.Documents.Renderers.Text;

public class PdfDocumentToTextFormatRenderOptions : IRenderOptions
{
    public required IItemProgressFactory ItemProgressFactory { get; init; }

    public required IEventNotifier EventNotifier { get; init; }

    public string TempBuildFolder { get; set; } = null;
}
