/*
 * Tells which query is being run, the primary or the fallback; Primary is 0 and so the default.
 */
namespace ValsaRo.Library.Enums
{
    public enum QueryType
    {
        Primary,
        Fallback
    }
}
