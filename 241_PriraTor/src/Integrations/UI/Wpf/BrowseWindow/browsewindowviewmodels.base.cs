/*
 * Turns browse object definitions into one readable phrase: descriptions "A", "B" and "C" become
 * "A, B or C", a single one is returned as is, and an empty list or any other implementation gives
 * null.
 */
using System.Linq;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

public static class BrowseObjectDefinitionsExtensions {
  public static string GetCollectiveDescription(this IBrowseObjectDefinitions? definitions) {
    if (definitions is BrowseObjectDefinitions bods) {
      var descriptions = bods
                        .Select(x => x.Description)
                        .ToList();

      if (descriptions.Count >= 2) {
        var last_item  = descriptions.Last();
        var first_items = string.Join(", ", descriptions.Take(descriptions.Count - 1));

        return string.Concat(first_items, " or ", last_item);
      }

      return descriptions.FirstOrDefault();
    }

    return null;
  }
};
