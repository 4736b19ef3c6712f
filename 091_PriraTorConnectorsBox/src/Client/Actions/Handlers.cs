using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.Box.Client.Actions;

/// <summary>
/// Supplies the object definitions a file system browse window is set up with (folders, or documents).
/// </summary>
public interface IFileSystemBrowseHandler
{
    BrowseObjectDefinition[] ObjectDefinitions { get; }
}

/// <summary>
/// Lets the user pick values for a metadata field of one type (FieldType), from the template's options.
/// </summary>
public interface ISelectHandler
{
    string FieldType { get; }

    (ActionResult Result, string[] Items) GetItems(IContext context, string[] options);
}
