using PriraTor.Configuration.Models;
using NodaTime;
using Newtonsoft.Json;

namespace PriraTor.Documents;

/// <summary>
/// This class defines the Scan Source properties that are used to Batch to define
/// how and where a Batch was scanned from.
/// </summary>
[JsonObject(IsReference = true)]
public class ScanSource
{
    /// <summary>
    /// Scan Profile Name.
    /// </summary>
    public required string ProfileName { get; init; }

    /// <summary>
    /// Scanner Source Name.
    /// </summary>
    public required string ScannerName { get; init; }

    /// <summary>
    /// Scan resolution.
    /// </summary>
    public required int Resolution { get; init; }

    /// <summary>
    /// Scanner from ADF.
    /// </summary>
    public required bool AutomaticDocumentFeeder { get; init; }

    /// <summary>
    /// Duplex or 1 sides scan.
    /// </summary>
    public required bool Duplex { get; init; }

    /// <summary>
    /// First page treated as landscape (rotated 90degree clockwise).
    /// True for rotated 90 degree clowise.
    /// </summary>
    public required bool Landscape { get; init; }

    /// <summary>
    /// Scanner scan ahead feature enabled.
    /// </summary>
    public required bool ScanAhead { get; init; }

    /// <summary>
    /// Use memory transfer.
    /// </summary>
    public required bool MemoryTransfer { get; init; }

    /// <summary>
    /// Colur Mode.
    /// </summary>
    public required ScanColourModes ColourType { get; init; }

    /// <summary>
    /// Paper Size name.
    /// </summary>
    public required string PaperSize { get; init; }

    /// <summary>
    /// Custom Width of scan.
    /// </summary>
    public required decimal CustomWidth { get; init; }

    /// <summary>
    /// Custom Height of scan.
    /// </summary>

    public required decimal CustomHeight { get; init; }

    /// <summary>
    /// Convert colours.
    /// </summary>
    public required bool Negate { get; init; }

    /// <summary>
    /// Deskew image.
    /// </summary>
    public required bool Deskew { get; init; }

    /// <summary>
    /// Apply a half tone before colour conversion.
    /// </summary>
    public required bool UseHalftone { get; init; }

    /// <summary>
    /// Half tone to apply.
    /// </summary>
    public required string Halftone { get; init; }

    /// <summary>
    /// Use a colour drop out before colour conversion.
    /// </summary>
    public required bool UseDropout { get; init; }

    /// <summary>
    /// Colour drop out.
    /// </summary>
    public required string Dropout { get; init; }

    /// <summary>
    /// Apply brightness.
    /// </summary>
    public required bool HasBrightness { get; init; }

    /// <summary>
    /// Brightness level.
    /// </summary>
    public required decimal Brightness { get; init; }

    /// <summary>
    /// Apply contrast.
    /// </summary>
    public required bool HasContrast { get; init; }

    /// <summary>
    /// Contrast Level.
    /// </summary>
    public required decimal Contrast { get; init; }

    /// <summary>
    /// Apply black and white threshold.
    /// </summary>
    public required bool HasThreshold { get; init; }

    /// <summary>
    /// Black and White threshold.
    /// </summary>
    public required decimal Threshold { get; init; }

    /// <summary>
    /// Indicates the Batch Source is from the Initial Batch Source.
    /// </summary>
    public bool IsInitialBatchSource { get; init; }

    /// <summary>
    /// Serial Number for scanner which physically scanned batch.
    /// </summary>
    public string SerialNumber { get; set; }

    /// <summary>
    /// Instant when Batch was created.
    /// </summary>
    public required Instant CreatedInstant { get; init; }

    /// <summary>
    /// Clone (shallow copy) this object.
    /// </summary>
    /// <returns></returns>
    public ScanSource Clone()
    {
        // MemberwiseClone copies every field directly. The strings, numbers, flags, Instant and
        // ScanColourModes value are therefore carried over as they are, with no deep copy. The
        // init-only properties cannot change after construction, so the copy can only drift from
        // the original through the settable SerialNumber. Assigning SerialNumber on the clone
        // leaves the original untouched. Because the class is marked JsonObject with IsReference,
        // Newtonsoft.Json writes a single instance once and later occurrences as references. The
        // clone is a separate instance, so it is serialised separately from the original. A new
        // required property of reference type would be shared between the original and the clone.
        return (ScanSource) MemberwiseClone();
    }
}
