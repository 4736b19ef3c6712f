/*
 * Serialisable record of one barcode read, holding its type, name, value, confidence, skew and the
 * area it was found in; all six must be set.
 */
using PriraTor.Recognition.Barcode;
using System.Drawing;

namespace PriraTor.Core.Documents.Serialisation;

public class BarcodeResultStorageModel
{
    public required BarcodeTypes BarcodeType { get; init; }
    public required string BarcodeName { get; init; }
    public required string Value { get; init; }
    public required int Confidence { get; init; }
    public required int Skew { get; init; }
    public required Rectangle Area { get; init; }
}
