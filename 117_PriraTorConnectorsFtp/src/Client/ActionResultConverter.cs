/*
 * Translates an ActionResult into the ActionProviderResult of the same name, one case per value.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Ftp.Client
{
  public static class ActionResultConverter
  {
    public static ActionProviderResult ToProviderResult(ActionResult action_result)
    {
      switch (action_result)
      {
        case ActionResult.Halt:
          return ActionProviderResult.Halt;

        case ActionResult.Fail:
          return ActionProviderResult.Fail;

        case ActionResult.Success:
          return ActionProviderResult.Success;

        case ActionResult.Retry:
          return ActionProviderResult.Retry;

        // Any unlisted value, such as an undefined cast integer, becomes Halt rather than
        // throwing.
        default:
          return ActionProviderResult.Halt;
      }
    }
  }
}
