/*
 * Comparison operator for upload conditions; Equals, 0, is the default.
 */
namespace PriraTor.Configuration.Models
{
    public enum UploadConditionComparisonTypes
    {
        Equals,
        NotEquals,
        StartsWith,
        EndsWith,
        Contains,
    }
}
