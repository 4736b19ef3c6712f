/*
 * Registers the web layer's MVC plumbing with Autofac: context accessors, URL helpers, file
 * response and content-type services, the session service and accessor, the form-field
 * translation, transformation and conversion services, and, by scanning this assembly, the MediatR
 * handlers and FluentValidation validators. Load makes the plain registrations, then calls
 * registerFields, then runs the two scans. Lifetimes differ on purpose. Shared services are single
 * instances, and URL helpers are built per dependency from the current action. The session
 * accessor and request-options factory live per lifetime scope, so they follow the current
 * request's scope.
 */
using System.Reflection;
using Autofac;
using Autofac.Core;
using Autofac.Features.Indexed;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Web.Helpers.Apps.Indexing;
using PriraTor.WebApps.Web.Helpers.Fields;
using PriraTor.WebApps.Web.Helpers.Fields.IMF;
using PriraTor.WebApps.Web.Helpers.Fields.Transformers;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
using PriraTor.WebApps.Web.Requests;
using PriraTor.WebApps.Web.Requests.Fields.Handlers;
using PriraTor.WebApps.Web.Requests.Home.Handlers;
using PriraTor.WebApps.Web.Session;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.StaticFiles;
using MediatR;

namespace PriraTor.WebApps.Web.Injection
{
    public class MvcModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One accessor instance serves all requests and hands back the context of whichever
            // request is calling.
            builder.RegisterType<HttpContextAccessor>().As<IHttpContextAccessor>().SingleInstance();
            builder.RegisterType<ActionContextAccessor>().As<IActionContextAccessor>().SingleInstance();

            builder.RegisterType<UrlHelperFactory>().As<IUrlHelperFactory>().SingleInstance();
            // A fresh IUrlHelper is built for each dependency from the action context current at
            // resolve time, so it must be resolved while an action runs to be bound to that
            // action.
            builder
                .Register(context =>
                {
                    var urlHelperFactory = context.Resolve<IUrlHelperFactory>();
                    var actionContextAccessor = context.Resolve<IActionContextAccessor>();

                    return urlHelperFactory.GetUrlHelper(actionContextAccessor.ActionContext);
                })
                .As<IUrlHelper>()
                .InstancePerDependency();
            // The forms API's token-error message handler (021) takes the concrete helper: one over the current action,
            // or over the current request where the handler is sent outside an action.
            builder
                .Register(context =>
                {
                    var actionContext = context.Resolve<IActionContextAccessor>().ActionContext;
                    // With no current request, an empty DefaultHttpContext is used so route data
                    // and an action context can still be built from it.
                    var httpContext = context.Resolve<IHttpContextAccessor>().HttpContext ?? new DefaultHttpContext();
                    // Without an action context, one is assembled from the request's route data
                    // and an empty ActionDescriptor.
                    return new UrlHelper(actionContext ?? new ActionContext(httpContext, httpContext.GetRouteData(), new Microsoft.AspNetCore.Mvc.Abstractions.ActionDescriptor()));
                })
                .AsSelf()
                .InstancePerDependency();

            builder.RegisterType<MenuItemFactory>().AsSelf();

            // Registered by its concrete type only, as one shared instance.
            builder.RegisterType<LegacyQueueCreationFacade>().SingleInstance();

            builder.RegisterType<LegacyPageService>().InstancePerDependency();

            // LocalFileResponseFactory is exposed under every interface it implements.
            // FileExtensionContentTypeProvider maps file extensions to MIME types from its
            // built-in table.
            builder.RegisterType<LocalFileResponseFactory>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FileExtensionContentTypeProvider>().As<IContentTypeProvider>().SingleInstance();

            
            
            // One session service for the whole container, unlike ContextSessionAccessor below,
            // which is made once per lifetime scope.
            builder
                .RegisterType<CachedSessionService>()
                .As<ISessionService>()
                .SingleInstance();

            registerFields(builder);

            // Both scans use ThisAssembly, the assembly holding this module, so handlers and
            // validators in other assemblies are not picked up here.
            builder.RegisterMediatrHandlers(ThisAssembly);
            builder.RegisterApiValidators(ThisAssembly);
            
