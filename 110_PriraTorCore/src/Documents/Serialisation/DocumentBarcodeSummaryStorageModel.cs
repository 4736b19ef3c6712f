/*
 * Serialisable barcode summary of text, two values, location and type flags; all are required.
 */
using PriraTor.Configuration.Models;
using System.Drawing;

namespace PriraTor.Core.Documents.Serialisation;

public class DocumentBarcodeSummaryStorageModel
{
    public required string Text { get; init; }
    public required string Value1 { get; init; }
    public required string Value2 { get; init; }
    public required Point Location { get; init; }
    public required BarcodeTypeFlags Type { get; init; }
}
