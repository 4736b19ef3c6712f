/*
 * A search group whose children are joined by " or " when serialised. The constructor stores the
 * children.
 */
namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public class OrSearchExpression : SearchExpression
    {
        public OrSearchExpression(params SearchObject[] objects)
        {
            _internal = objects;
        }
    }
}
