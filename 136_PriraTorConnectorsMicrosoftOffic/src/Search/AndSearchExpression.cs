/*
 * Expression whose children the serialiser joins with "and", kept in the given order.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public class AndSearchExpression : SearchExpression
    {
        public AndSearchExpression(params SearchObject[] objects)
        {
            _internal = objects;
        }
    }
}
