/*
 * Repeats the SqlSchemaScripts queries with bare table names, so each resolves against the
 * connection's current database and default schema; the same call order applies.
 */
using System.Linq;

namespace PriraTor.WebApps.Indexing.Cleaner;
internal static class SqlServerScripts
{

    public static string ContainsLastEvent =>
            $@"SELECT Cast(MAX(CASE 
				WHEN id = @lastEvent
					THEN 1
				ELSE 0
				END) AS BIT) AS containsLastEvent
FROM [Event]
Where eventProviderId in @eventProviderIds";

    public static string GetEventProvidersFromRead => $@"SELECT ProcessorsV2.Id as eventProviderIds
                    FROM ProcessorsV2
                    WHERE ItemId = @ItemId
                    UNION
                    Select @ItemId
                    UNION
                    Select @FileId
                    UNION
                    Select Id
                    from Processors
                    Where ItemId = @ItemId
                    UNION 
                    select Id 
                    from PreProcessors 
                    where ItemId = @ItemId";
    /// <summary>
    /// The stage and job deletes still precede their PreProcessors, Processors and ProcessorsV2
    /// parents, whose rows their subqueries read.
    /// </summary>
    public static string DeleteFromRead => $@"


DELETE
FROM Items
WHERE Id = @ItemId

DELETE
FROM Claims
WHERE itemId = @ItemId

DELETE
FROM Files
WHERE ItemId = @ItemId

DELETE
FROM ListItems
WHERE ItemId = @ItemId

DELETE
FROM MetadataValue
WHERE ItemId = @ItemId

DELETE
FROM Notes
WHERE ItemId = @ItemId


DELETE
FROM PreProcessorStages
WHERE ProcessorId IN (
		SELECT Id
		FROM PreProcessors
		WHERE ItemId = @ItemId
		)

DELETE
FROM PreProcessorJobs
WHERE ProcessorId IN (
		SELECT Id
		FROM PreProcessors
		WHERE ItemId = @ItemId
		)

DELETE
FROM PreProcessors
WHERE ItemId = @ItemId

DELETE
FROM ProcessorStageDto
WHERE ProcessorId IN (
		SELECT Id
		FROM Processors
		WHERE ItemId = @ItemId
		)

DELETE
FROM Processors
WHERE itemId = @ItemId

DELETE
FROM ProcessorJobsV2
WHERE ProcessorId IN (
		SELECT Id
		FROM ProcessorsV2
		WHERE ItemId = @ItemId
		)

DELETE
FROM ProcessorStagesV2
WHERE ProcessorId IN (
		SELECT Id
		FROM ProcessorsV2
		WHERE ItemId = @ItemId
		)

DELETE
FROM ProcessorsV2
WHERE ItemId = @ItemId";
    /// <summary>
    /// This bare Files name is also used by DeleteFromRead with an ItemId column; the connection
    /// alone decides which table it reaches.
    /// </summary>
    public static string GetFileSubjectIds => "select SubjectId from Files where Id = @FileId";
    public static string DeleteFromFiles => @"
DELETE FROM Artefacts where StoredFileDtoId = @FileId
DELETE from HistoryEvents where StoredFileDtoId = @FileId
DELETE from Metadata where StoredFileDtoId = @FileId
DELETE FROM Files where Id = @FileId
DELETE FROM Attachments where Id in @SubjectIds";
    public static string DeleteFromProcessors => @"DELETE from PreProcessManager Where itemId = @ItemId
DELETE from ProcessItemV2Manager Where itemId = @ItemId
DELETE from ProcessManager Where itemId = @ItemId
DELETE from CreateManager Where itemId = @ItemId";
    /// <summary>
    /// Needs the ids from GetEventProvidersFromRead, fetched before DeleteFromRead empties the
    /// processor tables they come from.
    /// </summary>
    public static string DeleteFromEvents => @"delete from [Event] where eventProviderId in @Ids
delete from [EventProvider] where Id in @Ids";

}
