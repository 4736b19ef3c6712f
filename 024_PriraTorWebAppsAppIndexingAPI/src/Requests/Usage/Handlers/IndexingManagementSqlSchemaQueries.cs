/*
 * Holds the SQL Server query texts behind the usage charts, one per bucket size: hourly, daily,
 * weekly and monthly, with LastMonth and Last3Months sharing the weekly text. Each query lists
 * every bucket between @StartDateTime and @EndDateTime. It then counts, per bucket, the items
 * uploaded and the items indexed for queues whose TypeId is in @TypeIds, after shifting timestamps
 * by @TimeOffset.
 */
namespace PriraTor.WebApps.App.Indexing.API.Requests.Usage.Handlers;

/// <summary>
/// All five texts share one shape. A LEFT JOIN from the bucket list keeps buckets with no items,
/// whose NULL columns fall to ELSE 0 and sum to zero. An item joins a bucket when its shifted Added
/// or shifted Indexed time truncates to that bucket. The two CASE sums count these separately, so
/// an item added and indexed in the same bucket adds one to each, and a NULL Indexed never matches.
/// </summary>
internal static class IndexingManagementSqlSchemaQueries
{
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
			END) AS ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Hour, DateDiff(Hour, 0, switchoffset([IndexingRead].[Items].Added, @TimeOffset)), 0) Added,
		DateAdd(Hour, DateDiff(Hour, 0, switchoffset([IndexingRead].[Items].Indexed, @TimeOffset)), 0) Indexed
	FROM [IndexingRead].[Items]
	WHERE QueueId IN (
			SELECT Id
			FROM [IndexingRead].[Queues]
			WHERE TypeId IN @TypeIds
			)
		AND (
			[IndexingRead].[Items].Added BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR [IndexingRead].[Items].Indexed BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// Daily buckets run from midnight of the start date to midnight of the end date, so a
    /// seven-day window returns eight rows.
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
			END) AS ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Day, DateDiff(Day, 0, switchoffset([IndexingRead].[Items].Added, @TimeOffset)), 0) Added,
		DateAdd(Day, DateDiff(Day, 0, switchoffset([IndexingRead].[Items].Indexed, @TimeOffset)), 0) Indexed
	FROM [IndexingRead].[Items]
	WHERE QueueId IN (
			SELECT Id
			FROM [IndexingRead].[Queues]
			WHERE TypeId IN @TypeIds
			)
		AND (
			[IndexingRead].[Items].Added BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR [IndexingRead].[Items].Indexed BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// DateDiff(Week, 0, x) counts week boundaries since base date 0, and DateAdd turns that count
    /// back into a date, so every bucket lies a whole number of weeks from the base date.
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
			END) AS ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset([IndexingRead].[Items].Added, @TimeOffset)), 0) Added,
		DateAdd(Week, DateDiff(Week, 0, switchoffset([IndexingRead].[Items].Indexed, @TimeOffset)), 0) Indexed
	FROM [IndexingRead].[Items]
	WHERE QueueId IN (
			SELECT Id
			FROM [IndexingRead].[Queues]
			WHERE TypeId IN @TypeIds
			)
		AND (
			[IndexingRead].[Items].Added BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR [IndexingRead].[Items].Indexed BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// The text is the same as LastMonth; only the window passed by the handler differs, so three
    /// months give about fourteen weekly rows.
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
			END) AS ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset([IndexingRead].[Items].Added, @TimeOffset)), 0) Added,
		DateAdd(Week, DateDiff(Week, 0, switchoffset([IndexingRead].[Items].Indexed, @TimeOffset)), 0) Indexed
	FROM [IndexingRead].[Items]
	WHERE QueueId IN (
			SELECT Id
			FROM [IndexingRead].[Queues]
			WHERE TypeId IN @TypeIds
			)
		AND (
			[IndexingRead].[Items].Added BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR [IndexingRead].[Items].Indexed BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// Buckets start on the first of each month, so both a rolling year and ThisYear's
    /// January-to-January window return 13 rows.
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
			END) AS ItemsUploaded,
	SUM(CASE 
			WHEN formattedItems.Indexed = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS ItemsIndexed
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Month, DateDiff(Month, 0, switchoffset([IndexingRead].[Items].Added, @TimeOffset)), 0) Added,
		DateAdd(Month, DateDiff(Month, 0, switchoffset([IndexingRead].[Items].Indexed, @TimeOffset)), 0) Indexed
	FROM [IndexingRead].[Items]
	WHERE QueueId IN (
			SELECT Id
			FROM [IndexingRead].[Queues]
			WHERE TypeId IN @TypeIds
			)
		AND (
			[IndexingRead].[Items].Added BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR [IndexingRead].[Items].Indexed BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
}
