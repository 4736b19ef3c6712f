/*
 * User action that wraps a field-level action and applies it to the field at FieldIndex. The
 * wrapped action is required and fixed at creation.
 */
namespace PriraTor.Kfis.Managers;

public class InvokeFieldUserAction : IKfiUserAction
{
	public KfiUserActionTypes Type => KfiUserActionTypes.InvokeFieldAction;
	public PendingFieldValue? PendingFieldValue { get; init; }
	public int FieldIndex { get; set; }
	public required IKfiFieldUserAction FieldAction { get; init; }
}
