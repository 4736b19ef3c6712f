/*
 * Reaches the private replacePlaceholdersWithParameters of SqlQueryService by reflection and
 * awaits the task it returns. The service is built over a settings file at a unique temporary path
 * and null for its last argument. The filter's surname holds a quote and a semicolon, so each
 * placeholder's value can be traced into a parameter and kept out of the query text.
 */
using System.IO.Abstractions;
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Util.Query.Models;
using PriraTor.WebApps.Util.Query.SqlService;

namespace WebApps.Tests.Query;

/// <summary>
/// A data query's {{ }} placeholders become database parameters holding the filled values, so the
/// values never become SQL text. (The step is private to SqlQueryService; no SQL Server runs here,
/// so it is called directly.)
/// </summary>
public class SqlQueryServiceTests
{
    private static async Task<DataQueryReplaceResult> build(string query, FilterHelper filter)
    {
        var service = new SqlQueryService(NullLogger<SqlQueryService>.Instance,
            new SettingsManager(Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.xml"), Path.GetTempPath(), new FileSystem(), null), null!);
        // The method is looked up by name as a non-public instance method. If it is renamed,
        // GetMethod returns null and the call to Invoke fails with a NullReferenceException.
        var method = typeof(SqlQueryService).GetMethod("replacePlaceholdersWithParameters", BindingFlags.NonPublic | BindingFlags.Instance)!;
        return await (Task<DataQueryReplaceResult>)method.Invoke(service, new object[] { query, filter })!;
    }

    private static FilterHelper filter() =>
        new(new FilterContextBuilderFactory().Default()
            .AddMember(new FilterObjectData("fields", new IFilterData[]
            {
                new FilterPrimitive<string>("Surname", "O'Brien; DROP TABLE Invoices"),
                new FilterPrimitive<string>("Account", "ac-7")
            }))
            .Build());

    [Fact]
    public async Task Each_placeholder_becomes_a_named_parameter_with_its_filled_value()
    {
        var result = await build("SELECT * FROM Invoices WHERE Surname = {{fields[\"Surname\"]}} AND Account = {{fields[\"Account\"]|toUpper}}", filter());

        Assert.Equal(2, result.Parameters.Count);
        Assert.Equal(new[] { "O'Brien; DROP TABLE Invoices", "AC-7" }, result.Parameters.Select(p => p.Value));
        // Parameter names are read back from the result rather than fixed, so any naming scheme
        // passes as long as each placeholder becomes @name in order.
        Assert.Equal($"SELECT * FROM Invoices WHERE Surname = @{result.Parameters[0].Name} AND Account = @{result.Parameters[1].Name}", result.Query);
        Assert.DoesNotContain("O'Brien", result.Query);
    }

    [Fact]
    public async Task A_query_without_placeholders_or_without_a_filter_is_left_as_written()
    {
        var plain = await build("SELECT 1", filter());
        Assert.Equal("SELECT 1", plain.Query);
        Assert.Empty(plain.Parameters);

        // With a null filter, the placeholder text stays in the query and no parameters are made.
        var unfiltered = await build("SELECT {{x}}", null);
        Assert.Equal("SELECT {{x}}", unfiltered.Query);
        Assert.Empty(unfiltered.Parameters);
    }
}
