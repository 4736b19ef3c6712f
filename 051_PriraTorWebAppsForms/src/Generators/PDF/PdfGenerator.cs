// Written for the build: the form renderer that PdfGeneratorStrategy lays a form out with (it was not shipped). A form
// is drawn as its page's name and, field by field in the page's order, each field's label and the value the form's
// metadata holds for it (an image field's stored image, a signature's drawn image), then the metadata no field names
// where the generator asks for it, and the form's attachments as appendices (a PDF's pages, an image on a page of its
// own, any other file by name). The generator's field selection picks the fields: those it includes (all when it
// names none), less those it excludes. The PDF is made with PdfPig in its standard Helvetica font.
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using IPdfGenerator = PriraTor.WebApps.Administration.Pages.Forms.Generator.IPdfGenerator;

namespace PriraTor.WebApps.Forms.Generators.PDF;

public class PdfGenerator
{
    private const double Margin = 50;
    private const double FontSize = 10;
    private const double LineHeight = 14;
    private const int LineLength = 95;
    private const double PageWidth = 595;
    private const double PageHeight = 842;

    private readonly IImageFieldRepository _imageFieldRepository;

    public PdfGenerator(IImageFieldRepository imageFieldRepository)
    {
        _imageFieldRepository = imageFieldRepository;
    }

    public async Task RenderForm(IBundle bundle, IFormsPage page, Stream target, IPdfGenerator generator, bool includeAppendices)
    {
        var document = new Layout(new PdfDocumentBuilder());
        document.Line(page.Name ?? page.Id, 16, bold: true);
        document.Space();

        var metadata = bundle.Metadata;
        var fields = (page.Fields ?? Enumerable.Empty<Field>()).Where(f => selected(f.FieldName, generator)).ToList();
        foreach (var field in fields)
        {
            if (field.Hidden)
                continue;

            document.Line(field.DisplayName ?? field.FieldName, FontSize, bold: true);
            if (field is ImageField image && Guid.TryParse(image.ImageId, out var imageId))
                document.Image(await readImage(imageId));
            else if (field.FieldName != null && metadata?[field.FieldName] is { } item)
            {
                var value = valueOf(item);
                if (field is SignatureField && drawnImage(value) is { } signature)
                    document.Image(signature);
                else
                    document.Text(value);
            }
            document.Space();
        }

        if (generator.IncludeUnmatchedMetadata && metadata != null)
        {
            var named = fields.Select(f => f.FieldName).Where(n => n != null).ToHashSet();
            foreach (var item in metadata.Where(i => !named.Contains(i.Id) && selected(i.Id, generator)))
            {
                document.Line(item.Name ?? item.Id, FontSize, bold: true);
                document.Text(valueOf(item));
                document.Space();
            }
        }

        if (includeAppendices)
        {
            foreach (var attachment in bundle.Attachments)
                await appendix(document, attachment);
        }

        var pdf = document.Builder.Build();
        await target.WriteAsync(pdf);
        // Rewound for the caller, which copies the form's PDF on from the stream (PdfGeneratorStrategy.Generate).
        target.Position = 0;
    }

    private static bool selected(string name, IPdfGenerator generator)
    {
        var include = generator.Selection?.Include?.ToList() ?? new List<string>();
        var exclude = generator.Selection?.Exclude ?? Enumerable.Empty<string>();
        return (include.Count == 0 || include.Contains(name)) && !exclude.Contains(name);
    }

    private static string valueOf(IMetaDataItem item) => item switch
    {
        SingleMetadataItem single => single.DisplayValue ?? single.Value ?? "",
        MultipleMetadataItem multiple => string.Join(", ", multiple.Values.Select(v => v.Value)),
        _ => ""
    };

