// Written for the build: the barcode coversheet app's requests that BCGController sends, and their handlers. The
// page is the coversheet page of the URL name (or id); its fields are mapped as the other apps map theirs (their
// defaults resolved with the default filter context); the posted values become the coversheet's barcode text
// (BarcodeCoversheetService), drawn by the barcode generator and, for PDF output, laid out by the PDF generator
// (lib/PriraTor.WebApps.Barcodes).
using System.Collections.Specialized;
using MediatR;
using Microsoft.AspNetCore.Http;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Barcode;
using PriraTor.WebApps.Barcodes;
using PriraTor.WebApps.Barcodes.Apps.Coversheet;
using PriraTor.WebApps.Barcodes.Coversheet;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using AppPage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.AppPage;

namespace PriraTor.WebApps.Web.Requests.Apps.BarcodeCoversheet;

/// <summary>
/// Carries the mapped fields and, in VueFields, the subset that has a browser model. It also
/// carries the Data the fields were filled from, so the view can see both.
/// </summary>
public class BarcodeInputModel
{
    public string PageId { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string UrlName { get; set; }
    public int ColumnCount { get; set; }
    public string GenerateButtonText { get; set; }
    public IEnumerable<ItemMetaDataField> Fields { get; set; }
    public IEnumerable<VueFieldModel> VueFields { get; set; }
    public NameValueCollection? Data { get; set; }
}

/// <summary>
/// UrlName may hold either the page's URL name or its id, since page() matches both.
/// </summary>
public class BarcodeInputRequest : IRequest<BarcodeInputModel>
{
    public BarcodeInputRequest(string urlName) => UrlName = urlName;
    public string UrlName { get; }
    /// <summary>Values to fill the fields with (a coversheet opened again from its print page).</summary>
    public NameValueCollection? Data { get; set; }
}

/// <summary>
/// Values holds only the posted entries whose keys are field names on the page. Output is the
/// page's configured output format.
/// </summary>
public class CreateBarcodeResult
{
    public OutputFormat Output { get; set; }
    public NameValueCollection Values { get; set; }
    public string PageId { get; set; }
}

public class CreateBarcodeFromFormRequest : IRequest<CreateBarcodeResult>
{
    public CreateBarcodeFromFormRequest(string urlName, IFormCollection form)
    {
        UrlName = urlName;
        Form = form;
    }

    public string UrlName { get; }
    public IFormCollection Form { get; }
    public string? BarcodeType { get; set; }
}

public class BarcodePrintModel
{
    public string PageId { get; set; }
    public string Title { get; set; }
    public string BarcodeDataLabel { get; set; }
    public string FooterText { get; set; }
    public bool AutomaticallyPrint { get; set; }
    public string BarcodeType { get; set; }
    public int BarcodeDpi { get; set; }
    public string BarcodeText { get; set; }
    public NameValueCollection Values { get; set; }
}

/// <summary>
/// A null or empty barcodeType means the page's own barcode type is used.
/// </summary>
public class GetPrintPageRequest : IRequest<BarcodePrintModel>
{
    public GetPrintPageRequest(NameValueCollection data, string urlName, string? barcodeType)
    {
        Data = data;
        UrlName = urlName;
        BarcodeType = barcodeType;
    }

    public NameValueCollection Data { get; }
    public string UrlName { get; }
    public string? BarcodeType { get; }
}

/// <summary>
/// Target receives the finished PDF and is rewound to position 0 before the handler returns.
/// </summary>
public class GeneratePdfRequest : IRequest
{
    public GeneratePdfRequest(Stream target, NameValueCollection data, string? barcodeType, string urlName)
    {
        Target = target;
        Data = data;
        BarcodeType = barcodeType;
        UrlName = urlName;
    }

    public Stream Target { get; }
    public NameValueCollection Data { get; }
    public string? BarcodeType { get; }
    public string UrlName { get; }
}

public class BarcodeCoversheetRequestHandler :
    IRequestHandler<BarcodeInputRequest, BarcodeInputModel>,
    IRequestHandler<CreateBarcodeFromFormRequest, CreateBarcodeResult>,
    IRequestHandler<GetPrintPageRequest, BarcodePrintModel>,
    IRequestHandler<GeneratePdfRequest>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IMetadataToFieldMapper _mapper;
    private readonly IBarcodeCoversheetService _coversheet;
    private readonly IBarcodeGenerator _generator;
    private readonly PdfGenerator _pdfGenerator;

    public BarcodeCoversheetRequestHandler(IPageManagementService pageManagement, IMetadataToFieldMapper mapper,
        IBarcodeCoversheetService coversheet, IBarcodeGenerator generator, PdfGenerator pdfGenerator)
    {
        _pageManagement = pageManagement;
        _mapper = mapper;
        _coversheet = coversheet;
        _generator = generator;
        _pdfGenerator = pdfGenerator;
    }

