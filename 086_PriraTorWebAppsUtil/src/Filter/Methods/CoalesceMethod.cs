/*
 * Returns the first argument whose text is non-empty, as a string primitive, and ignores the
 * input. parseArgValue converts each string, int, double or object primitive to a
 * FilterPrimitive<string> and reports success only when that text is non-empty. Empty or
 * unsupported arguments are skipped. With no args, or when none qualifies, the result is null.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class CoalesceMethod : IFilterMethod
{
    private readonly ILog _logger = LogProvider.For<CoalesceMethod>();

    public string Name => "coalesce";

    public async Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        // An absent or empty argument list is logged at debug level and yields null.
        if (args == null || args.Length == 0)
        {
            _logger.Debug("No args provided");
            return null;
        }

        foreach (var arg in args)
        {
            bool success;
            var result = parseArgValue(arg, out success);
            if (success)
            {
                if (!string.IsNullOrEmpty(result.Value))
                {
                    return result;
                }
            }
        }

        return null;

    }

    /// <summary>
    /// Int and double primitives always succeed because their text is never empty; strings and
    /// objects need non-empty text. A failing argument still returns an empty-string primitive with
    /// success false, after a debug log entry.
    /// </summary>
    private IFilterPrimitive<string> parseArgValue(IFilterData? arg, out bool success)
    {
        success = false;
        switch (arg)
        {
            case IFilterPrimitive<string> primitiveString:
                {
                    if (!string.IsNullOrEmpty(primitiveString.Value))
                    {
                        success = true;
                        return new FilterPrimitive<string>("string", primitiveString.Value);
                    }

                    break;
                }
            case IFilterPrimitive<int> primitiveInt:
                success = true;
                return new FilterPrimitive<string>("string", primitiveInt.Value.ToString());
            case IFilterPrimitive<double> primitiveFloat:
                success = true;
                return new FilterPrimitive<string>("string", primitiveFloat.Value.ToString());
            case IFilterPrimitive<object> primitiveObject:
                {
                    if (!string.IsNullOrEmpty(primitiveObject.Value?.ToString()))
                    {
                        success = true;
                        return new FilterPrimitive<string>("string", primitiveObject.Value.ToString());
                    }

                    break;
                }
        }
        success = false;
        _logger.Debug("Collection includes null/empty value. Assuming empty string");
        return new FilterPrimitive<string>("string",string.Empty);
    }
}
