/*
 * An enumerable set of browse object definitions, each an id with a description, that also exposes
 * its default entry by index, id and description.
 */
using System.Collections.Generic;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseObjectDefinitions : IEnumerable<IBrowseObjectDefinition> {
  int DefaultIndex { get; }
  string DefaultDescription { get; }
  int DefaultId { get; }
}

public interface IBrowseObjectDefinition {
  int Id { get; }
  string Description { get; }
}
