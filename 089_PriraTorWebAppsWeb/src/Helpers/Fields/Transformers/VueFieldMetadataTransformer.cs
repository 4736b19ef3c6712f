/*
 * Assigns a hidden ID-counter field its next value by asking the authority server to increment the
 * named counter, changing the field's Vue model in place. Only IDField fields whose Vue model is a
 * VueIDCounterFieldModel are handled; every other field passes through unchanged. Failures are
 * logged, and the value then stays empty.
 */
using System.Security.Principal;
using Autofac;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Integrations.AuthorityServer;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using PriraTor.WebApps.Web.Requests.Fields.Handlers;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Helpers.Fields.Transformers;

public class VueFieldMetadataTransformer
{
   private readonly ILifetimeScope _scope;
   private readonly SettingsModel _settings;
   private readonly ILogger<ExecuteLookupRequestHandler> _logger;

   public VueFieldMetadataTransformer(ILifetimeScope scope, SettingsModel settings, ILogger<ExecuteLookupRequestHandler> logger)
   {
       _scope = scope;
       _settings = settings;
       _logger = logger;
   }

   public void Transform(ItemMetaDataField imf, IFilterContext? filterContext = null)
   {
       if (imf.Vue == null)
       {
           return;
       }
       switch (imf.FieldType)
       {
           case FieldTypes.IDField:
           {
               if (imf.Vue is not VueIDCounterFieldModel vueIdCounter) return;
               // A field that already has a value, or is visible, keeps its current value.
               if (string.IsNullOrEmpty(vueIdCounter.Value) && vueIdCounter.Hidden)
               {
                   // The child scope is disposed when this block ends, which releases the services
                   // resolved from it.
                   using var scope = _scope.BeginLifetimeScope();
                   try
                   {
                       // Blocks until the async call finishes, sending the user id (null when no
                       // principal resolves), the machine name and a new Guid.
                       vueIdCounter.Value = scope.Resolve<IAuthorityServerService>().IncrementIDCounter(vueIdCounter.IDCounterName, scope.Resolve<IPrincipal?>()?.GetUserId(), Environment.MachineName, Guid.NewGuid())
                           .GetAwaiter().GetResult().OutputValue;
                   }
                   catch (Exception e)
                   {
                       // The exception is swallowed here, so Transform still returns normally.
                       _logger.LogError(e, "Unable to read counter information from authority server");
                   }
               }
               break;
           }
       }
   }
}
