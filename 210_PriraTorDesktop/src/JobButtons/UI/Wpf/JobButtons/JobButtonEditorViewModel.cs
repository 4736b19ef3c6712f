/*
 * Wraps one JobButtonConfiguration so the job button editor can bind to it. Every setter writes
 * straight into the wrapped configuration object, so the caller's instance changes as the user
 * types; there is no copy held here. A setter raises a change notification only when the new value
 * differs from the stored one. UnassignButton uses those same setters, so it notifies only for
 * fields that actually change.
 */
using PriraTor.UI.Wpf.Framework;
using System;
using System.Linq;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonEditorViewModel : ObservableObject
{
    public JobButtonEditorViewModel(JobButtonConfiguration job_button, int button_number)
    {
        // A null configuration is rejected here, so every property below can read JobButton
        // without a null check.
        JobButton = job_button ?? throw new ArgumentNullException(nameof(job_button));
        ButtonNumber = button_number;
    }

    public JobButtonConfiguration JobButton { get; }

    public int ButtonNumber { get; }

    /// <summary>
    /// This is derived on each read. A button counts as assigned whenever its type is anything but
    /// None, whatever its name or action.
    /// </summary>
    public bool ButtonIsAssigned
    {
        get { return JobButton.ButtonType != JobButtonTypes.None; }
    }

    public string ButtonAlias
    {
        get
        {
            return JobButton.ButtonAlias;
        }
        set
        {
            // The check against the stored value stops a notification when the same text is
            // written back. Without it, listeners would reload on every redundant set.
            if (value != JobButton.ButtonAlias)
            {
                JobButton.ButtonAlias = value;
                NotifyPropertyChanged();
            }
        }
    }

    public string ButtonColour
    {
        get
        {
            return JobButton.Colour;
        }
        set
        {
            if (value != JobButton.Colour)
            {
                JobButton.Colour = value;
                NotifyPropertyChanged();
            }
        }
    }

    public string ButtonCommandAction
    {
        get
        {
            return JobButton.CommandAction;
        }
        set
        {
            if (value != JobButton.CommandAction)
            {
                JobButton.CommandAction = value;
                NotifyPropertyChanged();
            }
        }
    }

    public string ButtonDescription
    {
        get
        {
            return JobButton.Description;
        }
        set
        {
            if (value != JobButton.Description)
            {
                JobButton.Description = value;
                NotifyPropertyChanged();
            }
        }
    }

    public DocumentSources ButtonJobAction
    {
        get
        {
            return JobButton.JobAction;
        }
        set
        {
            if (value != JobButton.JobAction)
            {
                JobButton.JobAction = value;
                NotifyPropertyChanged();
            }
        }
    }

    public int[] ButtonKeystrokes
    {
        get
        {
            // A new array is returned on each read, so a binding that alters it does not touch the
            // stored list. A null list reads as an empty array.
            return JobButton.Keystrokes?.ToArray() ?? Array.Empty<int>();
        }
        set
        {
            // Both sides are normalised so null and empty compare equal. For example, setting an
            // empty array over a null list changes nothing and raises no notification.
            var currentValue = JobButton.Keystrokes?.ToArray() ?? Array.Empty<int>();
            if (!(value ?? Array.Empty<int>()).SequenceEqual(currentValue))
            {
                // The stored list is replaced, not edited in place. Assigning null stores an empty
                // list rather than null.
                JobButton.Keystrokes = value?.ToList() ?? new System.Collections.Generic.List<int>();
                NotifyPropertyChanged();
            }
        }
    }

    public string ButtonName
    {
        get
        {
            return JobButton.Name;
        }
        set
        {
            if (value != JobButton.Name)
            {
                JobButton.Name = value;
                NotifyPropertyChanged();
            }
        }
    }

    public string ButtonScanProfile
    {
        get
        {
            return JobButton.ScanProfileName;
        }
        set
        {
            if (value != JobButton.ScanProfileName)
            {
                JobButton.ScanProfileName = value;
                NotifyPropertyChanged();
            }
        }
    }

    public bool ButtonShowFileCount
    {
        get
        {
            return JobButton.ShowFileCount;
        }
        set
        {
            if (value != JobButton.ShowFileCount)
            {
                JobButton.ShowFileCount = value;
                NotifyPropertyChanged();
            }
        }
    }

    public JobButtonTypes ButtonType
    {
        get
        {
            return JobButton.ButtonType;
        }
        set
        {
            if (value != JobButton.ButtonType)
            {
                JobButton.ButtonType = value;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>
    /// This reads and writes the same CommandAction field as ButtonCommandAction, so a change
    /// through either property shows in the other.
    /// </summary>
    public string ButtonURL
    {
        get
        {
            return JobButton.CommandAction;
        }
        set
        {
            if (value != JobButton.CommandAction)
            {
                JobButton.CommandAction = value;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Each field is reset through its property setter rather than on JobButton directly, so
    /// listeners see one notification for each field that was not already at its reset value.
    /// </summary>
    public void UnassignButton()
    {
        ButtonType = JobButtonTypes.None;
        ButtonName = string.Empty;
        ButtonAlias = string.Empty;
        ButtonDescription = string.Empty;
        ButtonColour = string.Empty;
        ButtonCommandAction = string.Empty;
        ButtonJobAction = DocumentSources.None;
        ButtonScanProfile = string.Empty;
        ButtonShowFileCount = false;
        ButtonKeystrokes = Array.Empty<int>();
    }
}
