using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Leap.UI.WPF;

/// <summary>
/// The upload's folder browse reads DialogUtil.ShowBrowseWindowForId's answer by the names Result and
/// BrowseObjectId: the result and the picked matter or folder id.
/// </summary>
static class BrowseWindowResultExtensions
{
  extension((ActionResult result, string? value) browse_result)
  {
    public ActionResult Result => browse_result.result;

    public string? BrowseObjectId => browse_result.value;
  }
}
