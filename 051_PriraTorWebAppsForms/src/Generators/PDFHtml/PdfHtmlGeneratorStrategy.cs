/*
 * Generator strategy that turns HTML into a PDF. It takes either inline HTML or a stored template
 * and runs it through a filter. The filter is built from the bundle's metadata and submission, the
 * global settings, the site URL, the user's profile and the stored form row. The filtered result
 * is then rendered to PDF with the HTML renderer. Render writes the PDF into the caller's stream,
 * while Generate buffers it and saves it as a new artefact on the bundle. Both paths throw for any
 * generator that is not an IPdfHtmlGenerator.
 */
using Aspose.Html;
using Aspose.Html.Rendering;
using Aspose.Html.Rendering.Pdf;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Generator;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Generators.PDF;
using PriraTor.WebApps.Forms.Output;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Templates.Html;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace PriraTor.WebApps.Forms.Generators.PDFHtml;

public class PdfHtmlGeneratorStrategy : IGeneratorStrategy
{
    private readonly SettingsModel _settingsModel;
    private readonly IProfileService _profileService;
    private readonly FormsReadContext _readContext;
    private readonly IHtmlTemplateService _htmlTemplateService;

    /// <summary>
    /// The logger uses PdfGeneratorStrategy as its context type, so its entries appear under that
    /// class rather than this one.
    /// </summary>
    private readonly ILogger _logger = Log.ForContext<PdfGeneratorStrategy>();
        
    public PdfHtmlGeneratorStrategy(SettingsModel settingsModel, IProfileService profileService, FormsReadContext readContext, IHtmlTemplateService htmlTemplateService)
    {
        _settingsModel = settingsModel;
        _profileService = profileService;
        _readContext = readContext;
        _htmlTemplateService = htmlTemplateService;
    }

    /// <summary>
    /// includeAttachments has no effect on this path; the output depends only on the HTML and the
    /// filter.
    /// </summary>
    public async Task Render(IGenerator generator, IBundle bundle, IFormsPage page, Stream target, string userId, bool includeAttachments = false)
    {
        if (generator is not IPdfHtmlGenerator pdfGenerator)
        {
            _logger.Debug("Provided generator {@type} doesn't match the strategy.");
            throw new InvalidOperationException();
        }

        await generateHtmlPdf(pdfGenerator, bundle, userId, page, target);

        // target must be seekable; rewinding it lets the caller read the PDF from the start.
        target.Position = 0;
    }

    /// <summary>
    /// Generate takes the user id for the profile lookup from context.UserId, and names the
    /// artefact the same way the PDF strategy does.
    /// </summary>
    public async Task Generate(IGenerator generator, OutputStrategyContext context)
    {
        if (generator is not IPdfHtmlGenerator pdfGenerator)
        {
            _logger.Debug("Provided generator {@type} doesn't match the strategy.");
            throw new InvalidOperationException();
        }

        await using var ms = new MemoryStream();

        await generateHtmlPdf(pdfGenerator, context.Bundle, context.UserId, context.Page, ms);
        // The rewind is needed because generateHtmlPdf leaves the buffer positioned after the
        // bytes it copied in.
        ms.Position = 0;

        _logger.Debug("Successfully created PDF from HTML. Adding to generated artefacts for submission {@submissionId}", context.Bundle.Info.Id);
                
        // The name is the page id, the token and the local time to the minute; runs within the
        // same minute for one page and token produce the same name.
        var artefact = context.Bundle.Artefacts.Create($"{context.Page.Id}-{context.Form.Token}-{DateTime.Now:yyyyMMddHHmm}.pdf");
        artefact.Info.Tool = generator.Id.ToString();
                
        await using var artefactStream = artefact.Open();
                
        await ms.CopyToAsync(artefactStream);
                
        _logger.Information("Generated DFA PDF from Html successfully");            
    }

