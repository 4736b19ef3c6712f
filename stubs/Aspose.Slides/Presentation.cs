// Stand-in for Aspose.Slides (paid, not served for use here), with only the members Core's PowerPoint import
// renderer and the web app's file conversion runner call. Licences are refused, as for the other Aspose
// stand-ins. A presentation is opened and its slides counted for real through DocumentFormat.OpenXml (.pptx
// family). Saving as PDF writes one page of the slide size for each slide with the slide's text, paragraph
// by paragraph (no shapes, pictures or positions), laid out by MigraDocCore; the older binary .ppt format and
// rendering a slide as a picture are the real library's engine, which is not rebuilt: those say so.
using System;
using System.IO;
using System.Linq;
using Aspose.Slides.Export;
using DocumentFormat.OpenXml.Packaging;

namespace Aspose.Slides
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Slides: the licence '{licenseName}' is not valid here.");
        }

        public void SetLicense(System.IO.Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.Slides: the licence given as a stream is not valid here.");
        }
    }

    public class Presentation : IDisposable
    {
        // The presentation package as read, for saving.
        private readonly byte[] _content;

        public Presentation(string fileName)
        {
            using var stream = File.OpenRead(fileName);
            SlideCount = Count(stream, fileName);
            _content = File.ReadAllBytes(fileName);
        }

        public Presentation(Stream stream)
        {
            SlideCount = Count(stream, "the stream");
            stream.Position = 0;
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            _content = copy.ToArray();
            stream.Position = 0;
        }

        private static int Count(Stream stream, string fileName)
        {
            if (stream.Length > 4 && stream.ReadByte() == 0x50 && stream.ReadByte() == 0x4B)
            {
                stream.Position = 0;
                using var package = PresentationDocument.Open(stream, false);
                return package.PresentationPart?.SlideParts.Count() ?? throw new InvalidDataException($"'{fileName}' holds no presentation.");
            }
            return 0;
        }

        public int SlideCount { get; }

        /// <summary>The slides, by position.</summary>
        public ISlideCollection Slides => new SlideCollection(SlideCount);

        public void Save(string fileName, SaveFormat format, PdfOptions options)
        {
            using var stream = File.Create(fileName);
            Save(stream, format);
        }

        public void Save(Stream stream, SaveFormat format)
        {
            bool package = _content.Length > 4 && _content[0] == 0x50 && _content[1] == 0x4B;
            if (format != SaveFormat.Pdf || !package)
            {
                throw new NotSupportedException($"Aspose.Slides: rendering slides as {format} is the rendering engine of the real library, which is not available here.");
            }
            WritePdf(stream);
        }

        /// <summary>One page of the slide size for each slide, in the presentation's order, with its text.</summary>
        private void WritePdf(Stream output)
        {
            using var input = new MemoryStream(_content, false);
            using var package = PresentationDocument.Open(input, false);
            var part = package.PresentationPart!;
            var size = part.Presentation?.SlideSize;
            // English Metric Units: 12700 to a point; 10 x 7.5 inches when the presentation gives no size.
            double width = size?.Cx?.Value > 0 ? size.Cx.Value / 12700.0 : 720;
            double height = size?.Cy?.Value > 0 ? size.Cy.Value / 12700.0 : 540;

            var document = new MigraDocCore.DocumentObjectModel.Document();
            var slideIds = part.Presentation?.SlideIdList?.Elements<DocumentFormat.OpenXml.Presentation.SlideId>() ?? Enumerable.Empty<DocumentFormat.OpenXml.Presentation.SlideId>();
            foreach (var slideId in slideIds)
            {
                var section = document.AddSection();
                section.PageSetup.PageWidth = MigraDocCore.DocumentObjectModel.Unit.FromPoint(width);
                section.PageSetup.PageHeight = MigraDocCore.DocumentObjectModel.Unit.FromPoint(height);
                section.PageSetup.LeftMargin = section.PageSetup.RightMargin = MigraDocCore.DocumentObjectModel.Unit.FromPoint(36);
                section.PageSetup.TopMargin = section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromPoint(36);
                if (part.GetPartById(slideId.RelationshipId!) is not SlidePart slide)
                {
                    continue;
                }
                foreach (var paragraph in slide.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>())
                {
                    var text = string.Concat(paragraph.Descendants<DocumentFormat.OpenXml.Drawing.Text>().Select(t => t.Text));
                    if (text.Length > 0)
                    {
                        section.AddParagraph(text);
                    }
                }
            }
            if (document.Sections.Count == 0)
            {
                document.AddSection();
            }
            var renderer = new MigraDocCore.Rendering.PdfDocumentRenderer(true) { Document = document };
            renderer.RenderDocument();
            renderer.PdfDocument.Save(output, false);
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Slides
{
    public interface ISlide
    {
        System.Drawing.Image GetThumbnail(float scaleX, float scaleY);
    }

    public interface ISlideCollection
    {
        ISlide this[int index] { get; }
        int Count { get; }
    }

    internal class SlideCollection : ISlideCollection
    {
        private readonly int _count;

        public SlideCollection(int count)
        {
            _count = count;
        }

        public int Count => _count;

        public ISlide this[int index] =>
            index >= 0 && index < _count ? new Slide() : throw new ArgumentOutOfRangeException(nameof(index));
    }

    internal class Slide : ISlide
    {
        public System.Drawing.Image GetThumbnail(float scaleX, float scaleY)
        {
            throw new NotSupportedException("Aspose.Slides: rendering a slide is the rendering engine of the real library, which is not available here.");
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf,
        Pptx
    }

    public enum PdfCompliance
    {
        Pdf15,
        Pdf16,
        PdfA1b
    }

    public class PdfOptions
    {
        public PdfCompliance Compliance { get; set; }
    }
}
