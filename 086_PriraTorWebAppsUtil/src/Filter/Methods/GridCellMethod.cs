/*
 * Picks one cell from a collection of objects treated as a grid: the first argument chooses a
 * 1-based row, and the second names the column to read from that row's object. Execute checks the
 * input and argument count, then turns the row argument into a whole number through
 * parseAndNormalise and parseStringNumber. A row past the end, or a row that is not an object,
 * yields null rather than an error.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class GridCellMethod : IFilterMethod
{
    public string Name => "cell";

    private readonly ILog _logger = LogProvider.For<GridCellMethod>();

    public async Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args)
    {
        if (input is not FilterCollectionData collection)
        {
            throw new InvalidOperationException("can only use method on collection of objects");
        }
        if (args is not { Length: 2 })
        {
            throw new ArgumentException("Cell method requires 2 arguments");
        }

        // For a row argument of "2.6", parseStringNumber returns the rounded double 3, its text
        // "3" goes through int.Parse, and the element at index 2 is read.
        var rowNumber = int.Parse(parseAndNormalise(args[0]).Value.ToString());
        // The column name is read only when the second argument is an object primitive holding a
        // string; otherwise it stays null.
        var colNum = (args[1] as IFilterPrimitive<object>)?.Value as string;

        // Count is checked before ElementAt, so a row beyond the end returns null. With 3
        // elements, row 4 returns null and row 3 reads index 2.
        if (collection.Count() < rowNumber)
        {
            return null;
        }

        if (collection.ElementAt(rowNumber-1) is not FilterObjectData obj)
        {
            return null;
        }

        return obj[colNum];
    }
    
    /// <summary>
    /// Strings and object values go through parseStringNumber, ints pass unchanged, and doubles go
    /// through Math.Round, which rounds halves to even, so 2.5 gives 2; any other data throws.
    /// </summary>
    private IFilterPrimitive<object> parseAndNormalise(IFilterData arg)
    {
        switch (arg)
        {
            case IFilterPrimitive<string> stringArg:
                return new FilterPrimitive<object> ( "number", parseStringNumber ( stringArg.Value ) );
            case IFilterPrimitive<int> intArg:
                return new FilterPrimitive<object> ( "number", intArg.Value );
            case IFilterPrimitive<object> objArg:
            {
                return parseStringNumber(objArg.Value.ToString()) == null ? null : new FilterPrimitive<object> ( "number", parseStringNumber( objArg.Value.ToString() ) );
            }
            case IFilterPrimitive<double> doubleArg:
                return new FilterPrimitive<object> ( "number", Math.Round(doubleArg.Value) );
        }

        throw new InvalidOperationException("Can only normalise primitive");
    }

    /// <summary>
    /// Text with a dot is tried as a double and rounded. Text without a dot, or dotted text that
    /// fails double parsing, is tried as an int. Anything else returns null, and blank text throws.
    /// </summary>
    private object parseStringNumber(string s)
    {
        if(s.IsNullOrWhitespace()) throw new InvalidOperationException("unable to parse blank parameter");

        if (s.Contains("."))
        {
            if (double.TryParse(s, out var d))
            {
                return Math.Round(d);
            }
        }
        if (int.TryParse(s, out var i))
        {
            return i;
        }

        return null;
    }
}
