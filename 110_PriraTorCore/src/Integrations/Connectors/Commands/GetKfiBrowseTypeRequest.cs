/*
 * Defines a request with no parameters and a result that carries the field's browse type.
 */
namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal record GetKfiBrowseTypeRequest: ConnectorActionRequest
    {
    }

    internal class GetKfiBrowseTypeResult : ConnectorActionResult
    {
        public FieldBrowseTypes FieldType { get; init; }
    }
}
