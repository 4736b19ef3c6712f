/*
 * Lays out and draws one-dimensional barcodes in which each symbol character maps to a
 * RegistrySettings entry listing element widths in modules. Subclasses fill allowedSymbols, the
 * start and stop symbols and symbolPatterns in Initialize, and may add check symbols through
 * GetCheckSumSymbols. GetBarcodeSymbols builds the full symbol string, and GetBarcodeWidth counts
 * its modules. Width and Render scale those modules by xDimension. Render fills the background,
 * draws each symbol with DrawSymbol from left to right, then passes the human-readable text from
 * GetBarcodeText to the drawing helper.
 */
using Mivoza.Pdf.NETStandard;
using System.Collections.Generic;
namespace Mivoza.Pdf.Graphics;
/// <summary>
/// Represents base class for one dimension barcodes.
/// </summary>
public abstract partial class Pdf1DBarcode : PdfBarcode
{
    #region Pdf1DBarcode Members

    /// <summary>
    /// Amount taken off each bar, in drawing units rather than modules. DrawSymbol keeps the
    /// shortened bar centred in its slot and skips any bar it would shrink to zero or less.
    /// </summary>
    protected double barWidthReduction;
    protected bool enableCheckSum;
    protected PdfFont font;
    protected PdfBarcodeTextPosition barcodeTextPosition;
    protected bool showCheckSum;
    protected bool showStartStopCharacters;

    /// <summary>
    /// Allowed data lengths. Null accepts any length; otherwise ValidateData needs the length to
    /// equal one of the entries.
    /// </summary>
    protected int[] requiredLength;
    /// <summary>
    /// char.MinValue means there is no start symbol, and GetBarcodeSymbols then adds nothing;
    /// stopSymbol follows the same rule.
    /// </summary>
    protected char startSymbol;
    protected char stopSymbol;
    /// <summary>
    /// Space between neighbouring symbols, in modules. GetBarcodeWidth adds it only between
    /// symbols, and Render scales it by xDimension.
    /// </summary>
    protected double intercharacterGapSize;
    /// <summary>
    /// Every data character must appear in this string. With the empty default, ValidateData
    /// rejects all non-empty data until Initialize sets it.
    /// </summary>
    protected string allowedSymbols;
    /// <summary>
    /// Keyed by symbol character. DrawSymbol indexes it directly, so a symbol with no entry throws
    /// KeyNotFoundException there, while GetSymbolWidth counts that symbol as zero width.
    /// </summary>
    internal Dictionary<char, RegistrySettings> symbolPatterns;

    /// <summary>
    /// Initializes new instance of the <see cref="Pdf1DBarcode"/> class.
    /// </summary>
    public Pdf1DBarcode()
    {
        enableCheckSum = false;
        xDimension = 0.864f;
        font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
        barcodeTextPosition = PdfBarcodeTextPosition.Bottom;
        showCheckSum = false;
        showStartStopCharacters = true;
        intercharacterGapSize = 1;
        // Left and right quiet zones become 2 modules; top and bottom keep the 3 set by the base
        // constructor.
        QuietZones.Left = QuietZones.Right = 2;
        requiredLength = null;
        startSymbol = char.MinValue;
        stopSymbol = char.MinValue;
        allowedSymbols = "";
        symbolPatterns = new Dictionary<char, RegistrySettings>();

        barWidthReduction = 0.0;

        // Runs last so that a subclass override replaces the defaults above. Because it is a
        // virtual call from a base constructor, the override runs before the subclass's own
        // constructor body and may rely only on fields already set here.
        Initialize();
    }

    /// <summary>
    /// Initializes new instance of the <see cref="Pdf1DBarcode"/> class.
    /// </summary>
    /// <param name="data">The barcode data.</param>
    public Pdf1DBarcode(string data) : this()
    {
        // this() has already run Initialize, so the Data setter's ValidateData checks against the
        // subclass's allowed symbols and lengths.
        Data = data;
    }

    #endregion

    #region Pdf1DBarcode Properties

    /// <summary>
    /// Gets or sets width reduction of barcode's bar.
    /// </summary>
    public double BarWidthReduction { get => barWidthReduction; set => barWidthReduction = value; }

    /// <summary>
    /// Gets or sets barcode check sum.
    /// </summary>
    public bool EnableCheckSum { get => enableCheckSum; set => enableCheckSum = value; }

    /// <summary>
    /// Gets or sets barcode text font.
    /// </summary>
    public PdfFont Font { get => font; set => font = value; }

    /// <summary>
    /// Gets or sets barcode text location.
    /// </summary>
    public PdfBarcodeTextPosition BarcodeTextPosition { get => barcodeTextPosition; set => barcodeTextPosition = value; }

