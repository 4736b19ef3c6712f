using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
  internal partial class BrowseFieldValidValues
  {
    /// <summary>Values are set only through the browse dialog, so this never changes the field.</summary>
    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
      return Task.FromResult(ActionResult.NODATACHANGE);
    }
  }
}
