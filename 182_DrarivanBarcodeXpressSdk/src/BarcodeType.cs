/*
 * Symbology names as single-bit values of a long-backed enum, so several types can be OR-ed into
 * one mask and tested with AND; for example Code39Barcode | QRCodeBarcode gives 0x2000100.
 */
namespace Drarivan.BarcodeXpressSdk
{
	/// <summary>
	/// Barcode symbologies, each one bit of the engine's 64-bit type mask, valued as Result reads the
	/// engine's type numbers; UnknownBarcode (0) is no type.
	/// </summary>
	public enum BarcodeType : long
	{
		/// <summary>
		/// Zero has no bit set, so ANDing any mask with it gives zero and it never matches a type.
		/// </summary>
		UnknownBarcode = 0x00000000L,
		Industry2of5Barcode = 0x00000001L,
		Interleaved2of5Barcode = 0x00000002L,
		IATA2of5Barcode = 0x00000004L,
		DataLogic2of5Barcode = 0x00000008L,
		Invert2of5Barcode = 0x00000010L,
		BCDMatrixBarcode = 0x00000020L,
		Matrix2of5Barcode = 0x00000040L,
		Code32Barcode = 0x80L,
		Code39Barcode = 0x100L,
		CodabarBarcode = 0x200L,
		Code93Barcode = 0x400L,
		Code128Barcode = 0x800L,
		EAN13Barcode = 0x1000L,
		EAN8Barcode = 0x2000L,
		UPCABarcode = 0x4000L,
		UPCEBarcode = 0x8000L,
		Add5Barcode = 0x10000L,
		Add2Barcode = 0x20000L,
		EAN128Barcode = 0x40000L,
		PatchCodeBarcode = 0x80000L,
		PostNetBarcode = 0x100000L,
		PDF417Barcode = 0x200000L,
		DataMatrixBarcode = 0x400000L,
		Code39ExtendedBarcode = 0x800000L,
		Code93ExtendedBarcode = 0x1000000L,
		QRCodeBarcode = 0x2000000L,
		IntelligentMailBarcode = 0x4000000L,
		RoyalPost4StateBarcode = 0x8000000L,
		AustralianPost4StateBarcode = 0x10000000L,
		AztecBarcode = 0x20000000L,
		GS1DataBarBarcode = 0x40000000L,
		/// <summary>
		/// 0x80000000 is bit 31; it and the three values after it are beyond int's positive range,
		/// which needs the long backing type.
		/// </summary>
		UPU4StateBarcode = 0x80000000L,
		MicroPDF417Barcode = 0x100000000L,
		PlanetBarcode = 0x200000000L,
		MicroQRCodeBarcode = 0x400000000L,
	}
}
