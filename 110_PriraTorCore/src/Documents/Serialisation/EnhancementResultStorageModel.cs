/*
 * Stores one image enhancement's outcome and name, plus a rotation angle that may be null.
 */
using PriraTor.Images.Enhancements;

namespace PriraTor.Core.Documents.Serialisation;

public class EnhancementResultStorageModel
{
	public required EnhancementOutcome Outcome{ get; init; }
	public required string EnhancementName{ get; init; }
	public required double? RotationAngle{ get; init; }
}
