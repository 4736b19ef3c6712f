/*
 * Maps service status codes onto the two SDK result enums used by actions and by action providers.
 * For actions, only SUCCEEDED and FAILED have direct counterparts, and every other code becomes
 * FATAL_ERROR. For providers, FATAL_ERROR maps to FAILED and any unlisted code to NOT_CONFIGURED.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Service;
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client
{
    public static class StatusCodeConverter
    {
        public static ActionResult ToActionResult(StatusCodes status_code)
        {
            switch (status_code)
            {
                case StatusCodes.SUCCEEDED:
                    return ActionResult.SUCCEEDED;

                case StatusCodes.FAILED:
                    return ActionResult.FAILED;

                default:
                    return ActionResult.FATAL_ERROR;
            }
        }

        public static ActionProviderResult ToActionProviderResult(StatusCodes status_code)
        {
            switch (status_code)
            {
                case StatusCodes.SUCCEEDED:
                    return ActionProviderResult.CONFIGURED;

                case StatusCodes.FAILED:
                    // A FAILED status reaches providers as an invalid setting rather than as a
                    // failure.
                    return ActionProviderResult.INVALID_SETTING;

                case StatusCodes.FATAL_ERROR:
                    return ActionProviderResult.FAILED;

                default:
                    return ActionProviderResult.NOT_CONFIGURED;
            }
        }
    }
}
