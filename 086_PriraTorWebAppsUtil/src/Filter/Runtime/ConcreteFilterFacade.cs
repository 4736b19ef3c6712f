/*
 * Runs filter text against a context, creating a new FilterHelper with its own logger on every
 * call. The builder overload starts from the factory's Default builder, lets the caller's callback
 * add or remove members, and only then builds, so the callback's changes are part of the context
 * used.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Runtime;

public class ConcreteFilterFacade : IFilterFacade
{
    private readonly ILoggerFactory _loggerFactory;
    private FilterContextBuilderFactory _filterContextBuilderFactory;
    
    public ConcreteFilterFacade(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    public async Task<FilterResult> Process(IFilterContext context, string input)
    {
        return await new FilterHelper(context, _loggerFactory.CreateLogger<FilterHelper>()).Process(input);
    }

    public Task<FilterResult> Process(Action<FilterContextBuilder> builderFunction, string input)
    {
        _filterContextBuilderFactory = new FilterContextBuilderFactory();
        var builder = _filterContextBuilderFactory.Default();
        
        builderFunction(builder);

        return Process(builder.Build(), input);
    }
}
