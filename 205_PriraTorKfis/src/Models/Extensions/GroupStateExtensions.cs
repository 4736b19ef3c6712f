/*
 * Reports whether a group's stored validation result exists and holds any error or warning.
 */
namespace PriraTor.Kfis.Models.Extensions
{
    public static class GroupStateExtensions
    {
        public static bool HasValidationError(this GroupState group)
        {
            return group.ValidationResult != null && !Extensions.GroupValidationResultExtensions.IsValid(group.ValidationResult);
        }
    }
}
