/*
 * Presents the pages of the underlying fixed document as a read-only list of wrapper pages, and
 * adds page creation and removal. Each indexer access and each enumeration step makes a new
 * wrapper around the library page, sharing the logger and font resolver store. Wrappers are
 * therefore not reused between calls.
 */
using System.Collections;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using PdfPage_ = Mivoza.Pdf.PdfPage;

namespace PriraTor.Pdf.Toolkits.Mivoza;

public partial class PageCollection : IReadOnlyList<PdfPage>
{
    private readonly ILogger _logger;
    private readonly PdfFixedDocument _document;
    private readonly IFontResolverStore _fontResolverStore;

    internal PageCollection(ILogger logger, PdfFixedDocument document, IFontResolverStore font_resolver_store)
    {
        _logger = logger;
        _document = document;
        _fontResolverStore = font_resolver_store;
    }

    public PdfPage this[int index] => new(
        _logger, _document.Pages[index], _fontResolverStore);

    public int Count => _document.Pages.Count;

    public PdfPage Add(CreatePageOptions options)
    {
        PdfSizeUnitConverter converter = new();

        // Page size is given in the caller's units and converted to points before the library page
        // is built.
        PdfSize size = converter.ConvertToPoints(options.Size, options.Units);

        PdfPage_ page = new()
        {
            Width = size.Width,
            Height = size.Height,
        };

        // A background is painted as a filled rectangle over the whole page. The graphics are then
        // compressed and closed before the page joins the document.
        if (options.BackgroundColour.HasValue)
        {
            PdfBrush brush = new(RgbColorConverter.FromDrawingColor(options.BackgroundColour.Value));

            page.Graphics.DrawRectangle(brush, 0, 0, page.Width, page.Height);
            page.Graphics.CompressAndClose();
        }

        _document.Pages.Add(page);

        return new PdfPage(_logger, page, _fontResolverStore);
    }

    public void RemoveAt(int index)
    {
        PdfPage_ original_page = _document.Pages[index];

        _document.Pages.RemoveAt(index);

        // Doing this is currently the only way to properly remove content, even though the page itself is no longer in the document
        ClearPageContent(original_page);
    }

    private static void ClearPageContent(PdfPage_ page)
    {
        page.Graphics.Clear();

        // After the graphics are cleared, each content stream entry keeps its key but has its
        // value set to null.
        foreach (string key in page.ContentStreamContainer.Keys)
        {
            page.ContentStreamContainer[key] = null;
        }
    }

    public IEnumerator<PdfPage> GetEnumerator()
    {
        foreach (PdfPage_? p in _document.Pages)
        {
            yield return new PdfPage(_logger, p, _fontResolverStore);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
