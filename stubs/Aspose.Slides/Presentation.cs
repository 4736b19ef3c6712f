// Stand-in for Aspose.Slides (paid, not served for use here), with only the members Core's PowerPoint import
// renderer calls. Licences are refused, as for the other Aspose stand-ins. A presentation is opened and its
// slides counted for real through DocumentFormat.OpenXml (.pptx family); rendering slides to PDF is the real
// library's rendering engine, which is not rebuilt: Save says so.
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
        public Presentation(string fileName)
        {
            using var stream = File.OpenRead(fileName);
            SlideCount = Count(stream, fileName);
        }

        public Presentation(Stream stream)
        {
            SlideCount = Count(stream, "the stream");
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
            throw new NotSupportedException($"Aspose.Slides: rendering slides as {format} is the rendering engine of the real library, which is not available here.");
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
