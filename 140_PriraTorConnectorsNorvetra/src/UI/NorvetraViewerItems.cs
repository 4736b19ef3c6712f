/*
 * Wraps Norvetra models and fixed folders as browse window items. The base constructor stores
 * BaseObject and then calls the virtual Initialise, so each subclass override fills Id, Name, Tag
 * and ContainerType from BaseObject before its own constructor body runs. Properties set by an
 * object initialiser, such as CanSelect in the mediator, are applied after that.
 */
using System.Windows.Media;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Norvetra.UI;

public class NorvetraViewerItem : IViewerItem
{
    /// <summary>
    /// Id, Name, Properties and Tag hold null until Initialise assigns them.
    /// </summary>
    public string Id { get; set; } = null!;

    public string Name { get; set; } = null!;

    public ImageSource? Icon { get; set; }

    public Dictionary<string, object?> Properties { get; set; } = null!;

    public IBrowseObjectDefinition Tag { get; set; } = null!;

    public ContainerTypes ContainerType { get; set; }

    public bool CanSelect { get; set; }

    public object? BaseObject { get; set; }

    public NorvetraViewerItem(object? base_object)
    {
        BaseObject = base_object;
        // This is a virtual call made from the constructor, so overrides must rely only on
        // BaseObject and not on fields set by subclass constructors.
        Initialise();
    }

    public virtual void Initialise()
    {

    }
}

public class NorvetraViewerItemRoot : NorvetraViewerItem
{
    public NorvetraViewerItemRoot(object? root_folder = null) : base(root_folder)
    {

    }

    /// <summary>
    /// Only the top root gets ContainerTypes.Root, and it leaves Id null.
    /// </summary>
    public override void Initialise()
    {
        Name = "Pages";
        Tag = BrowseTypes.ROOT;
        ContainerType = ContainerTypes.Root;
    }
}

public class NorvetraViewerItemDfaRoot : NorvetraViewerItem
{
    public NorvetraViewerItemDfaRoot(object? root_folder = null) : base(root_folder)
    {

    }
    
    public override void Initialise()
    {
        Id = "DFA Pages";
        Name = "DFA Pages";
        Tag = BrowseTypes.ROOT;
        ContainerType = ContainerTypes.Folder;
    }
}

public class NorvetraViewerItemRiaRoot : NorvetraViewerItem
{
    public NorvetraViewerItemRiaRoot(object? root_folder = null) : base(root_folder)
    {

    }

    public override void Initialise()
    {
        Id = "RIA Pages";
        Name = "RIA Pages";
        Tag = BrowseTypes.ROOT;
        ContainerType = ContainerTypes.Folder;
    }
}

public class NorvetraViewerItemDfaPage : NorvetraViewerItem
{
    public NorvetraViewerItemDfaPage(object folder) : base(folder)
    {

    }

    public override void Initialise()
    {
        // The cast throws if BaseObject is not an IndexingPage; DFA and RIA pages differ only in
        // Tag.
        var item = (WebApps.Pages.Indexing.IndexingPage)BaseObject!;

        Id = item.Id!;
        Name = item.Name!;
        Tag = BrowseTypes.DFA_PAGE;
        ContainerType = ContainerTypes.Folder;
    }
}

public class NorvetraViewerItemRiaPage : NorvetraViewerItem
{
    public NorvetraViewerItemRiaPage(object folder) : base(folder)
    {

    }

    public override void Initialise()
    {
        var item = (WebApps.Pages.Indexing.IndexingPage)BaseObject!;

        Id = item.Id!;
        Name = item.Name!;
        Tag = BrowseTypes.RIA_PAGE;
        ContainerType = ContainerTypes.Folder;
    }
}

public class NorvetraViewerItemQueueType : NorvetraViewerItem
{
    public NorvetraViewerItemQueueType(object folder) : base(folder)
    {

    }

    public override void Initialise()
    {
        var item = (WebApps.Pages.Indexing.QueueType)BaseObject!;

        // The model's Id is turned into a string, and GetDataAsync passes that string back to the
        // client to list queues.
        Id = item.Id!.ToString()!;
        Name = item.Name!;
        Tag = BrowseTypes.QUEUE_TYPE;
        ContainerType = ContainerTypes.Folder;
    }
}

public class NorvetraViewerItemQueue : NorvetraViewerItem
{
    public NorvetraViewerItemQueue(object folder) : base(folder)
    {

    }

    public override void Initialise()
    {
        var item = (WebApps.Pages.Indexing.Queue)BaseObject!;

        Id = item.Id!.ToString()!;
        Name = item.Name!;
        Tag = BrowseTypes.QUEUE;
        ContainerType = ContainerTypes.Folder;
    }
}

/// <summary>
/// One context menu entry: a label and the command run when it is chosen.
/// </summary>
public class NorvetraViewerContextMenuViewModel : IViewerContextMenuViewModel
{
    public string? Name { get; set; }

    public System.Windows.Input.ICommand? ItemCommand { get; set; }
}