    /// <summary>
    /// Picks the content: Inline uses HtmlContent, and Template loads the template by
    /// HtmlTemplateId. A template with no id, an id with no matching template, or any other
    /// ContentType leaves the empty string, which is still filtered and rendered.
    /// </summary>
    private async Task generateHtmlPdf(IPdfHtmlGenerator generator, IBundle bundle, string userId, IFormsPage page, Stream target)
    {
        var htmlContent = string.Empty;
        switch (generator.ContentType)
        {
            case HtmlContentType.Inline:
                htmlContent = generator.HtmlContent;
                break;
            case HtmlContentType.Template:
                if (generator.HtmlTemplateId.HasValue)
                {
                    var htmlTemplate = _htmlTemplateService.LoadTemplate(generator.HtmlTemplateId.Value);
                    if (htmlTemplate != null)
                    {
                        htmlContent = htmlTemplate.Content;
                    }
                }
                break;
        }

        // The filter is rebuilt on every call, so the profile and the form row are fetched fresh
        // for each PDF.
        var filter = await BuildFilter(bundle, userId);

        var filterResult = await filter.Process(htmlContent, true);

        // The renderer writes into this buffer, which is copied to target only after the using
        // blocks have disposed the device and the renderer.
        await using var ms = new MemoryStream();

        var options = new PdfRenderingOptions();
        options.DocumentInfo.Title = page.Name;
        // For example, a CreatedByUser of u1 gives the author u1 using PriraTor WebApps - Digital
        // Forms Assistant, and a null value puts anonymous in its place.
        options.DocumentInfo.Author =
            (bundle.Info.CreatedByUser ?? "anonymous") + " using PriraTor WebApps - Digital Forms Assistant";
                
        using (var device = new PdfDevice(options, ms))
        using (var renderer = new HtmlRenderer())
        {
            // EmailUrl serves as the document's base URI for relative links and resources; when it
            // is null or empty, an empty base is used.
            var baseUri = !string.IsNullOrEmpty(_settingsModel.NotificationSettings?.EmailUrl)
                ? _settingsModel.NotificationSettings?.EmailUrl
                : "";
                
            using var document = new HTMLDocument(filterResult, baseUri);
            // Rendering is given a limit of five minutes.
            renderer.Render(device, document, TimeSpan.FromMinutes(5));
        }
                
        // The buffer is rewound after the device has closed, so the whole PDF is copied from its
        // first byte.
        ms.Position = 0;

        await ms.CopyToAsync(target);
    }
        
    /// <summary>
    /// Builds the placeholder context in a fixed order: metadata, submission, global placeholders,
    /// site URL and then the user's profile, plus a form object when the stored form row exists.
    /// </summary>
    private async Task<FilterHelper> BuildFilter(IBundle bundle, string userId)
    {
        // The profile summary is fetched by userId before any other part of the context is built.
        var profile = await _profileService.GetSummary(userId);

        var filterContext = new FilterContextBuilderFactory().Default()
            .AddMetadata(bundle.Metadata)
            .AddBundleSubmission(bundle)
            .AddGlobalPlaceholders(_settingsModel)
            .AddSiteUrl(_settingsModel.NotificationSettings.EmailUrl)
            .AddUser(profile);
                        
        // bundle.Info.Id must be a Guid string; otherwise Guid.Parse throws FormatException and
        // the PDF stops before rendering.
        var formId = Guid.Parse(bundle.Info.Id);
        // A read-only, untracked query. FirstOrDefaultAsync returns null when no form has this id,
        // and the form member is then left out.
        var formModel = await
            _readContext.Forms.Where(x => x.Id == formId).AsNoTracking().FirstOrDefaultAsync();
                
        if (formModel is not null)
        {
            // Exposes token, pageId, campaignId, submissionId and id under form; a null token or
            // pageId becomes an empty string.
            filterContext.AddMember(new FilterObjectData("form", [
                new FilterPrimitive<string>("token", formModel.Token ?? string.Empty),
                new FilterPrimitive<string>("pageId", formModel.PageId ?? string.Empty),
                new FilterPrimitive<string>("campaignId", formModel.CampaignId.ToString() ?? string.Empty),
                new FilterPrimitive<string>("submissionId", formModel.SubmissionId.ToString() ?? string.Empty),
                new FilterPrimitive<string>("id", formModel.Id.ToString() ?? string.Empty)
            ]));
        }
        // Wraps the built context in a FilterHelper, whose Process call fills in the HTML.
        return new FilterHelper(filterContext.Build());
    }
}
