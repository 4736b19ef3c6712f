/*
 * Base class for view models that raises PropertyChanged when a setter stores a different value;
 * each setter variant picks an equality test suited to its kind of type and reports whether
 * anything changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PriraTor.UI.Wpf.Framework;

public class ObservableObject : INotifyPropertyChanged
{
    /// <inheritdoc/>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when none is passed.
    /// </summary>
    public void NotifyPropertyChanged([CallerMemberName] string? property_name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
    }

    /// <summary>
    /// Restricted to unmanaged types and compared with Equals; returns true only when the value
    /// changed and the event was raised.
    /// </summary>
    public bool SetValueProperty<TValue>(ref TValue property, TValue value, [CallerMemberName] string? property_name = null)
        where TValue : unmanaged
    {
        if (!value.Equals(property))
        {
            property = value;
            NotifyPropertyChanged(property_name);

            return true;
        }

        return false;
    }


    /// <summary>
    /// string.Equals compares ordinally and treats two nulls as equal, so setting null over null
    /// raises nothing.
    /// </summary>
    public bool SetProperty(ref string property, string value, [CallerMemberName] string? property_name = null)
    {
        if (!string.Equals(value, property))
        {
            property = value;
            NotifyPropertyChanged(property_name);

            return true;
        }

        return false;
    }

    /// <summary>
    /// With a class constraint, != is a reference comparison, so assigning a different instance
    /// with equal contents still raises the event.
    /// </summary>
    public bool SetProperty<T>(ref T property, T value, [CallerMemberName] string? property_name = null)
        where T : class
    {
        if (value != property)
        {
            property = value;
            NotifyPropertyChanged(property_name);

            return true;
        }

        return false;
    }
        
    /// <summary>
    /// Structs are compared with Equals, so an equal copy raises nothing.
    /// </summary>
    public bool SetStructProperty<T>(ref T property, T value, [CallerMemberName] string? property_name = null)
        where T : struct
    {
        if (!value.Equals(property))
        {
            property = value;
            NotifyPropertyChanged(property_name);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Nullable equality treats two nulls as equal and null against a value as different, so
    /// changing 5 to null raises the event.
    /// </summary>
    public bool SetNullableProperty<T>(ref T? property, T? value, [CallerMemberName] string? property_name = null)
        where T : struct
    {
        if (!value.Equals(property))
        {
            property = value;
            NotifyPropertyChanged(property_name);

            return true;
        }

        return false;
    }
}
