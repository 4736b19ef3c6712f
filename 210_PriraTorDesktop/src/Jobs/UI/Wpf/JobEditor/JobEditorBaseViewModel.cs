/*
 * Gives job editor view models IDataErrorInfo support. Messages are kept per property name in a
 * dictionary, the indexer reads them back, and Error holds the most recently raised message.
 * Raising or clearing notifies the affected property, so its binding reads the indexer again.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using System.Collections.Generic;
using System.ComponentModel;
using PriraTor.UI.Wpf.Framework;

internal abstract class JobEditorBaseViewModel : ObservableObject, IDataErrorInfo
{
    private string _error = string.Empty;
    /// <summary>
    /// A key present here means that property currently has a validation message.
    /// </summary>
    protected Dictionary<string, string> PropertyValidtionErrors { get; } = [];

    public string Error
    {
        get { return _error; }
        set { SetProperty(ref _error, value); }
    }
    
    /// <summary>
    /// A property with no entry reads as empty, meaning no error; for example, after
    /// ErrorRaise("To", "Required"), this["To"] returns "Required".
    /// </summary>
    public string this[string property_name]
    {
        get
        {
            if (!PropertyValidtionErrors.TryGetValue(property_name, out var error))
            {
                return string.Empty;
            }

            return error;
        }
    }

    /// <summary>
    /// Raising again for the same name replaces the earlier message rather than adding a second
    /// one.
    /// </summary>
    public virtual void ErrorRaise(string property_name, string error)
    {
        Error = error;
        PropertyValidtionErrors[property_name] = error;

        NotifyPropertyChanged(property_name);
    }

    /// <summary>
    /// Removes the stored entry, resets Error and raises change for that property so its binding
    /// asks the indexer again and drops the message.
    /// </summary>
    public virtual void ErrorClear(string property_name, string error)
    {
        if (PropertyValidtionErrors.ContainsKey(property_name))
        {
            PropertyValidtionErrors.Remove(property_name);
            Error = string.Empty;
            NotifyPropertyChanged(property_name);
        }
    }

    /// <summary>
    /// Passes an empty name, which INotifyPropertyChanged uses to mean all properties, so every
    /// binding reads the indexer again in one pass.
    /// </summary>
    public virtual void ErrorsClear()
    {
        Error = string.Empty;
        PropertyValidtionErrors.Clear();

        NotifyPropertyChanged(string.Empty);
    }
}
