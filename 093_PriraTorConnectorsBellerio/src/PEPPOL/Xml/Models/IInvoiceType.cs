namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml.Models
{
  /// <summary>
  ///   Interface for purchase invoice types
  /// </summary>
  public interface IInvoiceType
  {
    /// <summary>
    ///   Name of type
    /// </summary>
    string Type { get; }
  }
}
