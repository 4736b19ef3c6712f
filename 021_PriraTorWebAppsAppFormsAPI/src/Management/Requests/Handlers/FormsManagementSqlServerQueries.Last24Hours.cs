/*
 * Builds the SQL Server query text that reports, for the forms of one @PageId, how many were
 * created and how many have Status 5 in each hour from @StartDateTime to @EndDateTime. A recursive
 * CTE produces one row per hour. Form timestamps are shifted by @TimeOffset and cut to the hour.
 * The LEFT JOIN keeps hours without forms as rows with zero counts.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers
{
    internal static partial class FormsManagementSqlServerQueries
    {
        /// <summary>
        /// DateAdd(hour, DateDiff(hour, 0, x), 0) drops everything below the hour, so 14:37 becomes
        /// 14:00 and equals that hour's DateData row. A form with no Status 5 gets a NULL Approved,
        /// which never matches, so it adds only to FormsCreated.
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
    }
}
