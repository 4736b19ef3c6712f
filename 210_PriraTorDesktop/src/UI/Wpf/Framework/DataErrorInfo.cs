// Written for the build: the per-property error store that the WPF view models (route editor connector profiles,
// data source connection editor) hand out through IDataErrorInfo. Its namespace is the WPF framework's
// (lib/PriraTor.UI.Wpf.Framework); kept here, its only user.
using System.ComponentModel;

namespace PriraTor.UI.Wpf.Framework;

public sealed class DataErrorInfo : INotifyPropertyChanged
{
    private readonly Dictionary<string, string> _errors = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>The error for a property; empty when it has none.</summary>
    public string this[string property_name] =>
        property_name is not null && _errors.TryGetValue(property_name, out var error) ? error : string.Empty;

    /// <summary>All current errors, one a line; empty when there are none.</summary>
    public string Error => string.Join(System.Environment.NewLine, _errors.Values);

    /// <summary>Sets a property's error and tells bindings of that property to query it again.</summary>
    public void RaiseError(string property_name, string error)
    {
        _errors[property_name] = error;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
    }

    /// <summary>Removes every error, telling each property that had one.</summary>
    public void Clear()
    {
        var names = _errors.Keys.ToList();
        _errors.Clear();
        foreach (var name in names)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