    /// <summary>
    /// Matches the URL name ignoring case, so "Intake" finds "intake", or matches the id exactly.
    /// The first match in GetPages order wins, and no match throws a 404 HttpResponseException. A
    /// page that is not an AppPage has a null UrlName here and can only match by id.
    /// </summary>
    private IBarcodeCoversheetPage page(string urlName) =>
        _pageManagement.GetPages().OfType<IBarcodeCoversheetPage>()
            .FirstOrDefault(p => string.Equals((p as AppPage)?.UrlName, urlName, StringComparison.OrdinalIgnoreCase) || p.Id == urlName)
        ?? throw new HttpResponseException(System.Net.HttpStatusCode.NotFound, "Could not find the requested page");

    public Task<BarcodeInputModel> Handle(BarcodeInputRequest request, CancellationToken cancellationToken)
    {
        var coversheet = page(request.UrlName);
        // A page with no fields maps to an empty list. The filter context is built fresh for each
        // request from the default builder.
        var fields = _mapper.Translate(coversheet.Fields ?? Enumerable.Empty<Administration.Fields.Field>(),
            new FilterContextBuilderFactory().Default().Build()).ToList();
        // Only fields with a value in Data are overwritten; the others keep their mapped defaults.
        // The NameValueCollection indexer joins repeated keys with commas, so a=1 and a=2 give
        // "1,2".
        if (request.Data != null)
        {
            foreach (var field in fields.Where(f => request.Data[f.FieldName] != null))
                field.FieldValue = request.Data[field.FieldName];
        }

        // VueFields keeps only the mapped fields whose Vue model is not null, so field types
        // without a browser model appear only in Fields.
        return Task.FromResult(new BarcodeInputModel
        {
            PageId = coversheet.Id,
            Name = coversheet.Name,
            Title = coversheet.Title,
            UrlName = request.UrlName,
            ColumnCount = coversheet.ColumnCount,
            GenerateButtonText = coversheet.GenerateButtonText,
            Fields = fields,
            VueFields = fields.Where(f => f.Vue != null).Select(f => f.Vue).ToList(),
            Data = request.Data
        });
    }

    public Task<CreateBarcodeResult> Handle(CreateBarcodeFromFormRequest request, CancellationToken cancellationToken)
    {
        var coversheet = page(request.UrlName);
        // The page's field names go into a set, so posted keys that belong to no field, such as a
        // button's name, are dropped from Values.
        var names = (coversheet.Fields ?? Enumerable.Empty<Administration.Fields.Field>()).Select(f => f.FieldName).ToHashSet();
        var values = new NameValueCollection();
        // StringValues.ToString joins several values for one key with commas, so a multi-select
        // posting x and y stores "x,y".
        foreach (var (key, value) in request.Form.Where(f => names.Contains(f.Key)))
            values[key] = value.ToString();

        return Task.FromResult(new CreateBarcodeResult { Output = coversheet.OutputFormat, Values = values, PageId = coversheet.Id });
    }

    public Task<BarcodePrintModel> Handle(GetPrintPageRequest request, CancellationToken cancellationToken)
    {
        // Every print request resolves the page again by URL name or id. A removed page therefore
        // gives a 404 here as well.
        var coversheet = page(request.UrlName);
        return Task.FromResult(new BarcodePrintModel
        {
            PageId = coversheet.Id,
            Title = coversheet.Title,
            BarcodeDataLabel = coversheet.BarcodeDataLabel,
            FooterText = coversheet.FooterText,
            AutomaticallyPrint = coversheet.AutomaticallyPrint,
            BarcodeType = string.IsNullOrEmpty(request.BarcodeType) ? coversheet.BarcodeType : request.BarcodeType,
            BarcodeDpi = coversheet.BarcodeDpi,
            BarcodeText = _coversheet.Encode(coversheet, request.Data),
            Values = request.Data
        });
    }

    public Task Handle(GeneratePdfRequest request, CancellationToken cancellationToken)
    {
        var coversheet = page(request.UrlName);
        var image = new MemoryStream();
        // The barcode is drawn into a memory stream first because the PDF generator takes image
        // bytes. ToArray copies every byte written, whatever the stream's position.
        _generator.Generate(image, _coversheet.Encode(coversheet, request.Data),
            string.IsNullOrEmpty(request.BarcodeType) ? coversheet.BarcodeType : request.BarcodeType,
            coversheet.BarcodeDpi, coversheet.BarcodeColumns);
        _pdfGenerator.Generate(request.Target, new[] { image.ToArray() }, 1);
        // Rewinds Target so the caller can read the PDF from the start. This means Target must be
        // seekable, because setting Position on a non-seekable stream throws
        // NotSupportedException.
        request.Target.Position = 0;
        return Task.CompletedTask;
    }
}
