/*
 * Sets up MediatR with Autofac: the mediator itself, the pre and post processor pipeline
 * behaviours, processors found in this assembly, and a generic request validator.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using PriraTor.WebApps.Seedwork.API.Validators;
using MediatR;
using MediatR.Pipeline;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.WebApps.Web.Injection;

public class MediatorModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // With contravariant resolution, a handler registered for a base request type also handles
        // derived request types.
        builder.RegisterSource(new Autofac.Features.Variance.ContravariantRegistrationSource());

        // One mediator per lifetime scope, so handlers it resolves come from that scope.
        builder.RegisterType<Mediator>().As<IMediator>().InstancePerLifetimeScope();

        var services = new ServiceCollection();
        // Populating an empty ServiceCollection still adds Autofac's IServiceProvider and scope
        // factory registrations.
        builder.Populate(services);

        builder.RegisterGeneric(typeof(RequestPreProcessorBehavior<,>)).AsImplementedInterfaces();

        builder.RegisterGeneric(typeof(RequestPostProcessorBehavior<,>)).AsImplementedInterfaces();


        // Only the assembly holding this module is scanned for processors.
        builder.RegisterAssemblyTypes(ThisAssembly)
            .Where(t => t.GetInterfaces().Any(i =>
                i.IsClosedTypeOf(typeof(IRequestPreProcessor<>)) ||
                i.IsClosedTypeOf(typeof(IRequestPostProcessor<,>))
            ))
            .AsImplementedInterfaces();

        builder.RegisterGeneric(typeof(RequestValidator<>)).AsImplementedInterfaces();
    }
}
