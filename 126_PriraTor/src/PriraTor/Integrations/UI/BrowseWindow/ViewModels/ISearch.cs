using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface ISearch
 {
  /// <summary>
  /// The key is an interface type, so lookups use that type's equality; unless the implementation
  /// overrides Equals and GetHashCode, a lookup must pass the same instance.
  /// </summary>
  public Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }

  public string Description { get; set; }

  public IBrowseObjectDefinitions Scope { get; set; }

  /// <summary>
  /// The search attribute.
  /// </summary>
  public string SearchTerm { get; set; }
}

public interface ISearchContext {

  /// <summary>
  /// The search context or scope (left most combobox).
  /// </summary>
  public IBrowseObjectDefinition Context { get; set; }
  public string ContextId { get; set; }
  public string Description { get; set; }

  /// <summary>
  /// The search attribute text box.
  /// </summary>
  public string SearchTerm { get; set; }
}
