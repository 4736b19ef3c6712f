using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Drarivan.BarcodeXpressSdk;

/// <summary>
/// Contains the result of a single barcode region.
/// </summary>
public class Result
{
    /// <summary>
    /// Area containing the detected barcode.
    /// </summary>
    public System.Drawing.Rectangle Area => this.area;

    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their upper-left corner.
    /// </summary>
    public System.Drawing.Point Point1 => this.p1;
    
    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their upper-right corner.
    /// </summary>
    public System.Drawing.Point Point2 => this.p2;
    
    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their lower-right corner.
    /// </summary>
    public System.Drawing.Point Point3 => this.p3;
    
    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their lower-left corner.
    /// </summary>
    public System.Drawing.Point Point4 => this.p4;

    /// <summary>
    /// The measure of how much the barcode is misaligned from its original orientation.
    /// </summary>
	public int Skew => this.skew;

    /// <summary>
    /// A value from 0 to 100 indication how well the barcode was detected. A 100 is a perfect code.
    /// </summary>
    public int Confidence => this.confidence;

    /// <summary>
    /// Indicates if the value returns is pass the checksum, if there is one.
    /// </summary>
    public bool ValidCheckSum => this.validCheckSum;
    
    /// <summary>
    /// Returns the number of check characters, if there is one.
    /// </summary>
    public int NumberCheckSumChars => this.numberCheckSumChars;
    
    /// <summary>
    /// Number of characters in the decoded data.
    /// </summary>
    public int Length => this.length;
    
    /// <summary>
    /// A string representation of the barcode. This may not translate between different barcode types.
    /// </summary>
    public string BarcodeValue => this.barcodeValue;

    /// <summary>
    /// Data within the barcode.
    /// </summary>
    public char[] BarcodeData => this.barcodeData;

    /// <summary>
    /// Byte array representation of the barcode. This may contain non-displayable characters.
    /// </summary>
    public byte[] BarcodeDataAsByte => this.barcodeDataAsByte;

    /// <summary>
    /// A generic name for the barcode.
    /// </summary>
    public string BarcodeName => this.barcodeName;

    /// <summary>
    /// Barcode type, such as bcDataMatrix, bcUPCA, or bcCode39
    /// </summary>
    public BarcodeType BarcodeType => this.barcodeType;

    /// <summary>
    /// Array containing mode transitions in the barcode, if any.
    /// </summary>
    public ModeTransition[] ModeTransitions => this.modeTransitions;

    /// <summary>
    /// Contains additional barcode information specific to 2D barcode types.
    /// </summary>
    public ResultInfo2D Info2D => this.info2D;

    /// <summary>
    /// Area containing the detected barcode.
    /// </summary>
    private System.Drawing.Rectangle area;

    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their upper-left corner.
    /// </summary>
    private System.Drawing.Point p1;
    
    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their upper-right corner.
    /// </summary>
    private System.Drawing.Point p2;
    
    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their lower-right corner.
    /// </summary>
    private System.Drawing.Point p3;
    
    /// <summary>
    /// An individual corner point within the original image where a barcode was detected. The value of the point is measured from the top-left corner of the image. Barcodes are defined from their lower-left corner.
    /// </summary>
    private System.Drawing.Point p4;

    /// <summary>
    /// The measure of how much the barcode is misaligned from its original orientation.
    /// </summary>
	private int skew;

    /// <summary>
    /// A value from 0 to 100 indication how well the barcode was detected. A 100 is a perfect code.
    /// </summary>
	private int confidence;

    /// <summary>
    /// Indicates if the value returns is pass the checksum, if there is one.
    /// </summary>
	private bool validCheckSum;

    /// <summary>
    /// Returns the number of check characters, if there is one.
    /// </summary>
	private int numberCheckSumChars;

    /// <summary>
    /// Number of characters in the decoded data.
    /// </summary>
	private int length;

    /// <summary>
    /// A string representation of the barcode. This may not translate between different barcode types.
    /// </summary>
    private string barcodeValue;

    /// <summary>
    /// Data within the barcode.
    /// </summary>
    private char[] barcodeData;

    /// <summary>
    /// Byte array representation of the barcode. This may contain non-displayable characters.
    /// </summary>
    private byte[] barcodeDataAsByte;

