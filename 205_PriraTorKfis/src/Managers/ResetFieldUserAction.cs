/*
 * Field-level action whose only content is its ResetField type tag.
 */
namespace PriraTor.Kfis.Managers;

public class ResetFieldUserAction : IKfiFieldUserAction
{
	public KfiFieldUserActionTypes Type => KfiFieldUserActionTypes.ResetField;
}
