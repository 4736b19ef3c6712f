/*
 * Holds five SQL Server queries that count uploaded and indexed items per time bucket. Each builds
 * a recursive list of bucket start times from @StartDateTime to @EndDateTime, shifts each item's
 * Added and Indexed times by @TimeOffset, rounds them down to the same unit and left-joins them to
 * the buckets, so empty buckets still return zero counts. The queries differ only in unit: hour,
 * day, week and month, with LastMonth and Last3Months sharing identical text.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Usage.Handlers;

internal static class IndexingAdminSqlServerQueries
{
    /// <summary>
    /// Hour buckets. DateAdd(hour, DateDiff(hour, 0, x), 0) counts whole hours from base date 0 and
    /// adds them back, dropping minutes and seconds, so 09:37 becomes 09:00. The anchor row is the
    /// truncated start, and each recursion adds one hour until the truncated end is reached, so a
    /// start of 09:15 and an end of 09:40 the next day give 25 rows, from 09:00 to 09:00. Without a
    /// MAXRECURSION hint SQL Server stops after 100 recursions, so a range longer than about 100
    /// hours makes the query fail.
    /// </summary>
    public static string Last24Hours => @"
WITH DateRange (DateData)
AS (
	SELECT DateAdd(hour, DateDiff(hour, 0, @StartDateTime), 0) AS DATE
	
	UNION ALL
	
	SELECT DateAdd(hour, DateDiff(hour, 0, DATEADD(HOUR, 1, DateData)), 0)
	FROM DateRange
	WHERE DateData < DateAdd(hour, DateDiff(hour, 0, @EndDateTime), 0)
	)
SELECT DateRange.DateData,
	SUM(CASE 
			WHEN formattedItems.Added = DateRange.DateData
				THEN 1
			ELSE 0
			END) As ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) as ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Hour, DateDiff(Hour, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Hour, DateDiff(Hour, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE Items.Added BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
		OR items.Indexed BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// Day buckets, same shape as the hourly query. An item added and indexed on the same day joins
    /// that day once and adds one to both sums; an item whose Indexed is null can only pass the
    /// filter and join through Added, so it counts only as uploaded.
    /// </summary>
    public static string LastWeek => @"
WITH DateRange (DateData)
AS (
	SELECT DateAdd(Day, DateDiff(Day, 0, @StartDateTime), 0) AS DATE
	
	UNION ALL
	
	SELECT DateAdd(Day, DateDiff(Day, 0, DATEADD(Day, 1, DateData)), 0)
	FROM DateRange
	WHERE DateData < DateAdd(Day, DateDiff(Day, 0, @EndDateTime), 0)
	)
SELECT DateRange.DateData,
	SUM(CASE 
			WHEN formattedItems.Added = DateRange.DateData
				THEN 1
			ELSE 0
			END) As ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) as ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Day, DateDiff(Day, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Day, DateDiff(Day, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE Items.Added BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
		OR items.Indexed BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// Week buckets truncated with DateDiff(Week, 0, x) from base date 0; the recursion adds one
    /// week per row, so a 30-day range yields five or six rows.
    /// </summary>
    public static string LastMonth => @"
WITH DateRange (DateData)
AS (
	SELECT DateAdd(Week, DateDiff(Week, 0, @StartDateTime), 0) AS DATE
	
	UNION ALL
	
	SELECT DateAdd(Week, DateDiff(Week, 0, DATEADD(Week, 1, DateData)), 0)
	FROM DateRange
	WHERE DateData < DateAdd(Week, DateDiff(Week, 0, @EndDateTime), 0)
	)

SELECT DateRange.DateData,
	SUM(CASE 
			WHEN formattedItems.Added = DateRange.DateData
				THEN 1
			ELSE 0
			END) As ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) as ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE Items.Added BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
		OR items.Indexed BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// Same text as LastMonth, so the weekly buckets simply stretch over whatever wider range the
    /// caller binds; a 91-day range gives about 14 rows, well under the 100-recursion limit.
    /// </summary>
    public static string Last3Months => @"
WITH DateRange (DateData)
AS (
	SELECT DateAdd(Week, DateDiff(Week, 0, @StartDateTime), 0) AS DATE
	
	UNION ALL
	
	SELECT DateAdd(Week, DateDiff(Week, 0, DATEADD(Week, 1, DateData)), 0)
	FROM DateRange
	WHERE DateData < DateAdd(Week, DateDiff(Week, 0, @EndDateTime), 0)
	)

SELECT DateRange.DateData,
	SUM(CASE 
			WHEN formattedItems.Added = DateRange.DateData
				THEN 1
			ELSE 0
			END) As ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) as ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE Items.Added BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
		OR items.Indexed BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";


    /// <summary>
    /// Month buckets: each row is the first day of a month, so 15 March truncates to 1 March, and a
    /// range from mid-March to mid-March of the next year gives 13 rows. The Items filter also
    /// starts from the first day of the start month, after switching the start to +00:00.
    /// </summary>
    public static string LastYear => @"
WITH DateRange (DateData)
AS (
	SELECT DateAdd(Month, DateDiff(Month, 0, @StartDateTime), 0) AS DATE
	
	UNION ALL
	
	SELECT DateAdd(Month, DateDiff(Month, 0, DATEADD(Month, 1, DateData)), 0)
	FROM DateRange
	WHERE DateData < DateAdd(Month, DateDiff(Month, 0, @EndDateTime), 0)
	)
SELECT DateRange.DateData,
	SUM(CASE 
			WHEN formattedItems.Added = DateRange.DateData
				THEN 1
			ELSE 0
			END) As ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) as ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Month, DateDiff(Month, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Month, DateDiff(Month, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE Items.Added BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
		OR items.Indexed BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0) 
			AND @EndDateTime
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
}
