/*
 * Wraps a set of document properties for the connector SDK's document info interface.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using PriraTor.Connectors.Sdk.Client;
  using PriraTor.Connectors.Sdk.Core;

  internal class DocumentInfo : IDocumentInfo
  {
    public required IExtendedParameters DocumentProperties { get; init; }

    /// <summary>
    /// An expression-bodied getter, so each read builds a new instance with its own empty parameter
    /// set.
    /// </summary>
    public static DocumentInfo Empty => new()
    {
      DocumentProperties = new ExtendedParameters()
    };
  }

}