    /// <summary>
    /// Gets or sets whether barcode text should include check symbol.
    /// </summary>
    public bool ShowCheckSum { get => showCheckSum; set => showCheckSum = value; }

    internal int[] RequiredLength { get => requiredLength; set => requiredLength = value; }

    internal char StartSymbol { get => startSymbol; set => startSymbol = value; }

    internal char StopSymbol { get => stopSymbol; set => stopSymbol = value; }

    internal double IntercharacterGapSize { get => intercharacterGapSize; set => intercharacterGapSize = value; }

    internal string AllowedSymbols { get => allowedSymbols; set => allowedSymbols = value; }

    internal Dictionary<char, RegistrySettings> SymbolPatterns { get => symbolPatterns; set => symbolPatterns = value; }

    #endregion

    #region Pdf1DBarcode Overrides

    /// <summary>
    /// Subclasses fill their symbol tables here; the base leaves every default in place.
    /// </summary>
    protected override void Initialize() { }

    protected override double GetActualWidth()
    {
        // Module count including the quiet zones, times xDimension, gives drawing units; for
        // example, 35 modules at 0.864 give 30.24.
        return GetBarcodeWidth() * xDimension;
    }

    protected override double GetActualHeight()
    {
        // With the defaults this is 50 + (3 + 3) × 0.864 = 55.184, and Bottom text in 10-point
        // Helvetica brings it to 65.184. Embedded and None text positions add no height.
        double retVal = yDimension;
        retVal += (ChangeStub + FreeDialog) * xDimension;
        if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
            if (font != null)
                retVal += font.Size;

        return retVal;
    }

    protected internal override bool ValidateData(string rawData)
    {
        // Null or empty data passes, so a barcode with no data never throws here.
        if (rawData == null || rawData.Length == 0)
            return true;

        for (int index0 = 0; index0 < rawData.Length; index0++)
            if (allowedSymbols.IndexOf(rawData[index0]) == -1)
                return false;

        if (requiredLength != null)
        {
            for (int index0 = 0; index0 < requiredLength.Length; index0++)
                if (rawData.Length == requiredLength[index0])
                    return true;

            return false;
        }

        return true;
    }

    protected internal override void Render()
    {
        string symbols = GetBarcodeSymbols();
        double barcodeWidth = GetBarcodeWidth() * xDimension;

        // A zero width, such as no symbols together with zero left and right quiet zones, draws
        // nothing at all, not even the background.
        if (barcodeWidth == 0)
            return;

        double actualBarcodeTextWidth = 0.0;
        double barcodeTextFontHeight = 0.0;

        // Height already includes the quiet zones and the text height, so the background fill
        // covers the whole barcode.
        double actualBarcodeHeight = Height;
        double actualBarcodeWidth = Width;

        // Bars start below the top quiet zone, measured from the vertical origin windowID.
        double top = windowID + ChangeStub * xDimension;

        string barcodeText = GetBarcodeText();

        if (barcodeTextPosition != PdfBarcodeTextPosition.None && font != null)
        {
            actualBarcodeTextWidth = font.GetTextWidth(barcodeText);
            barcodeTextFontHeight = font.Size;
        }

        if (backgroundColor != null)
            variableAvailable.ExtractProcess(left, windowID, actualBarcodeWidth, actualBarcodeHeight, backgroundColor);

        // From here on, actualBarcodeHeight is the area inside the top and bottom quiet zones,
        // which the bars and the text share.
        actualBarcodeHeight -= (ChangeStub + FreeDialog) * xDimension;

        double verticalArea = actualBarcodeHeight;
        if (barcodeTextPosition != PdfBarcodeTextPosition.None)
        {
            if (barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.Bottom)
            {
                // Top and Bottom text take the font height plus one unit away from the bars, and
                // Top also moves the start of the bars down by that amount. Embedded positions
                // keep the bars at full height.
                verticalArea = actualBarcodeHeight - barcodeTextFontHeight - 1;
                if (barcodeTextPosition == PdfBarcodeTextPosition.Top)
                    top = top + barcodeTextFontHeight + 1;
            }
        }

        // symbolLeft is an offset from left in drawing units; DrawSymbol adds left itself.
        double symbolLeft = EditToolbox * xDimension;

        for (int index0 = 0; index0 < symbols.Length; index0++)
        {
            double symbolWidth = DrawSymbol(symbols[index0], symbolLeft, top, verticalArea, xDimension);
            // Advances by the drawn width plus the scaled gap, which matches the gap count in
            // GetBarcodeWidth.
            symbolLeft = symbolLeft + symbolWidth + intercharacterGapSize * xDimension;
        }

        if (barcodeTextPosition != PdfBarcodeTextPosition.None && font != null)
        {
            // Top and TopEmbedded align the text to the top of the inner area; all other positions
            // align it to the bottom.
            PdfStringVerticalAlign textVAlign = ((barcodeTextPosition == PdfBarcodeTextPosition.Top || barcodeTextPosition == PdfBarcodeTextPosition.TopEmbedded) ? PdfStringVerticalAlign.Top : PdfStringVerticalAlign.Bottom);
            variableAvailable.DeleteBuilder(barcodeText, font, this.left, windowID + ChangeStub * xDimension, barcodeWidth, actualBarcodeHeight, actualBarcodeTextWidth, textVAlign, textColor, backgroundColor);
        }
    }

