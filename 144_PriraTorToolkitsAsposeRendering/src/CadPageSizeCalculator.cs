using Aspose.CAD;
using Aspose.CAD.FileFormats.Cad.CadConsts;
using Aspose.CAD.FileFormats.Cad.CadObjects;
using CadSize = Aspose.CAD.SizeF;
using PriraTor.Drawing;

namespace PriraTor.Toolkits.Aspose.Rendering;

/// <summary>
/// Handles the complexities around calculation of the paper size for a given layout.
/// </summary>
internal class CadPageSizeCalculator
{
   private const double EPSILON = 0.00001;
   private const double DPI = 300.0;

   /// <summary>
   /// Computes the size of the layout sheet in inches.
   /// </summary>
   /// <exception cref="System.NotSupportedException"></exception>
   public CadSize CalculateSizeInInches(CadLayout layout)
   {
      // Empty or unset extents cannot give a page size, so the layout's plot paper size is used
      // instead, always read as millimetres whatever its stated units.
      if(ExtentsTooSmall(layout.MaxExtents, layout.MinExtents))
      {
         return ConvertSizeToInches(
             width: layout.PlotPaperSize.Width,
             height: layout.PlotPaperSize.Height,
             units: CadPlotPaperUnits.Millimeter);
      }

      // The page is the drawing's bounding box, so its size is in whatever units the layout plots
      // in, converted below.
      double width = layout.MaxExtents.X - layout.MinExtents.X;
      double height = layout.MaxExtents.Y - layout.MinExtents.Y;
      return ConvertSizeToInches(width, height, layout.PlotPaperUnits);
   }

   /// <summary>
   /// Detects whether the extents provided are effectively zero length in one or more dimensions. 
   /// </summary>
   private static bool ExtentsTooSmall(Cad3DPoint max_extents, Cad3DPoint min_extents)
   {
      // Three cases count as unusable: a maximum at the origin in both axes, a maximum of -1E+20
      // in either axis, or a minimum of +1E+20 in either axis.
      if ((Math.Abs(max_extents.Y) < EPSILON && Math.Abs(max_extents.X) < EPSILON) ||
          (Math.Abs(max_extents.Y + 1E+20) < EPSILON || Math.Abs(max_extents.X + 1E+20) < EPSILON) ||
          (Math.Abs(min_extents.Y - 1E+20) < EPSILON || Math.Abs(min_extents.X - 1E+20) < EPSILON))
      {
         return true;
      }

      return false;
   }

   /// <summary>
   /// Converts a size with the given units into inches.
   /// </summary>
   /// <exception cref="System.NotSupportedException"></exception>
   private static CadSize ConvertSizeToInches(double width, double height, CadPlotPaperUnits units)
   {
      switch(units)
      {
         case CadPlotPaperUnits.Inch:
            // Single-precision is needed by SizeF, so very large values lose precision here.
            return new CadSize(Convert.ToSingle(width), Convert.ToSingle(height));

         case CadPlotPaperUnits.Millimeter:
            return new CadSize(
                Convert.ToSingle(UnitConverter.MillimetresToInches(width)),
                Convert.ToSingle(UnitConverter.MillimetresToInches(height)));

         case CadPlotPaperUnits.Pixel:
            // Pixel sizes assume 300 per inch, so 3000 pixels gives a 10 inch side.
            return new CadSize(
                Convert.ToSingle(width / DPI),
                Convert.ToSingle(height / DPI));

         default:
            // Any other unit stops the render rather than guessing a scale.
            throw new System.NotSupportedException($"PlotPaperUnits {units} is not supported");
      }
   }
}
