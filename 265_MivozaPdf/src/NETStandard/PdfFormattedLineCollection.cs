/*
 * Ordered list of laid-out lines; Height is the plain sum of line heights, without paragraph
 * spacing or line-spacing modes.
 */
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.NETStandard;

internal class PdfFormattedLineCollection : Collection<PdfFormattedLine>
{
    #region constructors

    internal PdfFormattedLineCollection()
    {
    }

    #endregion constructors

    #region properties

    internal double Height
    {
        get
        {
            double height = 0;
            for (int i = 0; i < Count; i++)
            {
                height += this[i].Height;
            }
            return height;
        }
    }

    #endregion properties
}
