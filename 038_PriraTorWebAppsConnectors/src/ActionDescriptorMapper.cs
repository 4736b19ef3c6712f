/*
 * Turns a registered action descriptor into an ActionInfo that carries only its Id, Name and
 * Description.
 */
using PriraTor.IntegrationServices.Client;

namespace PriraTor.WebApps.Connectors
{
    internal static class ActionDescriptorMapper
    {
        public static ActionInfo Map(IActionDescriptor actionDescriptor)
        {
            return new ActionInfo
            {
                Id = actionDescriptor.Id,
                Name = actionDescriptor.Name,
                Description = actionDescriptor.Description
            };
        }
    }
}
