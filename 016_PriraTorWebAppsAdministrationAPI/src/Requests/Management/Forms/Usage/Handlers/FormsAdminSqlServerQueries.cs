/*
 * Holds the same five bucketed form-usage queries, hourly, daily, weekly and monthly, as SQL
 * Server text bound to @StartDateTime, @EndDateTime and @TimeOffset. Each query expands the range
 * into bucket start times with a recursive CTE. It truncates each form's Created time, and for
 * Status 5 its Modified time, to the bucket unit after shifting by @TimeOffset, then counts
 * matches per bucket. The LEFT JOIN with CASE … ELSE 0 keeps empty buckets in the output as zero
 * rows. Results are grouped and ordered by DateData, so they form a continuous ascending series
 * with FormsCreated and FormsApproved columns.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms.Usage.Handlers;

internal static class FormsAdminSqlServerQueries
{
    /// <summary>
    ///     Sql query for the dates which occur within the last 24 hours;
    ///     where we are working with HOURLY
    ///     date ranges.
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
			WHEN formattedForms.Created = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsCreated,
	SUM(CASE 
			WHEN formattedForms.Approved = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsApproved
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Hour, DateDiff(Hour, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Hour, DateDiff(Hour, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE Forms.Created BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
			AND @EndDateTime
		OR (
			Forms.Modified BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			AND Forms.[Status] = 5
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    ///     Sql query for the dates which occur within the last 1 week;
    ///     where we are working with DAILY
    ///     date ranges.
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
			WHEN formattedForms.Created = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsCreated,
	SUM(CASE 
			WHEN formattedForms.Approved = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsApproved
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Day, DateDiff(Day, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Day, DateDiff(Day, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE Forms.Created BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
			AND @EndDateTime
		OR (
			Forms.Modified BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			AND Forms.[Status] = 5
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    ///     Sql query for the dates which occur within the past month;
    ///     where we are working with WEEKLY
    ///     date ranges.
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
			WHEN formattedForms.Created = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsCreated,
	SUM(CASE 
			WHEN formattedForms.Approved = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsApproved
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE Forms.Created BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
			AND @EndDateTime
		OR (
			Forms.Modified BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			AND Forms.[Status] = 5
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    ///     Sql query for the dates which occur within the past 3 months;
    ///     where we are working with WEEKLY
    ///     date ranges.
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
			WHEN formattedForms.Created = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsCreated,
	SUM(CASE 
			WHEN formattedForms.Approved = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsApproved
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE Forms.Created BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
			AND @EndDateTime
		OR (
			Forms.Modified BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			AND Forms.[Status] = 5
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    ///     Sql query for the dates which occur within the past 12 months;
    ///     where we are working with MONTHLY
    ///     date ranges.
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
			WHEN formattedForms.Created = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsCreated,
	SUM(CASE 
			WHEN formattedForms.Approved = DateRange.DateData
				THEN 1
			ELSE 0
			END) AS FormsApproved
FROM DateRange
LEFT JOIN (
	SELECT DateAdd(Month, DateDiff(Month, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Month, DateDiff(Month, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE Forms.Created BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
			AND @EndDateTime
		OR (
			Forms.Modified BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			AND Forms.[Status] = 5
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
}
