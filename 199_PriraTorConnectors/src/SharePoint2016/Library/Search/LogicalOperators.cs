/*
 * The two logical operators, And and Or, for search conditions.
 */
namespace PriraTor.Connectors.SharePoint2016.Library.Search
{
    public enum LogicalOperators
    {
        And,
        Or
    }
}
