/*
 * User action that moves to the field at MoveToFieldIndex, optionally stopping on it, with an
 * optional pending value.
 */
namespace PriraTor.Kfis.Managers;

public class MoveToFieldUserAction : IKfiUserAction
{
	public KfiUserActionTypes Type => KfiUserActionTypes.MoveToField;
	public PendingFieldValue? PendingFieldValue { get; init; }
	public int MoveToFieldIndex { get; init; }
	public bool StopOnField { get; init; }
}
