/*
 * Holds SQL Server query texts that count items uploaded and indexed per time bucket between
 * @StartDateTime and @EndDateTime, for queues whose type is in @TypeIds. Each query builds a
 * recursive CTE of bucket start times and truncates each item's Added and Indexed times to the
 * same bucket size after shifting them by @TimeOffset. It then left-joins the items, so empty
 * buckets still appear with zero counts. The queries differ only in bucket size: hour, day, week,
 * week and month. The `IN @TypeIds` form needs a caller that expands the list into separate
 * parameters.
 */
using PriraTor.WebApps.App.Indexing.API.Models;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Usage.Handlers.Scripts
{
    internal static class IndexingManagementSqlServerQueries
    {
        /// <summary>
        /// Hourly buckets: DateAdd(hour, DateDiff(hour, 0, x), 0) truncates x to the hour, so 14:37
        /// becomes 14:00. A range from 09:15 to 09:15 the next day yields 25 rows, 09:00 through
        /// 09:00, because the recursion adds rows while DateData is still below the truncated end.
        /// </summary>
        public static string Last24Hours
        {
            get
            {
                // An item joins every bucket matching either its Added or its Indexed bucket. One
                // added and indexed in the same hour adds 1 to both sums on a single row, while
                // one indexed later counts on two rows. A null Indexed never matches. The CTE
                // recurses once per extra bucket, so it stays within SQL Server's default limit of
                // 100 recursion levels only while there are at most 101 buckets.
                return @"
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
	SELECT DateAdd(Hour, DateDiff(Hour, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Hour, DateDiff(Hour, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE QueueId IN (
			SELECT Id
			FROM Queues
			WHERE TypeId IN @TypeIds
			)
		AND (
			Items.Added BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR items.Indexed BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
            }
        }

        /// <summary>
        /// Daily buckets truncated to midnight: a range from 10:00 one day to 10:00 seven days
        /// later yields 8 rows, the first and last covering partial days.
        /// </summary>
        public static string LastWeek
        {
            get
            {
                return @"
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
	SELECT DateAdd(Day, DateDiff(Day, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Day, DateDiff(Day, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE QueueId IN (
			SELECT Id
			FROM Queues
			WHERE TypeId IN @TypeIds
			)
		AND (
			Items.Added BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR items.Indexed BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
            }
        }

        /// <summary>
        /// Weekly buckets: both the CTE start and each item time are truncated with DateDiff and
        /// DateAdd in weeks, so an item always lands on the same week start as the CTE row. The
        /// text is identical to Last3Months, and only the caller's range differs.
        /// </summary>
        public static string LastMonth
        {
            get
            {
                return @"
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
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE QueueId IN (
			SELECT Id
			FROM Queues
			WHERE TypeId IN @TypeIds
			)
		AND (
			Items.Added BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR items.Indexed BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
            }
        }

        /// <summary>
        /// Same weekly bucketing as LastMonth; a three-month range gives about 14 rows, well under
        /// the recursion limit.
        /// </summary>
        public static string Last3Months
        {
            get
            {
                return @"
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
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE QueueId IN (
			SELECT Id
			FROM Queues
			WHERE TypeId IN @TypeIds
			)
		AND (
			Items.Added BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR items.Indexed BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
            }
        }

        /// <summary>
        /// Monthly buckets truncated to the first of the month: a range running twelve months from
        /// mid-month yields 13 rows, the first and last being partial months.
        /// </summary>
        public static string LastYear
        {
            get
            {
                return @"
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
	SELECT DateAdd(Month, DateDiff(Month, 0, switchoffset(Items.Added, @TimeOffset)), 0) Added,
		DateAdd(Month, DateDiff(Month, 0, switchoffset(Items.Indexed, @TimeOffset)), 0) Indexed
	FROM Items
	WHERE QueueId IN (
			SELECT Id
			FROM Queues
			WHERE TypeId IN @TypeIds
			)
		AND (
			Items.Added BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR items.Indexed BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			)
	) formattedItems ON formattedItems.Added = DateRange.DateData
	OR formattedItems.Indexed = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
            }
        }
    }
}
