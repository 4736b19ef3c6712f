// Missing from the shipped part: the strategy the run-output handler resolves (IOutputStrategy) and
// the item runner the output strategies share (IOutputItemRunner). Each hands the work to the typed
// strategy or runner registered for the configuration's own interface (IOutputStrategy<IEmailOutput>,
// IOutputItemRunner<IMetadataOutputItem>, ...).
using System.IO.Abstractions;
using Autofac;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.Output.Items;

namespace PriraTor.WebApps.Forms.Output
{
    public interface IOutputStrategy
    {
        Task Run(IOutput output, OutputStrategyContext context);
    }

    public class OutputStrategy : IOutputStrategy
    {
        private readonly IComponentContext _context;

        public OutputStrategy(IComponentContext context)
        {
            _context = context;
        }

        public Task Run(IOutput output, OutputStrategyContext context)
        {
            var strategy = TypedResolver.Resolve(_context, typeof(IOutputStrategy<>), output);
            return (Task)strategy.GetType().GetMethod(nameof(IOutputStrategy<IOutput>.Run))!.Invoke(strategy, new object[] { output, context })!;
        }
    }

    internal static class TypedResolver
    {
        /// <summary>
        /// The service closed over one of the interfaces the configuration implements; none
        /// registered is an error the caller reports.
        /// </summary>
        public static object Resolve(IComponentContext context, Type openService, object configuration)
        {
            foreach (var type in configuration.GetType().GetInterfaces())
            {
                if (context.TryResolve(openService.MakeGenericType(type), out var service))
                    return service;
            }

            throw new NotSupportedException($"No {openService.Name} handles {configuration.GetType()}");
        }
    }
}

namespace PriraTor.WebApps.Forms.Output.Items
{
    public interface IOutputItemRunner
    {
        Task Run(IDirectoryInfo outputDirectory, IOutputItem item, IBundle submission, CancellationToken cancellationToken = default);
    }

    public class OutputItemRunner : IOutputItemRunner
    {
        private readonly IComponentContext _context;

        public OutputItemRunner(IComponentContext context)
        {
            _context = context;
        }

        public Task Run(IDirectoryInfo outputDirectory, IOutputItem item, IBundle submission, CancellationToken cancellationToken = default)
        {
            var runner = TypedResolver.Resolve(_context, typeof(IOutputItemRunner<>), item);
            return (Task)runner.GetType().GetMethod("Run", new[] { typeof(IDirectoryInfo), runner.GetType().GetInterfaces()
                    .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IOutputItemRunner<>) && i.GenericTypeArguments[0].IsInstanceOfType(item))
                    .GenericTypeArguments[0], typeof(IBundle), typeof(CancellationToken) })!
                .Invoke(runner, new object[] { outputDirectory, item, submission, cancellationToken })!;
        }
    }
}
