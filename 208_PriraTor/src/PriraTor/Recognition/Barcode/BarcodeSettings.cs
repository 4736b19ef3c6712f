namespace PriraTor.Recognition.Barcode
{
  /// <summary>
  /// None is zero, so a default value means no search.
  /// </summary>
  public enum BarcodeSearchRegions
  {
    None = 0,
    EntirePage,
    TopThird,
    MiddleThird,
    BottomThird,
    Corners,
    TopLeft,
    BottomLeft,
    TopRight,
    BottomRight
  }

  /// <summary>
  /// UnknownBarcode is zero, so a default value means the type is unknown.
  /// </summary>
  public enum BarcodeTypes
  {
    UnknownBarcode = 0,
    Industry2of5Barcode,
    Interleaved2of5Barcode,
    IATA2of5Barcode,
    DataLogic2of5Barcode,
    Invert2of5Barcode,
    BCDMatrixBarcode,
    Matrix2of5Barcode,
    Code32Barcode,
    Code39Barcode,
    Code39ExtendedBarcode,
    CodabarBarcode,
    Code93Barcode,
    Code93ExtendedBarcode,
    Code128Barcode,
    EAN13Barcode,
    EAN8Barcode,
    UPCABarcode,
    UPCEBarcode,
    Add5Barcode,
    Add2Barcode,
    EAN128Barcode,
    PatchCodeBarcode,
    PostNetBarcode,
    PDF417Barcode,
    DataMatrixBarcode,
    QRCodeBarcode,
    IntelligentMailBarcode,
    RoyalPost4StateBarcode,
    AustralianPost4StateBarcode,
    AztecBarcode
  }
}