    /// <summary>
    /// A generic name for the barcode.
    /// </summary>
    private string barcodeName;

    /// <summary>
    /// Barcode type, such as bcDataMatrix, bcUPCA, or bcCode39
    /// </summary>
    private BarcodeType barcodeType;

    /// <summary>
    /// Array containing mode transitions in the barcode, if any.
    /// </summary>
	private ModeTransition[] modeTransitions;

    /// <summary>
    /// Contains additional barcode information specific to 2D barcode types.
    /// </summary>
	private ResultInfo2D info2D;

    /// <summary>
    /// Copies every field of the barcode result at position index from the native handle BarcodeId
    /// into this object. Each native getter returns 0 on success; any other code goes to
    /// ErrorHandler.HandleBarcodeError, and whether the fields after it are still read depends on
    /// that handler.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal BarcodeStatus FillResult(nint BarcodeId, int index)
    {
		int returnCode = 0;

        int resultAreaX = 0;
        int resultAreaY = 0;
        int resultAreaWidth = 0;
        int resultAreaHeight = 0;

        // The native getters write through out parameters, so the zero initial values above are
        // only placeholders for the call.
        returnCode = WorkerImports.WorkerGetResultArea(BarcodeId, index, out resultAreaX, out resultAreaY, out resultAreaWidth, out resultAreaHeight);

        if (returnCode != 0)
        {
			ErrorHandler.HandleBarcodeError(returnCode);
        }

		// Built as x, y, width, height. For example, (10, 20, 100, 40) covers x from 10 to 110 and
		// y from 20 to 60 in image pixels.
		area = new System.Drawing.Rectangle(resultAreaX, resultAreaY, resultAreaWidth, resultAreaHeight);

        int point1x = 0;
        int point1y = 0;

        returnCode = WorkerImports.WorkerGetResultPoint1(BarcodeId, index, out point1x, out point1y);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        // The four points are kept in native order: upper-left, upper-right, lower-right,
        // lower-left. A rotated code can have corners outside Area's edges.
        p1 = new System.Drawing.Point(point1x, point1y);

        int point2x = 0;
        int point2y = 0;

        returnCode = WorkerImports.WorkerGetResultPoint2(BarcodeId, index, out point2x, out point2y);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        p2 = new System.Drawing.Point(point2x, point2y);

        int point3x = 0;
        int point3y = 0;

        returnCode = WorkerImports.WorkerGetResultPoint3(BarcodeId, index, out point3x, out point3y);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        p3 = new System.Drawing.Point(point3x, point3y);

        int point4x = 0;
        int point4y = 0;

        returnCode = WorkerImports.WorkerGetResultPoint4(BarcodeId, index, out point4x, out point4y);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        p4 = new System.Drawing.Point(point4x, point4y);
        
        returnCode = WorkerImports.WorkerGetResultSkew(BarcodeId, index, out this.skew);
        
        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        returnCode = WorkerImports.WorkerGetResultConfidence(BarcodeId, index, out this.confidence);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        var resultvalidChecksum = 0;
        returnCode = WorkerImports.WorkerGetResultValidCheckSum(BarcodeId, index, out resultvalidChecksum);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

		// The native flag is an int, so any nonzero value counts as a passed checksum. Both 1 and
		// -1 map to true.
		this.validCheckSum = (resultvalidChecksum != 0);

        returnCode = WorkerImports.WorkerGetResultNumberCheckSumChars(BarcodeId, index, out this.numberCheckSumChars);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        // Length must be read before the data loops, because it sizes both BarcodeData and
        // BarcodeDataAsByte.
        returnCode = WorkerImports.WorkerGetResultLength(BarcodeId, index, out this.length);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        IntPtr resultValue;
        returnCode = WorkerImports.WorkerGetResultValue(BarcodeId, index, out resultValue);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        // PtrToStringAnsi stops at the first zero byte and returns null for a zero pointer.
        // BarcodeValue can therefore be shorter than Length when the data holds embedded zeros;
        // BarcodeData and BarcodeDataAsByte keep every position.
        this.barcodeValue = Marshal.PtrToStringAnsi(resultValue);

        // A Length of 0 gives an empty array, not null, and the loop below does not run.
        this.barcodeData = new char[this.length];

        // One native call per character, so the cost grows with Length.
        for (var i = 0; i < this.length; i++)
        {
            char dataChar;
            returnCode = WorkerImports.WorkerGetResultData(BarcodeId, index, i, out dataChar);

            barcodeData.SetValue(dataChar, i);
        }

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        // This array has the same length as BarcodeData. Each byte is stored only when its own
        // call returns 0.
        this.barcodeDataAsByte = new byte[length];

        for (var i = 0; i < this.length; i++)
        {
            byte dataAsByte = new();
            int dataAsByteResult = WorkerImports.WorkerGetResultDataAsByte(BarcodeId, index, i, out dataAsByte);
            if (dataAsByteResult == 0)
                this.barcodeDataAsByte.SetValue(dataAsByte, i);
            else
                ErrorHandler.HandleBarcodeError(dataAsByteResult);
        }

        // resultValue is reused here. This is fine because the value string was already copied
        // into barcodeValue.
        returnCode = WorkerImports.WorkerGetResultName(BarcodeId, index, out resultValue);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        this.barcodeName = Marshal.PtrToStringAnsi(resultValue);

        // The type is read as a long because flags from 0x100000000 upward do not fit in 32 bits.
        long barcodeTypeLong = 0;
        returnCode = WorkerImports.WorkerGetResultType(BarcodeId, index, out barcodeTypeLong);
		if (returnCode != 0)
		{
			ErrorHandler.HandleBarcodeError(returnCode);
		}

		// Each native type is a single bit flag. Only the exact values listed are recognised.
		// Anything else maps to UnknownBarcode, including a combination such as 0x1800 (Code128
		// plus EAN13).
		switch (barcodeTypeLong)
		{
			case 0x00000000L: // Unknown barcode type or no result.
				this.barcodeType = BarcodeType.UnknownBarcode;
				break;
			case 0x00000001L: // Industry 2 of 5 barcode format.
				this.barcodeType = BarcodeType.Industry2of5Barcode;
				break;
			case 0x00000002L: // Interleaved 2 of 5 barcode format.
				this.barcodeType = BarcodeType.Interleaved2of5Barcode;
				break;
			case 0x00000004L: // IATA 2 of 5 barcode format.
				this.barcodeType = BarcodeType.IATA2of5Barcode;
				break;
			case 0x00000008L: // DataLogic 2 of 5 barcode format.
				this.barcodeType = BarcodeType.DataLogic2of5Barcode;
				break;
			case 0x00000010L: // Invert 2 of 5 barcode format.
				this.barcodeType = BarcodeType.Invert2of5Barcode;
				break;
			case 0x00000020L: // BCD Matrix barcode format.
				this.barcodeType = BarcodeType.BCDMatrixBarcode;
				break;
            case 0x00000040L: // Matrix 2 of 5 barcode format.
                this.barcodeType = BarcodeType.Matrix2of5Barcode;
                break;
            case 0x80L: // Code32 barcode format.
                this.barcodeType = BarcodeType.Code32Barcode;
                break;
            case 0x100L: // Code39 barcode format.
                this.barcodeType = BarcodeType.Code39Barcode;
                break;
            case 0x200L: // Codabar barcode format.
                this.barcodeType = BarcodeType.CodabarBarcode;
                break;
            case 0x400L: // Code93 barcode format.
                this.barcodeType = BarcodeType.Code93Barcode;
				break;
            case 0x800L: // Code128 barcode format.
                this.barcodeType = BarcodeType.Code128Barcode;
                break;
            case 0x1000L: // Ean13 barcode format.
                this.barcodeType = BarcodeType.EAN13Barcode;
                break;
            case 0x2000L: // Ean8 barcode format.
                this.barcodeType = BarcodeType.EAN8Barcode;
                break;
            case 0x4000L: // UPC-A barcode format.
                this.barcodeType = BarcodeType.UPCABarcode;
                break;
            case 0x8000L: // UPC-E barcode format.
                this.barcodeType = BarcodeType.UPCEBarcode;
                break;
            case 0x10000L: // Add 5 barcode format.
                this.barcodeType = BarcodeType.Add5Barcode;
                break;
            case 0x20000L: // Add 2 barcode format.
                this.barcodeType = BarcodeType.Add2Barcode;
                break;
            case 0x40000L: // Ean-128 barcode format.
                this.barcodeType = BarcodeType.EAN128Barcode;
                break;
            case 0x80000L: // Patch code barcode format.
                this.barcodeType = BarcodeType.PatchCodeBarcode;
                break;
            case 0x100000L: // Postnet barcode format.
                this.barcodeType = BarcodeType.PostNetBarcode;
                break;
            case 0x200000L: // PDF417 barcode format.
                this.barcodeType = BarcodeType.PDF417Barcode;
                break;
            case 0x400000L: // DataMatrix barcode format.
                this.barcodeType = BarcodeType.DataMatrixBarcode;
                break;
            case 0x800000L: // Extended Code39 barcode format.
                this.barcodeType = BarcodeType.Code39ExtendedBarcode;
                break;
            case 0x1000000L: // Extended Code93 barcode format.
                this.barcodeType = BarcodeType.Code93ExtendedBarcode;
                break;
            case 0x2000000L: // QR code barcode format.
                this.barcodeType = BarcodeType.QRCodeBarcode;
                break;
            case 0x4000000L: // Intelligent-Mail barcode format.
                this.barcodeType = BarcodeType.IntelligentMailBarcode;
                break;
            case 0x8000000L: // Royal-Post 4-state code barcode format.
                this.barcodeType = BarcodeType.RoyalPost4StateBarcode;
                break;
            case 0x10000000L: // Australian Post 4-state code barcode format.
                this.barcodeType = BarcodeType.AustralianPost4StateBarcode;
                break;
            case 0x20000000L: // Aztec barcode format.
                this.barcodeType = BarcodeType.AztecBarcode;
                break;
            case 0x40000000L: // GS1-DataBar (aka RSS-14) barcode format.
                this.barcodeType = BarcodeType.GS1DataBarBarcode;
                break;
            case 0x80000000L: // UPU 4-state barcode format.
                this.barcodeType = BarcodeType.UPU4StateBarcode;
                break;
            case 0x100000000L: // MicroPDF417 barcode format.
                this.barcodeType = BarcodeType.MicroPDF417Barcode;
                break;
            case 0x200000000L: // Planet barcode format.
                this.barcodeType = BarcodeType.PlanetBarcode;
                break;
            case 0x400000000L: // MicroQRCode barcode format.
                this.barcodeType = BarcodeType.MicroQRCodeBarcode;
                break;
			default:
                this.barcodeType = BarcodeType.UnknownBarcode;
                break;
        }

        var modeTransitionsLength = 0;

		returnCode = WorkerImports.WorkerGetResultModeTransitionLength(BarcodeId, index, out modeTransitionsLength);

		if (returnCode != 0)
		{
			ErrorHandler.HandleBarcodeError(returnCode);
		}

		var modeTransitionsList = new System.Collections.Generic.List<ModeTransition>();

        // Transitions are read in native index order, so the array keeps that order. A count of 0
        // gives an empty array.
        for (var i = 0; i < modeTransitionsLength; i++)
        {
			int transitionsIndex;
			int transitionsType;

            returnCode = WorkerImports.WorkerGetResultModeTransition(BarcodeId, index, i, out transitionsIndex, out transitionsType);

            if (returnCode != 0)
            {
                ErrorHandler.HandleBarcodeError(returnCode);
            }

			// The int cast to ModeTransitionType is not range-checked, so an undefined native
			// value is kept as a bare number.
			modeTransitionsList.Add(new ModeTransition { Index = transitionsIndex, ModeType = (ModeTransitionType)transitionsType });
        }

        this.modeTransitions = modeTransitionsList.ToArray();

        // Info2D is created for every result, including 1D types. Its values are whatever the
        // native 2D getters return for this index.
        this.info2D = new ResultInfo2D();

        BarcodeStatus resultCode = this.info2D.FillResult(BarcodeId, index);

		// A non-OK status from the 2D part is returned as is, after all the 1D fields are already
		// filled.
		if (resultCode != BarcodeStatus.Status_OK)
		{
			return resultCode;
		}

        return BarcodeStatus.Status_OK;
    }
}
