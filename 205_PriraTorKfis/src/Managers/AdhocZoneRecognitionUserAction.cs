/*
 * Field-level RecogniseZone action naming a zone by page index and rectangle. Its text selection
 * range is required and init-only, so it must be supplied at creation.
 */
namespace PriraTor.Kfis.Managers;

using Models;

public class AdhocZoneRecognitionUserAction : IKfiFieldUserAction
{
	public KfiFieldUserActionTypes Type => KfiFieldUserActionTypes.RecogniseZone;
	public int PageIndex { get; set; }
	public Rectangle ZoneRectangle { get; set; }
	public required TextSelectionRange TextSelectionRange { get; init; }
}
