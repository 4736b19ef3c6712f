/*
 * Serializable description of one service connector; Actions may be null and Enabled defaults to
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Integrations.Models
{
  [Serializable]
  public class ServiceConnectorInfo
  {
    public required string Id { get; init; }
    public required string DisplayName { get; init; }
    public required string Description { get; init; }

    public required string TypeName { get; init; }

    public List<ServiceActionInfo>? Actions { get; set; }

    public ServiceConnectorInfo DeepClone()
    {
      var info = (ServiceConnectorInfo)MemberwiseClone();
      // A null Actions list stays null in the copy instead of becoming empty.
      info.Actions = Actions?.Select(action => action.DeepClone()).ToList();

      return info;
    }

    public bool Enabled { get; set; } = true;

  }
}
