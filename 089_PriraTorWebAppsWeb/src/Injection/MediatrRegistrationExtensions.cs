/*
 * Extension methods that scan an assembly and register the MediatR handlers or FluentValidation
 * validators Autofac finds there, each under every interface it implements. Both return the
 * scanning registration builder, so a caller could chain further settings onto the scan.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Features.Scanning;
using FluentValidation;

namespace PriraTor.WebApps.Web.Injection
{
    public static class MediatrRegistrationExtensions
    {
        /// <summary>
        /// Keeps types with any closed interface of the four MediatR handler shapes. When filter is
        /// null every such type is kept; otherwise only those for which it returns true. A class
        /// implementing both IRequestHandler&lt;A,B&gt; and INotificationHandler&lt;C&gt; is
        /// exposed as both, and as any other interface it has.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle>
            RegisterMediatrHandlers(
                this ContainerBuilder builder, Assembly assembly, Func<Type, bool> filter = null)
        {
            return builder.RegisterAssemblyTypes(assembly)
                    .Where(t => t.GetInterfaces().Any(i =>
                        i.IsClosedTypeOf(typeof(MediatR.IRequestHandler<,>)) ||
                        i.IsClosedTypeOf(typeof(MediatR.IStreamRequestHandler<,>)) ||
                        i.IsClosedTypeOf(typeof(MediatR.IRequestHandler<>)) ||
                        i.IsClosedTypeOf(typeof(MediatR.INotificationHandler<>)))
                    )
                    .Where(f => filter?.Invoke(f) ?? true)
                    .AsImplementedInterfaces()
                ;
        }

        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle>
            RegisterApiValidators(this ContainerBuilder builder, Assembly assembly)
        {
            // IsClosedTypeOf looks through base types and interfaces, so a validator deriving from
            // AbstractValidator<T> matches and is registered as IValidator<T>.
            return builder.RegisterAssemblyTypes(assembly)
                .Where(t => t.IsClosedTypeOf(typeof(IValidator<>)))
                .Where(t => true).AsImplementedInterfaces();
        }
    }
}
