/*
 * Defines the items and menu entries shown in the browse window. Each item wraps its source model
 * in BaseObject, and its Initialise override derives Id, Name, Tag and ContainerType from that
 * model. Matter and folder items are tagged with BrowseTypes values, while the root item uses the
 * definition it wraps as its own tag.
 */
using System;
using System.Windows.Input;

using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using PriraTor.Connectors.Leap.ApiClients.Models;
using System.Windows.Media;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.UI;

public class LeapViewerContextMenuViewModel : IViewerContextMenuViewModel
{
  public String Name { get; set; }
  public ICommand ItemCommand { get; set; }
}

public class LeapViewerItem : IViewerItem
{
  public String Id { get; set; }
  public String Name { get; set; }
  public ImageSource Icon { get; set; }
  public Dictionary<String, Object> Properties { get; set; }
  public IBrowseObjectDefinition Tag { get; set; }
  public ContainerTypes ContainerType { get; set; }
  public bool CanSelect { get; set; }

  public Object BaseObject { get; set; }

  /// <summary>
  /// Initialise runs inside the base constructor, before any derived constructor body, so overrides
  /// may rely only on BaseObject.
  /// </summary>
  public LeapViewerItem(Object base_object)
  {
    BaseObject = base_object;
    Initialise();
  }

  public virtual void Initialise()
  { }
}

public class LeapViewerItemFolder : LeapViewerItem
{
  public LeapViewerItemFolder(MatterDocFoldersJson folder) : base(folder)
  { }

  public override void Initialise()
  {
    // A BaseObject that is not a folder model leaves Id and Name unset.
    if (BaseObject is MatterDocFoldersJson folder)
    {
      Id = folder.FolderId;
      Name = folder.FolderName;
    }
    Tag = BrowseTypes.FOLDER;
    ContainerType = ContainerTypes.Folder;
  }
}

class LeapViewerItemMatter : LeapViewerItem
{
  public LeapViewerItemMatter(IMatter matter) : base(matter)
  { }
  public LeapViewerItemMatter(MattersReadMatter matter) : base(matter)
  { }

  public override void Initialise()
  {
    // Id is always the matter id as text, but Name depends on the model: the first description for
    // IMatter, the file number for the read model.
    switch (BaseObject)
    {
      case IMatter matter:
        {
          Id = $"{matter.MatterId}";
          Name = matter.FirstDescription;
        }
        break;

      case MattersReadMatter matter:
        {
          Id = $"{matter.MatterId}";
          Name = matter._File.Number;
        }
        break;
    }

    Tag = BrowseTypes.MATTER;
    ContainerType = ContainerTypes.Folder;
  }
}

public class LeapViewerItemRoot : LeapViewerItem
{
  public LeapViewerItemRoot(BrowseObjectDefinition root_folder) : base(root_folder)
  { }

  public override void Initialise()
  {
    // The only constructor takes a BrowseObjectDefinition, so this cast matches what it stores.
    var bd = (BrowseObjectDefinition)BaseObject;
    Id = $"{bd.Id}";
    Name = bd.Description;
    Tag = bd;
    ContainerType = ContainerTypes.Root;
  }
}
