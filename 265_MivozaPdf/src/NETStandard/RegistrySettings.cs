/*
 * Holds one barcode symbol's pattern: its character, the check value used in checksums, and a run
 * of element widths in modules, which GetWidth totals.
 */
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard;

internal class RegistrySettings
{
    #region RegistrySettings Members

    protected char symbol;
    protected int checkValue;
    protected byte[] barSequence;

    internal RegistrySettings() { }

    internal RegistrySettings(char symbol, int checkValue, byte[] barSequence)
    {
        this.symbol = symbol;
        this.checkValue = checkValue;
        this.barSequence = barSequence;
    }
    #endregion

    #region RegistrySettings Properties

    internal char Symbol { get => symbol; set => symbol = value; }

    internal int CheckValue { get => checkValue; set => checkValue = value; }

    /// <summary>
    /// Pdf1DBarcode.DrawSymbol draws even indices as bars and odd indices as spaces.
    /// </summary>
    internal byte[] BarSequence { get => barSequence; set => barSequence = value; }

    #endregion

    /// <summary>
    /// With ratio 1 the width is the sum of the elements. Otherwise each element wider than 1
    /// counts as ratio and every other element as 1, so {1, 2, 1} at ratio 2.5 gives 4.5.
    /// </summary>
    internal virtual double GetWidth(double ratio)
    {
        double retVal = 0.0;

        if (barSequence != null)
        {
            if (ratio == 1)
            {
                for (int index0 = 0; index0 < barSequence.Length; index0++)
                    retVal += barSequence[index0];
            }
            else
            {
                for (int index0 = 0; index0 < barSequence.Length; index0++)
                {
                    if (barSequence[index0] > 1)
                        retVal += (ratio * 1.0);
                    else
                        retVal += 1.0;
                }
            }
        }

        return retVal;
    }

}

/// <summary>
/// Its width ignores both ratio and the element values: n elements give 2n − 1, so 5 elements give
/// 9.
/// </summary>
internal class LineDictionary : RegistrySettings
{
    #region LineDictionary Members

    internal LineDictionary() { }

    internal LineDictionary(char symbol, int checkValue, byte[] barSequence) : base(symbol, checkValue, barSequence) { }

    #endregion

    internal override double GetWidth(double ratio)
    {
        double retVal = 0;
        if (barSequence != null)
            retVal = barSequence.Length * 2 - 1;

        return retVal;
    }
}
