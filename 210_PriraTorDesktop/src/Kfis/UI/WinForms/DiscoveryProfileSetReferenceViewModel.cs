/*
 * Wraps one discovery profile set reference, made of a name and a uid, for data binding. It
 * derives a DisplayName that flags references marked as not found.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class DiscoveryProfileSetReferenceViewModel : ObservableObject
{
    private string _name = string.Empty;
    private bool _notFound;
    private string _displayName = string.Empty;

    public DiscoveryProfileSetReferenceViewModel(string name, string uid, bool not_found = false)
    {
        Name = name;
        Uid = uid;
        DisplayName = Name;
        NotFound = not_found;
    }

    /// <summary>
    /// A single shared instance whose empty Uid marks the no-selection choice.
    /// </summary>
    public static DiscoveryProfileSetReferenceViewModel NoneOption { get; } = new("(none)", string.Empty, false);

    public string Name
    {
        get => _name;
        set
        {
            // Compared first so that UpdateDisplayName runs only when the value actually changes.
            if (value != _name)
            {
                SetProperty(ref _name, value);
                UpdateDisplayName();
            }
        }
    }

    public string Uid { get; }

    public string DisplayName
    {
        get => _displayName;
        private set => SetProperty(ref _displayName, value);
    }

    public bool NotFound
    {
        get => _notFound;
        set
        {
            if (value != _notFound)
            {
                SetValueProperty(ref _notFound, value);
                UpdateDisplayName();
            }
        }
    }

    private void UpdateDisplayName()
    {
        // For example, Name "Exams" with NotFound true gives "Exams (not found)".
        DisplayName = NotFound
            ? Name + " (not found)"
            : Name;
    }
}
