// Written for the build: RegisterGeneratedFactory, which the files and MVC modules call and which the Autofac version
// the web app takes no longer has. It registers a factory delegate: calling it resolves the delegate's return type
// from the container, handing the call's arguments on as typed parameters (matched to constructor parameters by type).
using System.Linq.Expressions;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Core;

namespace PriraTor.WebApps.Web.Injection;

public static class GeneratedFactoryExtensions
{
    public static IRegistrationBuilder<TDelegate, SimpleActivatorData, SingleRegistrationStyle> RegisterGeneratedFactory<TDelegate>(
        this ContainerBuilder builder) where TDelegate : Delegate
    {
        var invoke = typeof(TDelegate).GetMethod("Invoke")!;
        var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        var scope = Expression.Parameter(typeof(ILifetimeScope), "scope");
        // scope.Resolve(returnType, new Parameter[] { new TypedParameter(typeof(P1), p1), ... })
        var typedParameters = parameters.Select(p => (Expression)Expression.New(
            typeof(TypedParameter).GetConstructor(new[] { typeof(Type), typeof(object) })!,
            Expression.Constant(p.Type), Expression.Convert(p, typeof(object))));
        var resolve = typeof(ResolutionExtensions).GetMethod(nameof(ResolutionExtensions.Resolve),
            new[] { typeof(IComponentContext), typeof(Type), typeof(Parameter[]) })!;
        var body = Expression.Convert(
            Expression.Call(resolve, scope, Expression.Constant(invoke.ReturnType),
                Expression.NewArrayInit(typeof(Parameter), typedParameters)),
            invoke.ReturnType);
        var make = Expression.Lambda<Func<ILifetimeScope, TDelegate>>(
            Expression.Lambda<TDelegate>(body, parameters), scope).Compile();

        return builder.Register(context => make(context.Resolve<ILifetimeScope>()));
    }
}
