/*
 * Expression whose children the serialiser joins with "or", kept in the given order.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public class OrSearchExpression : SearchExpression
    {
        public OrSearchExpression(params SearchObject[] objects)
        {
            _internal = objects;
        }
    }
}
