// Written for the build (not shipped): the attached properties the desktop client's (210) XAML sets on elements to
// name their translation entry: Item1 the entry ("view namespace" or "view namespace;element"), Item2 the kind of
// element ("DataGridColumn", "ButtonsPanel"). The values are only held on the element.
using System.Windows;

namespace PriraTor.Core.Common;

public static class Internationalisation
{
    public static readonly DependencyProperty Item1Property = DependencyProperty.RegisterAttached(
        "Item1", typeof(string), typeof(Internationalisation), new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty Item2Property = DependencyProperty.RegisterAttached(
        "Item2", typeof(string), typeof(Internationalisation), new FrameworkPropertyMetadata(null));

    public static string GetItem1(DependencyObject element) => (string)element.GetValue(Item1Property);

    public static void SetItem1(DependencyObject element, string value) => element.SetValue(Item1Property, value);

    public static string GetItem2(DependencyObject element) => (string)element.GetValue(Item2Property);

    public static void SetItem2(DependencyObject element, string value) => element.SetValue(Item2Property, value);
}
