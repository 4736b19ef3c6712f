/*
 * Serializable description of one client action; DeepClone's memberwise copy is enough because
 * every member is a string or an enum value.
 */
using System;

namespace PriraTor.Integrations.Models
{
  [Serializable]
  public class ClientActionInfo : IClientActionInfo
  {
    public required string Id { get; init; }
    public required string DisplayName { get; init; }
    public required string Description { get; init; }

    public required ClientActionTypes ActionType { get; init; }

    public ClientActionInfo DeepClone()
      => (ClientActionInfo)MemberwiseClone();

  }
}
