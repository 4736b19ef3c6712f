/*
 * Describes one entry in the browse window, with a WPF icon, free-form named properties, container
 * kind, selectability and an underlying object, plus context menu entries that pair a caption with
 * a WPF command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface IViewerContextMenuViewModel
{
    string? Name { get; set; }

    ICommand? ItemCommand { get; set; }
}

public interface IViewerItem
{
    string? Id { get; set; }

    string? Name { get; set; }

    ImageSource? Icon { get; set; }

    Dictionary<string, object>? Properties { get; set; }

    IBrowseObjectDefinition? Tag { get; set; }

    ContainerTypes ContainerType { get; set; }

    bool CanSelect { get; set; }

    object? BaseObject { get; set; }

    void Initialise();
}
