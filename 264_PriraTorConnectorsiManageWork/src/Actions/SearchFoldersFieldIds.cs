/*
 * String constants naming the searchable folder fields, used by workspace search as its search
 * type and field identifiers.
 */
namespace PriraTor.Connectors.iManageWork.Actions;

static class SearchFoldersFieldIds
{
    public const string NAME = "Name";
    public const string DESCRIPTION = "Description";
    public const string CUSTOM_PROPERTY1 = "CustomProperty1";
    public const string CUSTOM_PROPERTY2 = "CustomProperty2";
    public const string OBJECT_ID = "ObjectId";
    public const string CONTAINER_ID = "ContainerId";
}
