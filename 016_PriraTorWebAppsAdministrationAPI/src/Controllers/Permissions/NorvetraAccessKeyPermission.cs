/*
 * Action filter attribute that only holds an entity name and the name of its id property; it
 * overrides no filter method itself.
 */
using Microsoft.AspNetCore.Mvc.Filters;

namespace PriraTor.WebApps.Administration.API.Controllers.Permissions;

public class NorvetraAccessKeyPermission : ActionFilterAttribute
{
    public NorvetraAccessKeyPermission(string entityName, string entityIdProp)
    {
        EntityName = entityName;
        EntityIdProp = entityIdProp;
    }

    public string EntityName { get; set; }
    public string EntityIdProp { get; set; }
}
