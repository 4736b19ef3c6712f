/*
 * Converts a size to points. Inch values go through UnitConverter at 72 and are rounded to whole
 * numbers with halves away from zero, point values pass through unchanged, and any other unit
 * throws ArgumentException.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza;

public class PdfSizeUnitConverter
{
    public PdfSize ConvertToPoints( PdfSize size, PdfUnits units )
    {
        switch( units )
        {
            case PdfUnits.Inch:
            {
                PdfSize pdf_size = new PdfSize
                {
                    Width  = Math.Round( UnitConverter.InchesToPoints(size.Width, 72   ), MidpointRounding.AwayFromZero),
                    Height = Math.Round( UnitConverter.InchesToPoints( size.Height, 72 ), MidpointRounding.AwayFromZero )
                };
                return pdf_size;
            }

            case PdfUnits.Point:
                return size;

            default:
                throw new ArgumentException( $"PDF unit {units} not supported" );
        }
    }
}
