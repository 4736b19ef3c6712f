/*
 * Presents an Aspose document's pages as a read-only list of PdfPage wrappers. Each enumeration
 * step and each index read builds a new wrapper, so two reads of one page give different wrapper
 * objects.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.Pdf.Toolkits.Aspose;

public class PageCollection : IReadOnlyList<PdfPage>
{
    private readonly ILogger _logger;
    private readonly global::Aspose.Pdf.Document _document;

    internal PageCollection(ILogger logger, global::Aspose.Pdf.Document document)
    {
        _logger = logger;
        _document = document;
    }

    public IEnumerator<PdfPage> GetEnumerator()
    {
        foreach (var page in _document.Pages)
            yield return new PdfPage(_logger, page);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public PdfPage this[int index]
    {
        // Aspose page numbers are one-based, so index 0 reads Aspose page 1.
        get { return new PdfPage(_logger, _document.Pages[index + 1]); }
    }

    public int Count => _document.Pages.Count;

    /// <summary>
    /// Adds the wrapped Aspose page to this document and returns a wrapper around the page object
    /// Aspose returns for the addition.
    /// </summary>
    public PdfPage Add(PdfPage page)
    {
        var new_page = _document.Pages.Add(page.Page);
        return new PdfPage(_logger, new_page);
    }
}