    /// <summary>A signature drawn on the form is kept as an image data URL.</summary>
    private static (byte[] Data, string Mime)? drawnImage(string value)
    {
        foreach (var mime in new[] { "image/png", "image/jpeg" })
        {
            var prefix = $"data:{mime};base64,";
            if (value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                try { return (Convert.FromBase64String(value[prefix.Length..]), mime); }
                catch (FormatException) { return null; }
            }
        }
        return null;
    }

    private async Task<(byte[] Data, string Mime)?> readImage(Guid id)
    {
        var details = await _imageFieldRepository.GetDetails(id);
        if (details == null)
            return null;
        using var data = new MemoryStream();
        await _imageFieldRepository.Read(id, data);
        return (data.ToArray(), details.Mime);
    }

    private static async Task appendix(Layout document, IAttachment attachment)
    {
        byte[] data;
        await using (var stream = attachment.Open())
        using (var copy = new MemoryStream())
        {
            await stream.CopyToAsync(copy);
            data = copy.ToArray();
        }

        var name = attachment.Info.Name ?? attachment.Info.Id;
        var extension = Path.GetExtension(name).ToLowerInvariant();
        if (extension == ".pdf")
        {
            using var appended = UglyToad.PdfPig.PdfDocument.Open(data);
            for (var number = 1; number <= appended.NumberOfPages; number++)
                document.Builder.AddPage(appended, number);
            document.Page = null;
        }
        else if (extension is ".png" or ".jpg" or ".jpeg")
        {
            document.NewPage();
            document.Line(name, FontSize, bold: true);
            document.Image((data, extension == ".png" ? "image/png" : "image/jpeg"), fullPage: true);
            document.Page = null;
        }
        else
        {
            document.Line("Attachment: " + name, FontSize, bold: false);
        }
    }

    /// <summary>Lines of text and images down A4 pages, a new page where one is full.</summary>
    private sealed class Layout
    {
        private readonly PdfDocumentBuilder.AddedFont _font;
        private readonly PdfDocumentBuilder.AddedFont _bold;
        private double _y;

        public Layout(PdfDocumentBuilder builder)
        {
            Builder = builder;
            _font = builder.AddStandard14Font(Standard14Font.Helvetica);
            _bold = builder.AddStandard14Font(Standard14Font.HelveticaBold);
        }

        public PdfDocumentBuilder Builder { get; }

        public PdfPageBuilder Page { get; set; }

        public void NewPage()
        {
            Page = Builder.AddPage(PageSize.A4);
            _y = PageHeight - Margin;
        }

        public void Line(string text, double size, bool bold)
        {
            room(size + 4);
            Page.AddText(printable(text), size, new PdfPoint(Margin, _y - size), bold ? _bold : _font);
            _y -= size + 4;
        }

        public void Text(string value)
        {
            foreach (var line in (value ?? "").Replace("\r", "").Split('\n'))
                for (var start = 0; start == 0 || start < line.Length; start += LineLength)
                    Line(line.Length > start ? line.Substring(start, Math.Min(LineLength, line.Length - start)) : "", FontSize, bold: false);
        }

        public void Space() => _y -= LineHeight / 2;

        public void Image((byte[] Data, string Mime)? image, bool fullPage = false)
        {
            if (image is not { } picture)
                return;
            var width = PageWidth - 2 * Margin;
            var height = fullPage ? _y - Margin : Math.Min(150, width / 2);
            room(height);
            var place = new PdfRectangle(Margin, _y - height, Margin + width, _y);
            if (picture.Mime == "image/png")
                Page.AddPng(picture.Data, place);
            else
                Page.AddJpeg(picture.Data, place);
            _y -= height + 4;
        }

        private void room(double height)
        {
            if (Page == null || _y - height < Margin)
                NewPage();
        }

        /// <summary>The standard font writes the Latin-1 characters; others are written as "?".</summary>
        private static string printable(string text) =>
            new((text ?? "").Select(c => c is >= ' ' and <= '~' or >= '\u00a0' and <= '\u00ff' ? c : '?').ToArray());
    }
}
