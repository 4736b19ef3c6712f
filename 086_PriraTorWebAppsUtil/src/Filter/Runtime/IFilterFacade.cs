/*
 * Runs a filter over string input with either a ready context or one configured through a
 * FilterContextBuilder callback; IFilterNode evaluates filter data against a context.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Runtime;

public interface IFilterFacade
{
    Task<FilterResult> Process(IFilterContext context, string input);

    Task<FilterResult> Process(Action<FilterContextBuilder> builder, string input);
}

internal interface IFilterNode
{
    Task<IFilterData> Execute(IFilterContext context, IFilterData input);
}
