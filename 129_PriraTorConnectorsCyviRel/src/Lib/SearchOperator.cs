/*
 * Four text match modes: contains, equals, starts with and ends with.
 */
namespace PriraTor.Connectors.CyviRel.Lib
{
    internal enum SearchOperator
    {
        Contains, Equals, StartsWith, EndsWith
    }
}
