namespace PriraTor.Connectors.iManageWork.ObjectQueries;

/// <summary>
/// Answers a property selector (e.g. "name", "author.email") against one iManage object; the
/// placeholder replacer asks the query that ObjectPropertyQueryProvider.For gives for an object.
/// </summary>
internal interface IObjectPropertyQuery
{
    Task<string?> GetPropertyValueAsync(PropertySelector property, CancellationToken cancellation_token);
}
