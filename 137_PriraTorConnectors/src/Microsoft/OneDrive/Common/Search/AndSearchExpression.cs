/*
 * A search group whose children are joined by " and " when serialised. The constructor stores the
 * children.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public class AndSearchExpression : SearchExpression
    {
        public AndSearchExpression(params SearchObject[] objects)
        {
            _internal = objects;
        }
    }
}
