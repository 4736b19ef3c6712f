/*
 * Holds the breadcrumb trail, the current crumb and the back/forward flags for binding. Each
 * setter raises a change notification so the view updates.
 */
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// The breadcrumb trail, its current crumb and whether back and forward are allowed (BreadCrumbsPresenter keeps them).
/// </summary>
public class BreadCrumbsViewModel : ObservableObject
{
    private List<IBreadCrumbsButton> _crumbs = new();
    private IBreadCrumbsButton _currentCrumb;
    private bool _navigateBackPermitted;
    private bool _navigateForwardPermitted;

    public List<IBreadCrumbsButton> Crumbs
    {
        get => _crumbs;
        set
        {
            // This is a reference comparison, so adding to or removing from the same list in place
            // raises no notification; a new list must be assigned for the view to refresh.
            if (value != _crumbs)
            {
                _crumbs = value;
                NotifyPropertyChanged();
            }
        }
    }

    public IBreadCrumbsButton CurrentCrumb
    {
        get => _currentCrumb;
        set
        {
            // A new notification is raised only when a different crumb instance is assigned;
            // reassigning the current crumb does nothing.
            if (value != _currentCrumb)
            {
                _currentCrumb = value;
                NotifyPropertyChanged();
            }
        }
    }

    public bool NavigateBackPermitted
    {
        get => _navigateBackPermitted;
        set => SetValueProperty(ref _navigateBackPermitted, value);
    }

    public bool NavigateForwardPermitted
    {
        get => _navigateForwardPermitted;
        set => SetValueProperty(ref _navigateForwardPermitted, value);
    }
}
