using System;
using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.Graphics;
/// <summary>
/// Represents base class for all PDF barcodes.
/// </summary>
public abstract partial class PdfBarcode
{
    #region PdfBarcode Members

    /// <summary>
    /// Drawing calls go through variableAvailable.ExtractProcess and DeleteBuilder; Graphics
    /// reads and writes its Graphics.
    /// </summary>
    internal AspectTable variableAvailable;
    protected PdfColor backgroundColor;
    protected PdfColor barColor;
    protected PdfColor textColor;
    protected string data;
    PdfBarcodeQuietZones quietZones;

    protected double xDimension; // Gets or sets width representation of basic bar module.
    protected double yDimension; // Gets or sets height representation of basic bar module.

    internal PdfGraphics Graphics { get => variableAvailable.Graphics; set => variableAvailable.Graphics = value; }

    /// <summary>
    /// Quiet zones are stored in modules, so callers multiply them by xDimension to get drawing
    /// units.
    /// </summary>
    internal double EditToolbox => quietZones.Left;
    internal double SearchTextFile => quietZones.Right;
    internal double ChangeStub => quietZones.Top;
    internal double FreeDialog => quietZones.Bottom;

    /// <summary>
    /// left and windowID are the barcode's horizontal and vertical origin, used by Render.
    /// </summary>
    protected double left;
    internal double DeployResource { get => left; set => left = value; }

    internal double windowID;
    internal double AttachSymbol { get => windowID; set => windowID = value; }


    /// <summary>
    /// Initializes new instance of the <see cref="PdfBarcode"/> class.
    /// </summary>
    public PdfBarcode()
    {
        backgroundColor = new PdfRgbColor(255, 255, 255);
        barColor = new PdfRgbColor(0, 0, 0);
        textColor = new PdfRgbColor(0, 0, 0);

        variableAvailable = new AspectTable();

        xDimension = 0.864;
        yDimension = 50;

        quietZones = new PdfBarcodeQuietZones();
        // Pdf1DBarcode later narrows the left and right zones to 2.
        quietZones.Left = quietZones.Right = quietZones.Top = quietZones.Bottom = 3;
    }

    #endregion

    #region PdfBarcode Properites

    /// <summary>
    /// Gets barcode width.
    /// </summary>
    public double Width => GetActualWidth();

    /// <summary>
    /// Gets barcode height.
    /// </summary>
    public double Height => GetActualHeight();

    /// <summary>
    /// Gets or sets barcode background color.
    /// </summary>
    public PdfColor BackgroundColor { get => backgroundColor; set => backgroundColor = value; }

    /// <summary>
    /// Gets or sets barcode bar color.
    /// </summary>
    public PdfColor BarColor { get => barColor; set => barColor = value; }

    /// <summary>
    /// Gets or sets barcode text color.
    /// </summary>
    public PdfColor TextColor { get => textColor; set => textColor = value; }

    /// <summary>
    /// Gets or sets barcode data.
    /// </summary>
    public string Data
    {
        get => data;
        set
        {
            // A rejected value throws, and the previous data stays in place.
            if (!ValidateData(value))
                throw new ArgumentOutOfRangeException("Data", "Unsupported characters in barcode data or invalid data length.");

            data = value;
        }
    }

    /// <summary>
    /// Gets barcode quiet zones.
    /// </summary>
    public PdfBarcodeQuietZones QuietZones => quietZones;

    /// <summary>
    /// Gets or sets barcode horizontal dimension.
    /// </summary>
    public double XDimension
    {
        get => xDimension;
        set
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException("XDimension", "XDimension cannot be less than or equal to zero.");

            xDimension = value;
        }
    }

    /// <summary>
    /// Gets or sets barcode vertical dimension.
    /// </summary>
    public virtual double YDimension
    {
        get => yDimension;
        set
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException("YDimension", "YDimension cannot be less than or equal to zero.");

            yDimension = value;
        }
    }

    #endregion

    #region PdfBarcode Virtual Members

    protected virtual void Initialize() { }

    protected virtual double GetActualWidth()
    {
        return 0;
    }

    protected virtual double GetActualHeight()
    {
        return 0;
    }

    protected internal virtual bool ValidateData(string rawData)
    {
        return true;
    }

    protected internal virtual void Render() { }

    #endregion

    #region PdfBarcode Internal Members

    /// <summary>
    /// Draws one symbol and returns its width. The base draws nothing and returns 0.
    /// </summary>
    internal virtual double DrawSymbol(char symbol, double x, double y, double height, double moduleWidth)
    {
        return 0;
    }

    /// <summary>
    /// Alternates bar and space for each width, starting with a bar when evenIsBar is true. Only
    /// bars are passed to variableAvailable.ExtractProcess. Returns the total width, e.g. {2, 1, 3}
    /// at barWidth 0.5 gives 3.0.
    /// </summary>
    protected internal double RenderBars(byte[] bars, double left, double top, double barWidth, double barHeight, bool evenIsBar)
    {
        double startX = left;

        bool isBar = evenIsBar;
        for (int index = 0; index < bars.Length; index++)
        {
            if (isBar)
                variableAvailable.ExtractProcess(left, top, bars[index] * barWidth, barHeight, barColor);

            left += bars[index] * barWidth;
            isBar = !isBar;
        }

        return left - startX;
    }

    /// <summary>
    /// Splits the low bitCount bits of bitCode, least significant first, into runs of equal bits.
    /// Run lengths are stored from the end of the array backwards, so the run of the highest bits
    /// lands at index 0. barCount must equal the number of runs, since extra runs push the index
    /// below zero. Example: bitCode 3, bitCount 4, barCount 2 gives {2, 2}.
    /// </summary>
    protected internal byte[] GetBarsArray(int bitCode, byte bitCount, int barCount, byte stopBarWidth)
    {
        byte[] retVal = new byte[stopBarWidth > 0 ? barCount + 1 : barCount];
        int barIndex = retVal.Length - 1;

        // The stop bar takes the extra last element, so runs fill from the one before it.
        if (stopBarWidth > 0)
        {
            retVal[barIndex] = stopBarWidth;
            barIndex--;
        }

        byte barWidth = 0;

        int prevValue = bitCode & 1;
        for (int index = 0; index < bitCount; index++)
        {
            int currValue = (bitCode >> index) & 1;
            if (currValue == prevValue)
            {
                barWidth++;
            }
            else
            {
                retVal[barIndex] = barWidth;
                barIndex--;
                barWidth = 1;
            }
            prevValue = currValue;
        }

        retVal[barIndex] = barWidth;

        return retVal;
    }

    #endregion
}

/// <summary>
/// Represents barcode quiet zones.
/// </summary>
public class PdfBarcodeQuietZones
{
    /// <summary>
    /// Initializes new instance of the <see cref="PdfBarcodeQuietZones"/> class.
    /// </summary>
    public PdfBarcodeQuietZones() { }

    double left;
    protected double right;
    protected double top;
    protected double bottom;

    /// <summary>
    /// Gets or sets left quiet zone.
    /// </summary>
    public double Left { get => left; set => left = value; }
    /// <summary>
    /// Gets or sets right quiet zone.
    /// </summary>
    public double Right { get => right; set => right = value; }
    /// <summary>
    /// Gets or sets top quiet zone.
    /// </summary>
    public double Top { get => top; set => top = value; }
    /// <summary>
    /// Gets or sets bottom quiet zone.
    /// </summary>
    public double Bottom { get => bottom; set => bottom = value; }
}
