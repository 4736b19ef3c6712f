/*
 * Holds one named document reference: display name and value, barcode value, internal value and
 * reference type, all set at creation.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using PriraTor.Connectors.Sdk.Core;

  public class DocumentReference : IDocumentReference
  {
    public required string Name {get; init;}
    public required string UserDisplayName {get; init;}
    public required string UserDisplayValue {get; init;}

    public required string BarcodeValue {get; init;}
    public required string InternalValue {get; init;}
    public required DocumentReferenceTypes ReferenceType { get; init; }
  }
}
