// Written for the build: the custom barcode app's requests that CustomBarcodeController sends, and their handlers:
// the page's model (its supported barcode types, with the type and text the user chose) and the barcode image.
// The image handler works synchronously, as the controller reads the image right after sending the request.
using MediatR;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Barcode;
using PriraTor.WebApps.Barcodes;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.Web.Requests.Apps.CustomBarcode;

/// <summary>
/// Model that the page-request handler always fills with a materialised, non-null SupportedBarcodes
/// list. BarcodeType falls back to the first supported type when the request gives none.
/// </summary>
public class CustomBarcodeModel
{
    public string PageId { get; set; }
    public string Name { get; set; }
    public IEnumerable<string> SupportedBarcodes { get; set; }
    public string? BarcodeType { get; set; }
    public string? BarcodeText { get; set; }
}

/// <summary>
/// The page id is fixed at construction. BarcodeType and BarcodeText are optional and reach the
/// model unchanged when set.
/// </summary>
public class CustomBarcodeRequest : IRequest<CustomBarcodeModel>
{
    public CustomBarcodeRequest(string pageId) => PageId = pageId;
    public string PageId { get; }
    public string? BarcodeType { get; set; }
    public string? BarcodeText { get; set; }
}

/// <summary>
/// There is no response value: the image is written into Target, so the caller owns the stream and
/// reads it once Send completes. A null Dpi is handed to the generator as it is.
/// </summary>
public class GenerateCustomBarcodeImageRequest : IRequest
{
    public GenerateCustomBarcodeImageRequest(Stream target, string data, string type, int? dpi)
    {
        Target = target;
        Data = data;
        Type = type;
        Dpi = dpi;
    }

    public Stream Target { get; }
    public string Data { get; }
    public string Type { get; }
    public int? Dpi { get; }
}

/// <summary>
/// One handler instance serves both requests, sharing the injected page service and barcode
/// generator.
/// </summary>
public class CustomBarcodeRequestHandler :
    IRequestHandler<CustomBarcodeRequest, CustomBarcodeModel>,
    IRequestHandler<GenerateCustomBarcodeImageRequest>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IBarcodeGenerator _generator;

    public CustomBarcodeRequestHandler(IPageManagementService pageManagement, IBarcodeGenerator generator)
    {
        _pageManagement = pageManagement;
        _generator = generator;
    }

    public Task<CustomBarcodeModel> Handle(CustomBarcodeRequest request, CancellationToken cancellationToken)
    {
        // Only pages implementing ICustomBarcodePage are searched, so an id belonging to another
        // page kind gets the same 404 as an unknown id. If ids repeat, the first match wins.
        var page = _pageManagement.GetPages().OfType<ICustomBarcodePage>().FirstOrDefault(p => p.Id == request.PageId)
                   ?? throw new HttpResponseException(System.Net.HttpStatusCode.NotFound, "Could not find the requested page");
        // A null SupportedBarcodes becomes an empty list, and ToList gives the model a snapshot
        // instead of the page's own sequence.
        var supported = (page.SupportedBarcodes ?? Enumerable.Empty<string>()).ToList();
        // The model is complete here, so it is wrapped with Task.FromResult. For example,
        // supported ["QR", "Code128"] with no BarcodeType in the request yields BarcodeType "QR",
        // while an empty list yields null.
        return Task.FromResult(new CustomBarcodeModel
        {
            PageId = page.Id,
            Name = page.Name,
            SupportedBarcodes = supported,
            BarcodeType = request.BarcodeType ?? supported.FirstOrDefault(),
            BarcodeText = request.BarcodeText
        });
    }

    public Task Handle(GenerateCustomBarcodeImageRequest request, CancellationToken cancellationToken)
    {
        // Generation finishes on the calling thread before the completed task is returned, so
        // Target already holds the image when the awaited Send returns. The cancellation token is
        // never consulted.
        _generator.Generate(request.Target, request.Data, request.Type, request.Dpi);
        return Task.CompletedTask;
    }
}
