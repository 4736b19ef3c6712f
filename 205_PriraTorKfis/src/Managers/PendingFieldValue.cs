/*
 * A field value tied to a field index and a selected index; all three must be set at creation.
 */
namespace PriraTor.Kfis.Managers;

public class PendingFieldValue
{
	public required int FieldIndex { get; init; }
	public required string FieldValue { get; init; }
	public required int SelectedIndex { get; init; }
}
