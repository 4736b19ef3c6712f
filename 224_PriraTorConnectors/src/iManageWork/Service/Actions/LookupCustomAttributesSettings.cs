/*
 * Holds the parsed lookup settings: attribute number, parent alias filter and result cap.
 */
namespace PriraTor.Connectors.iManageWork.Service.Actions
{
  internal record LookupCustomAttributesSettings
  {
    public int CustomAttributeNumber { get; init; }

    public string ParentCustomAttributeName { get; init; }

    public int MaxResults { get; init; }
  }
}
