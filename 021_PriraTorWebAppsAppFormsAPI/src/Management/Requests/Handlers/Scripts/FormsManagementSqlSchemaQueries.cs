/*
 * Holds five T-SQL texts that count, for one @PageId, the forms created and the forms approved in
 * each time bucket between @StartDateTime and @EndDateTime, reading the schema-qualified
 * [FormsRead].[Forms] table. A recursive CTE lists every bucket start, and the forms, truncated to
 * the same bucket size, are left joined onto it. SUM over CASE then counts the matches, so empty
 * buckets still come back with zeros. Each text also needs @TimeOffset and returns DateData,
 * FormsCreated and FormsApproved in ascending date order.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers.Scripts;

/// <summary>
/// Matches FormsManagementSqlServerQueries clause for clause, except that here the table carries
/// its [FormsRead] schema.
/// </summary>
internal static class FormsManagementSqlSchemaQueries
{
    /// <summary>
    /// Hourly buckets. DateAdd(hour, DateDiff(hour, 0, x), 0) truncates x to the start of its hour
    /// by counting whole hours from the zero date and adding them back. The CTE seeds the start
    /// hour and adds one hour while the last row is before the end hour, so both ends are included:
    /// 10:25 to 13:10 gives 10:00, 11:00, 12:00 and 13:00. With no MAXRECURSION hint, SQL Server's
    /// default limit of 100 recursions caps a call at 101 buckets.
    /// </summary>
    public static string Last24Hours =>
        @"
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
	SELECT DateAdd(Hour, DateDiff(Hour, 0, switchoffset([FormsRead].[Forms].Created, @TimeOffset)), 0) Created,
		DateAdd(Hour, DateDiff(Hour, 0, switchoffset(CASE 
						WHEN [FormsRead].[Forms].[Status] = 5
							THEN [FormsRead].[Forms].Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM [FormsRead].[Forms]
	WHERE PageId = @PageId
		AND (
			[FormsRead].[Forms].Created BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				[FormsRead].[Forms].Modified BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND [FormsRead].[Forms].[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    public static string LastWeek =>
        @"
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
	SELECT DateAdd(Day, DateDiff(Day, 0, switchoffset([FormsRead].[Forms].Created, @TimeOffset)), 0) Created,
		DateAdd(Day, DateDiff(Day, 0, switchoffset(CASE 
						WHEN [FormsRead].[Forms].[Status] = 5
							THEN [FormsRead].[Forms].Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM [FormsRead].[Forms]
	WHERE PageId = @PageId
		AND (
			[FormsRead].[Forms].Created BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				[FormsRead].[Forms].Modified BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND [FormsRead].[Forms].[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC


";

    public static string LastMonth =>
        @"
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
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset([FormsRead].[Forms].Created, @TimeOffset)), 0) Created,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(CASE 
						WHEN [FormsRead].[Forms].[Status] = 5
							THEN [FormsRead].[Forms].Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM [FormsRead].[Forms]
	WHERE PageId = @PageId
		AND (
			[FormsRead].[Forms].Created BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				[FormsRead].[Forms].Modified BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND [FormsRead].[Forms].[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC


";

    /// <summary>
    /// Same text as LastMonth, weekly buckets included; the longer span comes only from the bound
    /// start and end values.
    /// </summary>
    public static string Last3Months =>
        @"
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
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset([FormsRead].[Forms].Created, @TimeOffset)), 0) Created,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(CASE 
						WHEN [FormsRead].[Forms].[Status] = 5
							THEN [FormsRead].[Forms].Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM [FormsRead].[Forms]
	WHERE PageId = @PageId
		AND (
			[FormsRead].[Forms].Created BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				[FormsRead].[Forms].Modified BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND [FormsRead].[Forms].[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

    /// <summary>
    /// Monthly buckets: a range from 15 March to 10 March a year later yields thirteen month
    /// starts. A bucket with no matching form keeps one joined row whose CASE values are 0, so SUM
    /// reports 0, not null.
    /// </summary>
    public static string LastYear =>
        @"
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
	SELECT DateAdd(Month, DateDiff(Month, 0, switchoffset([FormsRead].[Forms].Created, @TimeOffset)), 0) Created,
		DateAdd(Month, DateDiff(Month, 0, switchoffset(CASE 
						WHEN [FormsRead].[Forms].[Status] = 5
							THEN [FormsRead].[Forms].Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM [FormsRead].[Forms]
	WHERE PageId = @PageId
		AND (
			[FormsRead].[Forms].Created BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				[FormsRead].[Forms].Modified BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND [FormsRead].[Forms].[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
}
