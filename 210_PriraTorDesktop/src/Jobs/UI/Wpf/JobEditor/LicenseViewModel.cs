/*
 * Two independent bindable flags, IsPro and IsLite; nothing here keeps them exclusive, so both can
 * be true.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class LicenseViewModel : ObservableObject
{
    private bool _isPro;
    private bool _isLite;
    public bool IsPro
    {
        get => _isPro;
        set => SetValueProperty(ref _isPro, value);
    }

    public bool IsLite
    {
        get => _isLite;
        set => SetValueProperty(ref _isLite, value);
    }
}
