/*
 * Empty base type that the generic response wrapper derives from. It adds no members.
 */
namespace PriraTor.iManageWork.RestApi.Models
{
	public class ApiResponse
	{
	}
}
