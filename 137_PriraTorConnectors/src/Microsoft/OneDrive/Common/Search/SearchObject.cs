/*
 * Empty common base shared by search statements and search groups.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public abstract class SearchObject
    {

    }
}
