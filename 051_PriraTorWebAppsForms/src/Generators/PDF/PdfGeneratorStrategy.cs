/*
 * Generator strategy that renders a form bundle to PDF with PdfGenerator. Render writes the PDF
 * into a stream supplied by the caller, while Generate adds it to the bundle as a new artefact.
 * Both paths throw InvalidOperationException for any generator that is not an IPdfGenerator. On
 * both paths, a LegacyPdfGenerator's IncludeAppendices decides whether appendices are rendered.
 * Generate renders into a memory buffer first and then copies that buffer into the artefact's
 * stream.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Generators;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Generator;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.Output;
using Serilog;
using IPdfGenerator = PriraTor.WebApps.Administration.Pages.Forms.Generator.IPdfGenerator;

namespace PriraTor.WebApps.Forms.Generators.PDF;

public class PdfGeneratorStrategy : IGeneratorStrategy
{
    /// <summary>
    /// One PdfGenerator is created per strategy instance and reused for every call; it shares the
    /// image field repository.
    /// </summary>
    private readonly PdfGenerator _pdfGenerator;

    private readonly IImageFieldRepository _imageFieldRepository;

    private readonly ILogger _logger = Log.ForContext<PdfGeneratorStrategy>();

    public PdfGeneratorStrategy(IImageFieldRepository imageFieldRepository)
    {
        _imageFieldRepository = imageFieldRepository;

        _pdfGenerator = new PdfGenerator(_imageFieldRepository);
    }

    public async Task Generate(IGenerator generator, OutputStrategyContext context)
    {
        // Only IPdfGenerator instances are accepted; any other generator throws before any
        // rendering starts.
        if (generator is not IPdfGenerator pdfGenerator)
        {
            _logger.Debug("Provided generator {@type} doesn't match the strategy.");
            throw new InvalidOperationException();
        }

        // Appendices stay off unless the generator is a LegacyPdfGenerator with IncludeAppendices
        // set.
        var includeAppendices = false;
        if (generator is LegacyPdfGenerator legacy)
        {
            includeAppendices = legacy.IncludeAppendices;
        }


        await using var ms = new MemoryStream();

        await _pdfGenerator.RenderForm(context.Bundle, context.Page, ms, pdfGenerator, includeAppendices);
                
        _logger.Debug("Successfully created PDF. Adding to generated artefacts for submission {@submissionId}", context.Bundle.Info.Id);
                
        // The name is the page id, the form token and the local time to the minute, for example
        // p1-t9-<yyyyMMddHHmm>.pdf. Two runs within the same minute for the same page and token
        // get the same name.
        var artefact = context.Bundle.Artefacts.Create($"{context.Page.Id}-{context.Form.Token}-{DateTime.Now:yyyyMMddHHmm}.pdf");
        // The generator id is stored as the artefact's tool, which FormArtefactMember exposes to
        // filters as tool.
        artefact.Info.Tool = generator.Id.ToString();
                
        await using var artefactStream = artefact.Open();
                
        // The stream is rewound so the whole rendered PDF is copied from the start.
        ms.Position = 0;
        await ms.CopyToAsync(artefactStream);
                
        _logger.Information("Generated DFA PDF successfully");
    }
        
    /// <summary>
    /// Render uses the caller's includeAttachments unless the generator is a LegacyPdfGenerator, in
    /// which case IncludeAppendices replaces it.
    /// </summary>
    public async Task Render(IGenerator generator, IBundle bundle, IFormsPage page, Stream target, string userId, bool includeAttachments = false)
    {
        if (generator is not IPdfGenerator pdfGenerator)
        {
            _logger.Debug("Provided generator {@type} doesn't match the strategy.");
            throw new InvalidOperationException();
        }

        if (generator is LegacyPdfGenerator legacy)
        {
            includeAttachments = legacy.IncludeAppendices;
        }

        await _pdfGenerator.RenderForm(bundle, page, target, pdfGenerator, includeAttachments);

        // target must be seekable; it is rewound so the caller can read the PDF from the start.
        target.Position = 0;
    }
}
