/*
 * Exercises DateUtil: reading dates of unknown format, turning user format strings such as
 * DD/MM/YYYY into .NET patterns, and matching a string against such a format. It also covers
 * completing a typed day and month with the current year and picking a file's creation date. The
 * constructor sets en-AU and Dispose puts back the culture found at construction. Each test
 * therefore starts day-first, and one test may switch culture without touching the others.
 */
using System.Globalization;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.DateAndTime;

namespace Integrations.Tests._113_PriraTorDateAndTime;

/// <summary>The rules read the current culture's short date pattern; each test sets one.</summary>
public sealed class DateUtilTests : IDisposable
{
    /// <summary>
    /// Field initialisers run before the constructor body, so this holds the culture from before
    /// the switch to en-AU.
    /// </summary>
    private readonly CultureInfo _previous = CultureInfo.CurrentCulture;

    public DateUtilTests() => CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-AU");

    public void Dispose() => CultureInfo.CurrentCulture = _previous;

    /// <summary>
    /// Returns null when conversion fails, so a rejected value never equals an expected date.
    /// </summary>
    private static DateTime? Convert(string value)
        => DateUtil.ConvertDateUnknownFormat(value, out DateTime result, NullLogger.Instance) ? result : null;

    /// <summary>
    /// Under en-AU the ambiguous 03/04/2021 reads day first as 3 April. 20240131 is read as year,
    /// month, day, and 311224 as day, month and two-digit year.
    /// </summary>
    [Theory]
    [InlineData("25/03/2021", 2021, 3, 25)]
    [InlineData("03/04/2021", 2021, 4, 3)]
    [InlineData("2021-03-25", 2021, 3, 25)]
    [InlineData("Mon 3rd Jan 2022", 2022, 1, 3)]
    [InlineData("January 5, 2022", 2022, 1, 5)]
    [InlineData("20240131", 2024, 1, 31)]
    [InlineData("311224", 2024, 12, 31)]
    public void Dates_in_unknown_formats_are_read(string value, int year, int month, int day)
    {
        Assert.Equal(new DateTime(year, month, day), Convert(value));
    }

    [Fact]
    public void Day_and_month_order_follows_the_culture_when_both_could_be_either()
    {
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        // The same 03/04/2021 that gives 3 April under en-AU gives 4 March under en-US.
        Assert.Equal(new DateTime(2021, 3, 4), Convert("03/04/2021"));
    }

    [Theory]
    [InlineData("31/02/2021")]
    [InlineData("123/12/2021")]
    [InlineData("not a date")]
    [InlineData("")]
    public void Impossible_or_unreadable_dates_are_rejected(string value)
    {
        var result = DateUtil.ConvertDateUnknownFormat(value, out bool is_valid, NullLogger.Instance);
        Assert.False(is_valid);
        // This overload returns 1 January 1900 whenever is_valid is false.
        Assert.Equal(new DateTime(1900, 1, 1), result);
    }

    /// <summary>
    /// DD and YYYY become lower-case, nn becomes minutes and AM/PM becomes tt. MM between HH and SS
    /// means minutes, and mmm becomes the month name pattern MMM.
    /// </summary>
    [Theory]
    [InlineData("DD/MM/YYYY", "dd/MM/yyyy")]
    [InlineData("hh:nn AM/PM", "hh:mm tt")]
    [InlineData("HH:MM:SS", "HH:mm:ss")]
    [InlineData("mmm d yyyy", "MMM d yyyy")]
    public void User_formats_become_native_patterns(string format, string expected)
    {
        Assert.Equal(expected, DateUtil.DateFormatToNative(format));
    }

    [Fact]
    public void Date_matches_a_user_format()
    {
        Assert.True(DateUtil.DateMatchesFormat("05/06/2023", "DD/MM/YYYY"));
        Assert.False(DateUtil.DateMatchesFormat("2023-06-05", "DD/MM/YYYY"));
    }

    [Fact]
    public void Partial_day_and_month_is_completed_with_the_current_year()
    {
        Assert.True(DateUtil.AutoCompleteDateString("DD/MM/YYYY", "5/6", out var value, NullLogger.Instance));
        Assert.Equal($"05/06/{DateTime.Now.Year}", value);

        // A month-first format swaps the typed order.
        Assert.True(DateUtil.AutoCompleteDateString("MM/DD/YYYY", "5/13", out value, NullLogger.Instance));
        Assert.Equal($"05/13/{DateTime.Now.Year}", value);

        Assert.False(DateUtil.AutoCompleteDateString("DD/MM/YYYY", "31/2", out value, NullLogger.Instance));
        Assert.Equal(string.Empty, value);
    }

    [Fact]
    public void Creation_date_is_the_earlier_of_created_and_modified_unless_before_1980()
    {
        var folder = Directory.CreateTempSubdirectory();
        try
        {
            var file = new FileInfo(Path.Combine(folder.FullName, "a.txt"));
            File.WriteAllText(file.FullName, "x");
            var modified = new DateTime(2020, 1, 2, 3, 4, 5);
            File.SetLastWriteTime(file.FullName, modified);
            // FileInfo caches the file's times, so Refresh is needed to see the new write time.
            file.Refresh();
            Assert.Equal(DateUtil.DateMin(file.CreationTime, modified), DateUtil.GetFileCreationDate(file, NullLogger.Instance));

            // A write time before 1980 is ignored, so the creation time is returned even though it
            // is later.
            File.SetLastWriteTime(file.FullName, new DateTime(1975, 1, 1));
            file.Refresh();
            Assert.Equal(file.CreationTime, DateUtil.GetFileCreationDate(file, NullLogger.Instance));
        }
        finally
        {
            folder.Delete(true);
        }
    }
}
