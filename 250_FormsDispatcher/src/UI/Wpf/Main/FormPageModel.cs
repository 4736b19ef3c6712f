/*
 * Record of an Id and Name, compared by value, not reference.
 */
namespace Forms_Dispatcher.UI.Wpf.Main;

internal record FormPageModel(string Id, string Name)
{ }
