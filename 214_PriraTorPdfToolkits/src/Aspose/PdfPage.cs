/*
 * Wraps one Aspose page, exposing it to other toolkit classes and extracting its text. Disposing
 * the wrapper disposes the wrapped Aspose page.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Pdf.Toolkits.Aspose;

using global::Aspose.Pdf.Text;

public class PdfPage : IDisposable
{
    private readonly ILogger _logger;
    private bool _isDisposed;

    public PdfPage(ILogger logger, global::Aspose.Pdf.Page page)
    {
        _logger = logger;
        Page = page;
    }

    internal global::Aspose.Pdf.Page Page { get; }

    /// <summary>
    /// Runs a text fragment absorber over the page and returns everything it collected as one
    /// string.
    /// </summary>
    public string ExtractRawText()
    {
        var text_frag_absorber = new TextFragmentAbsorber();
        Page.Accept(text_frag_absorber);
        return text_frag_absorber.Text;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                Page.Dispose();
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
