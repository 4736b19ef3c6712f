/*
 * Builds one string by applying a composite format string, taken from the first argument, to a
 * list of values, and returns it as a string primitive named "result". The values come from the
 * piped-in input when there is one, and a collection input is flattened recursively first. When
 * there is no input, they come from the arguments after the format.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace PriraTor.WebApps.Util.Filter.Methods;

public class FormatFilterMethod : IFilterMethod
{
    #region Implementation of IFilterMethod

    public string Name => "format";

    public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
    {
        // The first argument must be a string primitive, or an object primitive holding a string,
        // or this throws; with no arguments at all, First throws before that check.
        var format = GetDataString(args.First());

        object[] objValues;

        // Arguments after the format string are read only when there is no input; otherwise they
        // are ignored.
        if (input == null)
        {
            objValues = getArgValues(args.Skip(1));
        }
        else
        {
            objValues = getInputValues(input);
        }

        return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", string.Format(format, objValues.ToArray()), null, null));
    }

    private object[] getArgValues(IEnumerable<IFilterData> skip)
    {
        // Argument types other than string, DateOnly and DateTimeOffset become empty strings
        // rather than failing, so "{0}" with an int argument yields "".
        return skip.Select(data => data switch
        {
            IFilterPrimitive<string> s => (object)s.Value,
            IFilterPrimitive<DateOnly> date => date.Value,
            IFilterPrimitive<DateTimeOffset> dateTimeOffset => dateTimeOffset.Value,
            _ => string.Empty,
        }).ToArray();
    }

    /// <summary>
    /// Collections are flattened depth-first, so a collection holding "a" and a nested collection
    /// of 2 and 3 gives {0}="a", {1}=2 and {2}=3; any other type throws.
    /// </summary>
    private static object[] getInputValues(IFilterData input) => input switch
    {
        IFilterCollectionData c => c.SelectMany(getInputValues).ToArray(),
        IFilterPrimitive<string> p1 => new object[] { p1.Value },
        IFilterPrimitive<decimal> p2 => new object[] { p2.Value },
        IFilterPrimitive<double> p3 => new object[] { p3.Value },
        IFilterPrimitive<int> p4 => new object[] { p4.Value },
        IFilterPrimitive<DateOnly> p5 => new object[] { p5.Value },
        IFilterPrimitive<DateTimeOffset> p6 => new object[] { p6.Value },
        _ => throw new FilterHelperException("Data is not convertible to collection"),
    };

    private static string GetDataString(IFilterData value)
    {
        switch (value)
        {
            case IFilterPrimitive<string> stringPrimitive:
                return stringPrimitive.Value;
            case IFilterPrimitive<object> objectPrimitive when objectPrimitive.Value is string s:
                return s;
            default:
                throw new FilterHelperException("Data not convertable to string");
        }
    }

    #endregion
}
