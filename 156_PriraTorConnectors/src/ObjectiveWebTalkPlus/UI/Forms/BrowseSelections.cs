namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

/// <summary>The document type picked in the document type browser.</summary>
internal record DocTypeBrowseSelection(string Id, string Name);

/// <summary>The folder picked in the folder browser.</summary>
internal record FolderBrowseSelection(string Id, string Name);
