/*
 * Joins a collection into one string. parseAndNormalise flattens each element into zero or more
 * strings, and those strings are combined with the separator given as the first argument. An
 * optional second argument names a property to read from object elements. Nested collections are
 * flattened recursively, and an empty input or one that is not a collection returns an empty
 * string instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class JoinFilterMethod : IFilterMethod
{
    public string Name => "join";
    private readonly ILog _logger = LogProvider.For<SumFilterMethod>();

    public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
    {

        // This check comes before argument validation, so an empty input returns "" even when the
        // arguments are missing.
        if (input is not IFilterCollectionData data || !data.Any())
        {
            _logger.Warn("Input collection is null or empty. Returning empty string");
            return Task.FromResult( (IFilterData)new FilterPrimitive<string>("result", "") );
        }
        //perform attribute join
        if (args.Length < 1)
        {
            throw new FilterHelperException("Incorrect number of arguments");
        }

        // The separator must be a string held in an object primitive; a typed string primitive or
        // a non-string value leaves it null and leads to the exception below.
        var joinChar = (args[0] as IFilterPrimitive<object>)?.Value as string;

        if (joinChar == null)
        {
            throw new FilterHelperException("Invalid join character, can only join using string types.");
        }

        string objectPropSelector = null;

        if (args.Length > 1)
        {
            objectPropSelector = (args[1] as IFilterPrimitive<object>)?.Value as string;
        }

        // Select is lazy, so parseAndNormalise runs for each element only when the final join
        // enumerates the result.
        var parsed = data.Select(i =>
        {
            return parseAndNormalise(i,objectPropSelector);
        } );

        // SelectMany merges the per-element sequences in order; for example, a nested collection
        // of "a" and "b" followed by 5 contributes "a", "b", "5".
        return Task.FromResult((IFilterData)new FilterPrimitive<string>("result",

            parsed.SelectMany(x => x).Select(p => p.Value) //To handle collections where an object returns more than one string
                .Join(joinChar)));
    }

    /// <summary>
    /// As an iterator, nothing runs until enumeration, including the final throw for unsupported
    /// data. Strings, ints and doubles yield one string each, null yields an empty string, and
    /// collections yield the strings of their elements in order.
    /// </summary>
    private IEnumerable<IFilterPrimitive<string>> parseAndNormalise(IFilterData arg, string objectProp = null)
    {
        switch (arg)
        {
            case IFilterPrimitive<string> stringArg:
                yield return new FilterPrimitive<string> ( "string", stringArg.Value );
                yield break;
            case IFilterPrimitive<int> intArg:
                yield return new FilterPrimitive<string> ( "string", intArg.Value.ToString() );
                yield break;
            case IFilterPrimitive<double> doubleArg:
                yield return new FilterPrimitive<string> ( "string", doubleArg.Value.ToString() );
                yield break;
            case IFilterObjectData objArg:
            {
                // The selector applies only at this level: the recursive call passes none, so an
                // object found inside the property value yields a null entry.
                if (objectProp != null)
                {
                    var prop = objArg[objectProp];
                    var parsed = parseAndNormalise(prop);
                    foreach (var p in parsed)
                    {
                        yield return p;
                    }
                    yield break; //if object prop not specified, return null;
                }
                    
                // Without a selector, an object contributes a single null entry instead of being
                // skipped.
                yield return null;
                yield break;
            }
            case null:
                _logger.Debug("Collection includes null/empty value. Assuming empty string");
                yield return new FilterPrimitive<string> ( "string", string.Empty ) ;
                yield break;
            case IFilterCollectionData filterCollection:
            {
                // Elements of a nested collection are parsed without the selector, so objects
                // inside nested collections are not read by property.
                foreach (var c in filterCollection)
                {
                    var arr = parseAndNormalise (c) ;
                    foreach (var s in arr)
                    {
                        yield return s;
                    }
                }
                yield break ;
            }
        }

        throw new InvalidOperationException("Can only normalise primitive");
    }
}
