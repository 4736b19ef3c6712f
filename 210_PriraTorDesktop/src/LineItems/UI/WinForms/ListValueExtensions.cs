using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal static class ListValueExtensions
    {
        /// <summary>The items as text, with each null item as an empty string.</summary>
        public static List<string> ReplaceNullsWithEmpty<T>(this IEnumerable<T?> items) =>
            items.Select(item => item?.ToString() ?? string.Empty).ToList();
    }
}
