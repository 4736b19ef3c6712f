/*
 * Stores the settings of one scan source: index, profile and scanner names, resolution, feeder,
 * duplex, orientation, scan-ahead and memory-transfer flags, colour mode, paper size and custom
 * dimensions, and image adjustments. Optional adjustments pair a Has or Use flag with a value.
 * SerialNumber is the only property that is not required.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Documents.Serialisation;

public class ScanSourceStorageModel
{
	public required int Index{ get; init; }
	public required string ProfileName{ get; init; }
	public required string ScannerName{ get; init; }
	public required int Resolution{ get; init; }
	public required bool AutomaticDocumentFeeder{ get; init; }
	public required bool Duplex{ get; init; }
	public required bool Landscape{ get; init; }
	public required bool ScanAhead{ get; init; }
	public required bool MemoryTransfer{ get; init; }
	public required ScanColourModes ColourType{ get; init; }
	public required string PaperSize{ get; init; }
	public required decimal CustomWidth{ get; init; }
	public required decimal CustomHeight{ get; init; }
	public required bool Negate{ get; init; }
	public required bool Deskew{ get; init; }
	public required bool UseHalftone{ get; init; }
	public required string Halftone{ get; init; }
	public required bool UseDropout{ get; init; }
	public required string Dropout{ get; init; }
	/// <summary>
	/// Brightness, contrast and threshold each pair a Has flag with the decimal after it, and the
	/// decimal must be set even when the flag is false.
	/// </summary>
	public required bool HasBrightness{ get; init; }
	public required decimal Brightness{ get; init; }
	public required bool HasContrast{ get; init; }
	public required decimal Contrast{ get; init; }
	public required bool HasThreshold{ get; init; }
	public required decimal Threshold{ get; init; }
	public required bool IsInitialBatchSource{ get; init; }
	public string SerialNumber{ get; init; }
	/// <summary>
	/// The creation instant is kept as a string, not as a time type.
	/// </summary>
	public required string CreatedInstant{ get; init; }
}
