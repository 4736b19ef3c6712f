/*
 * Field-level action whose only content is its BrowseForValue type tag.
 */
namespace PriraTor.Kfis.Managers;

public class BrowseForValueUserAction : IKfiFieldUserAction
{
	public KfiFieldUserActionTypes Type => KfiFieldUserActionTypes.BrowseForValue;
}
