/*
 * Supplies five T-SQL texts that return, for one @PageId, a row per time bucket with the counts of
 * forms created and forms approved. The rows run without gaps from the bucket of @StartDateTime to
 * the bucket of @EndDateTime. They read an unqualified Forms table, which SQL Server resolves
 * through the connecting user's default schema and then dbo. The bucket size is an hour for
 * Last24Hours, a day for LastWeek, a week for LastMonth and Last3Months, and a month for LastYear;
 * the rest of each text is the same.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers.Scripts;

/// <summary>
/// Apart from table naming this is clause for clause FormsManagementSqlSchemaQueries, so the two
/// sets give the same counts only while both are changed together.
/// </summary>
internal static class FormsManagementSqlServerQueries
{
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
	SELECT DateAdd(Hour, DateDiff(Hour, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Hour, DateDiff(Hour, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE PageId = @PageId
		AND (
			Forms.Created BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				Forms.Modified BETWEEN DateAdd(Hour, DateDiff(Hour, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND Forms.[Status] = 5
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
	SELECT DateAdd(Day, DateDiff(Day, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Day, DateDiff(Day, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE PageId = @PageId
		AND (
			Forms.Created BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				Forms.Modified BETWEEN DateAdd(Day, DateDiff(Day, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND Forms.[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC


";

/// <summary>
/// Weekly: one row per week step; a 31-day range produces five or six rows, depending on how its
/// ends fall against the week boundaries.
/// </summary>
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
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE PageId = @PageId
		AND (
			Forms.Created BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				Forms.Modified BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND Forms.[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC


";

/// <summary>
/// Weekly as well, and the same text as LastMonth; a range of exactly 91 days crosses 13 week
/// boundaries and so yields 14 rows, the extra one being the start's own bucket.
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
	SELECT DateAdd(Week, DateDiff(Week, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Week, DateDiff(Week, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE PageId = @PageId
		AND (
			Forms.Created BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				Forms.Modified BETWEEN DateAdd(Week, DateDiff(Week, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND Forms.[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";

/// <summary>
/// Monthly: a form created in January and approved in March joins both the January and the March
/// rows, since the ON clause accepts a match on Created or on Approved. A form whose Status is not
/// 5 has a null Approved and can match only its creation month.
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
	SELECT DateAdd(Month, DateDiff(Month, 0, switchoffset(Forms.Created, @TimeOffset)), 0) Created,
		DateAdd(Month, DateDiff(Month, 0, switchoffset(CASE 
						WHEN Forms.[Status] = 5
							THEN Forms.Modified
						ELSE NULL
						END, @TimeOffset)), 0) Approved
	FROM Forms
	WHERE PageId = @PageId
		AND (
			Forms.Created BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
				AND @EndDateTime
			OR (
				Forms.Modified BETWEEN DateAdd(Month, DateDiff(Month, 0, switchoffset(@StartDateTime, '+00:00')), 0)
					AND @EndDateTime
				AND Forms.[Status] = 5
				)
			)
	) formattedForms ON formattedForms.Created = DateRange.DateData
	OR formattedForms.Approved = DateRange.DateData
GROUP BY DateRange.DateData
ORDER BY DateRange.DateData ASC
";
}
