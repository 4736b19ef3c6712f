using System.Windows;
using System.Windows.Media;

namespace PriraTor.UI.Wpf.Framework.Extensions
{
    /// <summary>
    /// Visual tree look-ups the desktop client's views use (the job button views size their labels from their siblings).
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Every descendant of <paramref name="parent"/> in the visual tree that is a <typeparamref name="T"/>, depth
        /// first; a match's own descendants are searched too.
        /// </summary>
        public static IEnumerable<T> FindChildrenOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent is null)
            {
                yield break;
            }
            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match)
                {
                    yield return match;
                }
                foreach (var descendant in child.FindChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }
    }

    /// <summary>
    /// The sequence helpers the same views use.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>Runs <paramref name="action"/> on each item, in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
