namespace Forms_Dispatcher.UI.Wpf.Main;

/// <summary>
/// A share link of the selected page.
/// </summary>
internal record ShareLinkModel(string Id, string Name, string? Url, bool Public)
{ }