            // Resolves within the same lifetime scope share one accessor, while each new scope
            // gets its own.
            builder
                .RegisterType<ContextSessionAccessor>()
                .As<ISessionAccessor>()
                .InstancePerLifetimeScope();
            
            builder.RegisterType<IntegrationRequestOptionsFactory>().AsSelf().InstancePerLifetimeScope();

        }

        private void registerFields(ContainerBuilder builder)
        {
            // RegisterGeneratedFactory turns the proxy's Factory delegate into one shared delegate
            // that creates a new proxy on each call, matching the per-dependency proxy registered
            // next.
            builder.RegisterGeneratedFactory<MvcFormFieldCollectionProxy.Factory>().SingleInstance();
            builder.RegisterType<MvcFormFieldCollectionProxy>().InstancePerDependency();

            // Each MvcFieldValueTranslator<TField> is keyed by its TField; a field type with none is read by the
            // unknown-field translator. The translators log to Serilog under their own type.
            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(type => type.IsClosedTypeOf(typeof(MvcFieldValueTranslator<>)))
                .Keyed<MvcFieldValueTranslator>(type => type.BaseType!.GetGenericArguments()[0])
                .WithParameter(new ResolvedParameter((parameter, _) => parameter.ParameterType == typeof(Serilog.ILogger),
                    (parameter, _) => Serilog.Log.ForContext(parameter.Member.DeclaringType!)))
                .SingleInstance();
            // Registered by its own type so Locate below can resolve it as the fallback.
            builder.RegisterType<UnknownFieldTranslator>().SingleInstance();
            // Translator keys come from the first generic argument of each translator's direct
            // base type, so a translator must derive directly from MvcFieldValueTranslator<TField>
            // to be keyed. Locate is one shared delegate that captures the keyed index and the
            // fallback, and each call looks up the field's exact runtime type. For example, a
            // field of type X gets X's translator, but a subclass of X with no translator of its
            // own gets the unknown translator.
            builder.Register<MvcFieldValueTranslator.Locate>(context =>
            {
                var translators = context.Resolve<IIndex<Type, MvcFieldValueTranslator>>();
                var unknown = context.Resolve<UnknownFieldTranslator>();
                return field => translators.TryGetValue(field.GetType(), out var translator) ? translator : unknown;
            }).SingleInstance();
            
            builder.RegisterType<MetadataToFieldMapper>().As<IMetadataToFieldMapper>().SingleInstance();
            // The fields API's handlers find a page's fields through the page service (written for the build).
            builder.RegisterType<FieldLocatorStrategy>().As<IFieldLocatorStrategy>().InstancePerDependency();
            
            builder.RegisterType<ItemMetadataFieldFactory>().AsSelf().SingleInstance();
            
            builder.RegisterType<VueFieldTransformer>().AsSelf().SingleInstance();
            builder.RegisterType<VueFieldMetadataTransformer>().AsSelf().SingleInstance();
            builder.RegisterType<VueHelper>().AsSelf().SingleInstance();
            // These two factories are made per dependency, unlike the Vue transformers and helper
            // above, which are shared.
            builder.RegisterType<VuePaymentProviderFactory>().InstancePerDependency();
            builder.RegisterType<VueExternalApiEndpointFactory>().InstancePerDependency();
            
            builder.RegisterType<MetadataUpgrader>().AsSelf().SingleInstance();
            
            // Each type in this assembly closing IItemMetadataFieldFactory<T> is exposed under all
            // its interfaces as one shared instance, so a new factory type is picked up without a
            // change here.
            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(type => type.IsClosedTypeOf(typeof(IItemMetadataFieldFactory<>)))
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<FieldResultConverter>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FieldGridResultConverter>().AsImplementedInterfaces().SingleInstance();
            
            // A single lock provider for the container, so any locks it hands out are shared by
            // all its consumers.
            builder.RegisterType<LookupLockProvider>().SingleInstance();
        }
    }
}
