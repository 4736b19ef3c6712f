// Stand-in for Aspose.CAD (paid, licence file required, not served for use here), with only the
// members that PriraTor.Toolkits.Aspose.Rendering calls. The licence check stays in force:
// SetLicense accepts no licence. A DWG/DXF/DWF reader and renderer is an engine that no served
// package provides and that is not rebuilt: Image.Load says so. The drawing types hold the plain
// data that the page size calculation reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Aspose.CAD
{
    public class License
    {
        /// <summary>
        /// Any licence name throws in this stub, unlike Aspose.CAD, which applies a valid licence
        /// file that it can find and read.
        /// </summary>
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.CAD: the licence '{licenseName}' is not valid here.");
        }
    }

    public struct SizeF
    {
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        public float Height { get; }
    }

    public enum UnitType
    {
        Inch,
        Millimeter,
        Centimenter,
        Point,
        Pixel
    }

    public abstract class Image : IDisposable
    {
        /// <summary>
        /// Aspose.CAD loads DWG, DXF and DWF drawings here. This stub throws for every stream, so
        /// the drawing types below are never filled by loading.
        /// </summary>
        public static Image Load(Stream stream)
        {
            throw new NotSupportedException("Reading CAD drawings is not part of this stand-in.");
        }

        public void Save(Stream stream, ImageOptionsBase options)
        {
            throw new NotSupportedException("Rendering CAD drawings is not part of this stand-in.");
        }

        public virtual void Dispose()
        {
        }
    }

    public abstract class ImageOptionsBase
    {
    }
}

namespace Aspose.CAD.FileFormats.Cad.CadConsts
{
    public enum CadPlotPaperUnits
    {
        Inch = 0,
        Millimeter = 1,
        Pixel = 2
    }
}

namespace Aspose.CAD.FileFormats.Cad.CadObjects
{
    using Aspose.CAD.FileFormats.Cad.CadConsts;

    public class Cad3DPoint
    {
        public Cad3DPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class CadLayout
    {
        public Cad3DPoint MaxExtents { get; set; }
        public Cad3DPoint MinExtents { get; set; }
        public SizeF PlotPaperSize { get; set; }
        public CadPlotPaperUnits PlotPaperUnits { get; set; }
    }
}

namespace Aspose.CAD.FileFormats.Cad
{
    using Aspose.CAD.FileFormats.Cad.CadObjects;

    /// <summary>Layouts by name; a name that isn't there gives null.</summary>
    public class CadLayoutDictionary
    {
        private readonly Dictionary<string, CadLayout> _layouts = new Dictionary<string, CadLayout>();

        public IEnumerable<string> Keys => _layouts.Keys;

        public CadLayout this[string name]
        {
            get => _layouts.TryGetValue(name, out var layout) ? layout : null;
            set => _layouts[name] = value;
        }
    }

    public class CadImage : Image
    {
        public CadLayoutDictionary Layouts { get; } = new CadLayoutDictionary();
    }

    public class DxfImage : CadImage
    {
    }
}

namespace Aspose.CAD.FileFormats.Dwf
{
    public class DwfPage
    {
        public string Name { get; set; }
        public double PaperWidth { get; set; }
        public double PaperHeight { get; set; }
        public UnitType UnitType { get; set; }
    }

    public class DwfImage : Image
    {
        public List<DwfPage> Pages { get; } = new List<DwfPage>();
    }
}

namespace Aspose.CAD.ImageOptions
{
    public class ResolutionSetting
    {
        public ResolutionSetting(int horizontal, int vertical)
        {
            HorizontalResolution = horizontal;
            VerticalResolution = vertical;
        }

        public int HorizontalResolution { get; }
        public int VerticalResolution { get; }
    }

    public class CadRasterizationOptions
    {
        public bool ContentAsBitmap { get; set; }
        public string[] Layouts { get; set; }
        public float PageWidth { get; set; }
        public float PageHeight { get; set; }
        public UnitType UnitType { get; set; }
    }

    public class PdfOptions : ImageOptionsBase
    {
        public CancellationToken CancellationToken { get; set; }
        public ResolutionSetting ResolutionSettings { get; set; }
        public CadRasterizationOptions VectorRasterizationOptions { get; set; }
    }
}