    internal override double DrawSymbol(char symbol, double x, double y, double height, double moduleWidth)
    {
        RegistrySettings charInfo = symbolPatterns[symbol];
        double startX = x;
        x = left + x;

        if (charInfo != null)
        {
            for (int index0 = 0; index0 < charInfo.BarSequence.Length; index0++)
            {
                // Even indices are bars and odd indices are spaces. With moduleWidth 0.864 and a
                // reduction of 0.2, a 2-module bar is drawn 1.528 wide starting 0.1 in, and x
                // still advances the full 1.728.
                if (index0 % 2 == 0 && charInfo.BarSequence[index0] * moduleWidth - barWidthReduction > 0)
                    variableAvailable.ExtractProcess(x + barWidthReduction / 2, y, charInfo.BarSequence[index0] * moduleWidth - barWidthReduction, height, barColor);
                x += charInfo.BarSequence[index0] * moduleWidth;
            }
        }

        // Returns the width covered, in drawing units, measured from the offset that was passed
        // in.
        return x - left - startX;
    }

    internal virtual double GetSymbolWidth(char symbol)
    {
        double retVal = 0;
        if (symbolPatterns.ContainsKey(symbol))
            retVal = symbolPatterns[symbol].GetWidth(1);

        return retVal;
    }

    protected internal virtual double GetBarcodeWidth()
    {
        // Counts modules: the left quiet zone, each symbol, one gap between neighbours and the
        // right quiet zone. Four 7-module symbols with gap 1 and quiet zones of 2 give 2 + 28 + 3
        // + 2 = 35.
        double retVal = EditToolbox;

        string symbols = GetBarcodeSymbols();
        for (int index0 = 0; index0 < symbols.Length; index0++)
        {
            retVal += GetSymbolWidth(symbols[index0]);
            if (index0 != symbols.Length - 1)
                retVal += intercharacterGapSize;
        }

        retVal += SearchTextFile;

        return retVal;
    }

    protected char GetSymbolByValue(int checkValue)
    {
        // Returns the first entry met whose CheckValue matches, or '\0' when none matches.
        foreach (KeyValuePair<char, RegistrySettings> kvp in symbolPatterns)
            if (kvp.Value.CheckValue == checkValue)
                return kvp.Value.Symbol;

        return '\0';
    }

    /// <summary>
    /// Null means the symbology has no check symbols.
    /// </summary>
    protected internal virtual char[] GetCheckSumSymbols() { return null; }

    protected virtual string GetBarcodeSymbols()
    {
        char[] checkSumSymbols = null;
        string checkSumString = "";

        checkSumSymbols = GetCheckSumSymbols();
        if (checkSumSymbols != null)
        {
            for (int index0 = 0; index0 < checkSumSymbols.Length; index0++)
                checkSumString += checkSumSymbols[index0];
        }

        string startSymbolString = (startSymbol != char.MinValue && showStartStopCharacters) ? new string(startSymbol, 1) : "";
        string stopSymbolString = (stopSymbol != char.MinValue && showStartStopCharacters) ? new string(stopSymbol, 1) : "";

        // Order is start, encoded data, check symbols, stop. The check symbols are recomputed on
        // every call.
        return startSymbolString + GetDataToEncode(data) + checkSumString + stopSymbolString;
    }

    protected virtual string GetBarcodeText()
    {
        // Shows the raw data rather than GetDataToEncode's output, and never the start or stop
        // symbols. Check symbols are appended only when showCheckSum is set.
        string retVal = data;
        char[] checkSumSymbols = GetCheckSumSymbols();
        if (showCheckSum && checkSumSymbols != null)
        {
            for (int index0 = 0; index0 < checkSumSymbols.Length; index0++)
                retVal += checkSumSymbols[index0];
        }

        return retVal;
    }

    /// <summary>
    /// Hook for subclasses that change the data before lookup; the base encodes it unchanged.
    /// </summary>
    protected virtual string GetDataToEncode(string originalData) { return originalData; }

    #endregion
}
