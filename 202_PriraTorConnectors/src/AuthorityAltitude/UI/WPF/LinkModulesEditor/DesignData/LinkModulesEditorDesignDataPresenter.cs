/*
 * Subclass of the link-modules editor presenter whose parameterless constructor supplies a null
 * logger and two hard-coded sample modules in place of caller input.
 */
using System.Collections.Generic;
using PriraTor.Connectors.AuthorityAltitude.Actions.RecordLinks;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LinkModulesEditor.DesignData;

internal class LinkModulesEditorDesignDataPresenter: LinkModulesEditorPresenter
{
  public LinkModulesEditorDesignDataPresenter()
    : base(NullLogger.Instance, CreateModules())
  {
  }

  /// <summary>
  /// Builds a new two-element collection on each call; the base constructor projects each entry
  /// into a ModuleViewModel row.
  /// </summary>
  private static IEnumerable<Module> CreateModules()
  {
    return
    [
      new Module
      {
        DisplayName = "Property",
        SearchId = "parcelsearch",
        PrefixCode = "PR",
        DataField = "parcelId",
        Description = "[parcelAddress.fullParcelAddress]"
      },
      new Module
      {
        DisplayName = "Rates",
        SearchId ="rates",
        PrefixCode = "RT",
        DataField = "assessmentNumber",
        Description = "[assessmentNumber] - [ratePayerName]"
      }
    ];
  }
}
