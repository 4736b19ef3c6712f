/*
 * Keeps per-property validation messages for the job editor view models and exposes them through
 * IDataErrorInfo, so WPF bindings read each property's message through the string indexer.
 * ErrorRaise stores a message and re-notifies that property so its binding queries the indexer
 * again; ErrorClear and ErrorsClear remove messages and reset Error.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

internal abstract class JobEditorBaseViewModel : ObservableObject, IDataErrorInfo
{
    private string _error;

    public string Error
    {
        get => _error;
        set => SetProperty(ref _error, value);
    }

    public string this[string property_name]
    {
        get
        {
            if (PropertyValidtionErrors?.ContainsKey(property_name) ?? false)
            {
                return PropertyValidtionErrors[property_name];
            }

            return null;
        }
    }

    protected Dictionary<string, string> PropertyValidtionErrors { get; }

    protected JobEditorBaseViewModel()
    {
        PropertyValidtionErrors = new Dictionary<string, string>();
    }

    public virtual void ErrorRaise(string property_name, string error)
    {
        Error = error;
        PropertyValidtionErrors[property_name] = error;
        NotifyPropertyChanged(property_name);
    }


    /// <summary>
    /// Clearing a property with no stored message does nothing; otherwise Error becomes null even
    /// if other properties still hold messages.
    /// </summary>
    public virtual void ErrorClear(string property_name, string error)
    {
        if (PropertyValidtionErrors.ContainsKey(property_name))
        {
            PropertyValidtionErrors.Remove(property_name);
            Error = null;
            NotifyPropertyChanged(property_name);
        }
    }

    public virtual void ErrorsClear()
    {
        Error = null;
        PropertyValidtionErrors.Clear();
        // An empty property name tells listeners that every property changed, so each bound field
        // re-reads its message.
        NotifyPropertyChanged(string.Empty);
    }
}
