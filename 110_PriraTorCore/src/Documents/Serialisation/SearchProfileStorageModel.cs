/*
 * Stores a redaction search profile: its name, the pages it applies to, a colour, the pattern
 * text, whether that pattern is a regex, and a reason code.
 */
using System.Drawing;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Documents.Serialisation;

public class SearchProfileStorageModel
{
	public required string Name{ get; init; }
	public required RedactPages Pages{ get; init; }
	public required Color Colour{ get; init; }
	public required string Pattern{ get; init; }
	public required bool IsRegex{ get; init; }
	public required string ReasonCode{ get; init; }
}
