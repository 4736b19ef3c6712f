/*
 * Holds the selected browse mode and the list of mode buttons, raising change notifications when
 * either is replaced.
 */
using System.Collections.Generic;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

public class ModeSelectorViewModel : ObservableObject
{
    /// <summary>
    /// Being internal, other classes in the assembly can set this directly without raising a
    /// BrowseMode notification.
    /// </summary>
    internal IViewerItem _browseMode;
    private IList<ModeSelectorButton> _buttons;

    public IViewerItem BrowseMode
    {
        get => _browseMode;
        set
        {
            // Compares by ContainerType and Id, not by reference, so a different instance with the
            // same pair is ignored and the old instance stays; value itself must not be null.
            if (value.ContainerType != _browseMode?.ContainerType || value.Id != _browseMode?.Id)
            {
                _browseMode = value;
                NotifyPropertyChanged("BrowseMode");
            }
        }
    }

    public IList<ModeSelectorButton> Buttons
    {
        get => _buttons;
        set
        {
            // Reference comparison only: changing the contents of the same list raises no
            // notification.
            if (value != _buttons)
            {
                _buttons = value;
                NotifyPropertyChanged("Buttons");
            }
        }
    }
}
