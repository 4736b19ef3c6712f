/*
 * Record pairing an Id with a Name; equality compares both values.
 */
namespace Forms_Dispatcher.UI.Wpf.Main;

internal record CampaignModel(string Id, string Name)
{ }
