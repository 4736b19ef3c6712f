/*
 * Immutable settings for one form: a title plus the search-field and display-field configurations,
 * all of which must be set in the object initialiser.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal sealed class FormSearchConfiguration
{
  public required string Title { get; init; }
  public required IEnumerable<SearchFieldConfiguration> SearchFields { get; init; }
  public required IEnumerable<DisplayFieldConfiguration> DisplayFields { get; init; }
}
