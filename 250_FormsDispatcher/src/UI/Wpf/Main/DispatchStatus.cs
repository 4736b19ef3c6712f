namespace Forms_Dispatcher.UI.Wpf.Main;

/// <summary>
/// The state of one CSV row's dispatch.
/// </summary>
internal enum DispatchStatus
{
    None,
    Succeeded,
    Failed
}
