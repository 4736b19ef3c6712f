/*
 * Converts the SDK's ActionResult and ActionProviderResult values into one another and into
 * IntegrationActionResult, using three extension methods that are each a single switch expression.
 * Any value without an arm throws ArgumentException naming the input.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors
{
    internal static class ActionResultConverter
    {
        /// <summary>
        /// Maps by meaning even though the names differ: UserCancelled becomes UserCancel and
        /// UserAccepted becomes UserOk.
        /// </summary>
        public static ActionProviderResult ToActionProviderResult(this ActionResult input)
        {
            return input switch
            {
                ActionResult.Unauthorised => ActionProviderResult.Unauthorised,
                ActionResult.UserCancelled => ActionProviderResult.UserCancel,
                ActionResult.UserAccepted => ActionProviderResult.UserOk,
                ActionResult.Error => ActionProviderResult.Error,
                _ => throw new ArgumentException($"ActionResult {input} is not supported", nameof(input)),
            };
        }

        public static IntegrationActionResult ToIntegrationActionResult(this ActionResult input)
        {
            return input switch
            {
                ActionResult.Error => IntegrationActionResult.Error,
                ActionResult.UserCancelled => IntegrationActionResult.UserCancelled,
                ActionResult.UserAccepted => IntegrationActionResult.UserAccepted,
                ActionResult.Unauthorised => IntegrationActionResult.Unauthorised,
                _ => throw new ArgumentException($"ActionResult {input} is not supported", nameof(input)),
            };
        }

        /// <summary>
        /// NotSupported is folded into Error, so after this conversion a caller cannot tell an
        /// unsupported action from a failed one.
        /// </summary>
        public static IntegrationActionResult ToIntegrationActionResult(this ActionProviderResult input)
        {
            return input switch
            {
                ActionProviderResult.Error => IntegrationActionResult.Error,
                ActionProviderResult.Unauthorised => IntegrationActionResult.Unauthorised,
                ActionProviderResult.UserOk => IntegrationActionResult.UserAccepted,
                ActionProviderResult.UserCancel => IntegrationActionResult.UserCancelled,
                ActionProviderResult.NotSupported => IntegrationActionResult.Error,
                _ => throw new ArgumentException($"ActionProviderResult {input} is not supported", nameof(input)),
            };
        }
    }
}
