using System;
using System.Globalization;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

/// <summary>
/// Reads a string as a date: with a format argument, in exactly that layout; without one, in any
/// layout the current culture accepts. A date-time input gives its date. Input that cannot be read
/// is returned unchanged.
/// </summary>
public class AsDateMethod : IFilterMethod
{
    public string Name => "asDate";

    public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
    {
        var format = args.Length > 0 && args[0] is IFilterPrimitive<string> f ? f.Value : null;
        return Task.FromResult(input switch
        {
            IFilterPrimitive<DateTimeOffset> dateTime => new FilterPrimitive<DateOnly>("date", DateOnly.FromDateTime(dateTime.Value.Date)),
            IFilterPrimitive<string> text when format != null
                && DateTime.TryParseExact(text.Value, format, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out var exact)
                => new FilterPrimitive<DateOnly>("date", DateOnly.FromDateTime(exact)),
            IFilterPrimitive<string> text when format == null
                && DateTime.TryParse(text.Value, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out var parsed)
                => new FilterPrimitive<DateOnly>("date", DateOnly.FromDateTime(parsed)),
            _ => input
        });
    }
}

/// <summary>
/// Shared by the financial-period methods: the input's date and the first month of the financial
/// year (argument 1 to 12, July when not given).
/// </summary>
internal static class FinancialPeriod
{
    public static bool TryRead(IFilterData input, IFilterData[] args, out DateOnly date, out int startMonth)
    {
        startMonth = 7;
        if (args.Length > 0)
        {
            startMonth = args[0] switch
            {
                IFilterPrimitive<int> i => i.Value,
                IFilterPrimitive<string> s when int.TryParse(s.Value, out var parsed) => parsed,
                _ => throw new FilterHelperException("The financial year start month must be a number")
            };
            if (startMonth < 1 || startMonth > 12)
            {
                throw new FilterHelperException("The financial year start month must be 1 to 12");
            }
        }

        switch (input)
        {
            case IFilterPrimitive<DateOnly> d:
                date = d.Value;
                return true;
            case IFilterPrimitive<DateTimeOffset> dt:
                date = DateOnly.FromDateTime(dt.Value.Date);
                return true;
            case IFilterPrimitive<string> s when DateTime.TryParse(s.Value, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out var parsedDate):
                date = DateOnly.FromDateTime(parsedDate);
                return true;
            default:
                date = default;
                return false;
        }
    }
}

/// <summary>
/// The month's number within its financial year: with a July start, July is 1 and June is 12.
/// </summary>
public class AsFinancialMonthFilterMethod : IFilterMethod
{
    public string Name => "asFinancialMonth";

    public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
    {
        if (!FinancialPeriod.TryRead(input, args, out var date, out var startMonth))
        {
            return Task.FromResult(input);
        }

        var month = (date.Month - startMonth + 12) % 12 + 1;
        return Task.FromResult((IFilterData)new FilterPrimitive<int>("financialMonth", month));
    }
}

/// <summary>
/// The financial year a date falls in, named by the calendar year it ends in: with a July start,
/// 1 August 2024 is in 2025 and 30 June 2024 in 2024. A January start gives the calendar year.
/// </summary>
public class AsFinancialYearFilterMethod : IFilterMethod
{
    public string Name => "asFinancialYear";

    public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
    {
        if (!FinancialPeriod.TryRead(input, args, out var date, out var startMonth))
        {
            return Task.FromResult(input);
        }

        var year = startMonth == 1 || date.Month < startMonth ? date.Year : date.Year + 1;
        return Task.FromResult((IFilterData)new FilterPrimitive<int>("financialYear", year));
    }
}
