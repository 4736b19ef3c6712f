/*
 * Serializable description of one client connector and its actions. DisplayName, Actions and
 * Enabled stay settable after creation, and Enabled defaults to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Integrations.Models
{
  [Serializable]
  public class ClientConnectorInfo
  {
    public required string Id { get; init; }
    public required string DisplayName { get; set; }
    public required string Description { get; init; }
    public required string DocumentationPath { get; init; }

    public required string TypeName { get; init; }

    public required List<ClientActionInfo> Actions { get; set; }

    public ClientConnectorInfo DeepClone()
    {
      var info = (ClientConnectorInfo)MemberwiseClone();
      // Replaces the shared list with cloned actions so edits to the copy's list never reach the
      // original.
      info.Actions = Actions.Select(action => action.DeepClone()).ToList();

      return info;
    }

    public bool Enabled { get; set; } = true;

  }
}
