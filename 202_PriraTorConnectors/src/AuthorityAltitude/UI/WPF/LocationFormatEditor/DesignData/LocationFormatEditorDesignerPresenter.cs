/*
 * Design-time presenter that passes a null logger, the Person location type and two sample field
 * mappings, written with bracketed field names, to the base editor presenter.
 */
using PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor.DesignData;

internal sealed class LocationFormatEditorDesignerPresenter: LocationFormatEditorPresenter
{
  private static readonly LocationFieldConfiguration[] FIELDS = [
      new("First Names", "[GivenName1] [GivenName2]"),
      new("Surname","[FamilyName]")
    ];

  public LocationFormatEditorDesignerPresenter()
    : base(NullLogger.Instance, ContentManagerLocationTypes.Person, FIELDS)
  {
    // empty
  }
}
