/*
 * Wraps a Search as a viewer item so search results can appear among browsable items and carry a
 * fixed container type and Id.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

public class ViewerItemSearchViewModel : ObservableObject, IViewerItem
{
    public object BaseObject
    {
        get => this.Search;
        // The `as` cast stores null when the value is not a Search.
        set => this.Search = value as Search;
    }

    public Search Search { get; set; }

    public string Id { get; set; }
    /// <summary>
    /// Plain properties: changes to these raise no notification.
    /// </summary>
    public string Name { get; set; }
    public ImageSource Icon { get; set; }
    public Dictionary<string, object> Properties { get; set; }
    public IBrowseObjectDefinition Tag { get; set; }
    public ContainerTypes ContainerType { get; set; }
    public bool CanSelect { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public ViewerItemSearchViewModel(Search search)
    {
        Search = search;
        Initialise();
    }

    public void Initialise()
    {
        ContainerType = ContainerTypes.SearchResults;
        // Every search item gets the same Id and ContainerType, so
        // ModeSelectorViewModel.BrowseMode treats two different searches as the same mode and
        // ignores the second.
        Id = "Search";
    }
}
