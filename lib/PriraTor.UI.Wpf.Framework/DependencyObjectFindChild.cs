using System.Windows;
using System.Windows.Media;

namespace PriraTor.UI.Wpf.Framework.Extensions
{
    /// <summary>The single-result visual tree look-up the desktop's thumbnail view uses to reach its list's scroll viewer.</summary>
    public static class DependencyObjectFindChild
    {
        /// <summary>The first descendant of <paramref name="parent"/> that is a <typeparamref name="T"/> (depth first); null when none is.</summary>
        public static T? FindChild<T>(this DependencyObject parent) where T : DependencyObject
            => parent.FindChildrenOfType<T>().FirstOrDefault();
    }
}
