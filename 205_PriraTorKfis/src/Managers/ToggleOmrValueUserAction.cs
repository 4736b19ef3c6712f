/*
 * Field-level action whose only content is its ToggleOmrValue type tag.
 */
namespace PriraTor.Kfis.Managers;

public class ToggleOmrValueUserAction : IKfiFieldUserAction
{
	public KfiFieldUserActionTypes Type => KfiFieldUserActionTypes.ToggleOmrValue;
}
