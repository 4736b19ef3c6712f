/*
 * Views the application can show: the main view and job buttons.
 */
namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    internal enum ApplicationViews
    {
        Main,
        JobButtons
    }
}
