// Missing from the shipped part: the base of the API models, written from its callers (the
// models' setters). A setter raises PropertyChanged only when the value changes.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PriraTor.RestSync.Api.Models;

public abstract class ModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? property_name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
    }

    protected bool SetProperty<T>(ref T? field, T? value, [CallerMemberName] string? property_name = null) where T : class
    {
        if (Equals(field, value))
            return false;
        field = value;
        OnPropertyChanged(property_name);
        return true;
    }

    protected bool SetValueProperty<T>(ref T field, T value, [CallerMemberName] string? property_name = null) where T : struct
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        OnPropertyChanged(property_name);
        return true;
    }

    protected bool SetNullableProperty<T>(ref T? field, T? value, [CallerMemberName] string? property_name = null) where T : struct
    {
        if (Nullable.Equals(field, value))
            return false;
        field = value;
        OnPropertyChanged(property_name);
        return true;
    }
}
