using System.Collections.Generic;

namespace PriraTor.Desktop
{
  /// <summary>The one-item sequence the viewer's page commands pass when a single page is meant (index.Wrap()).</summary>
  internal static class ItemWrapExtensions
  {
    public static IEnumerable<T> Wrap<T>(this T item) => new[] { item };
  }
}
