/*
 * Builds query text that gives monthly counts of forms created and forms at Status 5 for @PageId
 * across @StartDateTime to @EndDateTime. A recursive CTE lists every month in the range, and the
 * LEFT JOIN against month-truncated, offset-shifted form dates fills each row.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers
{
    internal static partial class FormsManagementSqlServerQueries
    {
        /// <summary>
        /// DateAdd(Month, DateDiff(Month, 0, x), 0) maps any day to the first of its month. A start
        /// in mid-March and an end in mid-March a year later therefore yield thirteen month rows.
        /// Each SUM counts only the rows whose own bucket column equals that month.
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
}
