/*
 * Serializable description of one service action; DeepClone's memberwise copy is enough because
 * every member is a string or an enum value.
 */
using System;

namespace PriraTor.Integrations.Models
{
  [Serializable]
  public class ServiceActionInfo : IServiceActionInfo
  {
    public required string Id { get; init; }
    public required string DisplayName { get; init; }
    public required string Description { get; init; }

    public required ServiceActionTypes ActionType { get; init; }

    public ServiceActionInfo DeepClone()
      => (ServiceActionInfo)MemberwiseClone();

  }
}
