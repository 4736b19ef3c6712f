/*
 * Holds the browse outcome and the value to put into the field when the provider succeeds.
 */
namespace PriraTor.Core.Integrations.Connectors.Commands;

internal class BrowseStaticUploadFieldResult : ConnectorActionResult
{
    /// <summary>
    /// The result of the operation. This should be updated with a new value if the BrowseStaticField returns Ok
    /// </summary>
    public string NewValue { get; init; } = string.Empty;
}
