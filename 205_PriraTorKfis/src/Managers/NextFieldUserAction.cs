/*
 * User action that advances to the next field, with a flag to override validation and an optional
 * pending value.
 */
namespace PriraTor.Kfis.Managers;

public class NextFieldUserAction : IKfiUserAction
{
	public KfiUserActionTypes Type => KfiUserActionTypes.NextField;
	public PendingFieldValue? PendingFieldValue { get; set; }
	public bool OverrideValidation { get; init; }
}
