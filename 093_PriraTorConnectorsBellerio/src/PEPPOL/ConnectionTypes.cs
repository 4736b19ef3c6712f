using System.Net.Http;
using PriraTor.Connectors.Bellerio.ApiClients.MultiUser;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser;
using PriraTor.Connectors.Bellerio.Shared.Client;

namespace PriraTor.Connectors.Bellerio.PEPPOL
{
  /// <summary>
  ///   Collection of supported connection types for Bellerio PEPPOL
  /// </summary>
  internal enum ConnectionTypes
  {
    /// <summary>
    /// The numeric values are fixed explicitly, so stored settings keep their meaning if members
    /// are reordered.
    /// </summary>
    MultiUser = 0,

    SingleUser = 1
  }
}
