/*
 * Mutable value-type bundle of recognition switches and a recognition type; as a struct, each
 * assignment or argument pass copies it.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Kfis;

public struct FieldRecognitionOptions
{
	public bool DesignMode { get; set; }

	public RecognitionTypes RecognitionType { get; set; }

	public bool CalculateZonePosition { get; set; }

	public bool ApplyTemplatePageOffsets { get; set; }

	public bool ApplyRelativeZoneOffsets { get; set; }

	public bool DiscoveryUseOptimisticPageSearch { get; set; }

	public bool FindAllDiscoveryMatches { get; set; }
}
