/*
 * Holds T-SQL text for purging one indexed item from four schema-qualified areas: the read model,
 * stored files, process managers and the event store. Callers bind @ItemId and @FileId. They read
 * the provider and subject ids first, then run the deletes, because the read and file deletes
 * remove the rows those lookups select from.
 */
using System.Linq;

namespace PriraTor.WebApps.Indexing.Cleaner
{
    internal static class SqlSchemaScripts
    {
        public static string ContainsLastEvent =>
            $@"SELECT Cast(MAX(CASE 
				WHEN id = @lastEvent
					THEN 1
				ELSE 0
				END) AS BIT) AS containsLastEvent
FROM [IndexingEvent].[Event]
Where eventProviderId in @eventProviderIds";
        /// <summary>
        /// UNION drops duplicates and names the single column after the first SELECT. The item and
        /// file ids count as provider ids alongside the item's processor ids.
        /// </summary>
        public static string GetEventProvidersFromRead => $@"SELECT ProcessorsV2.Id as eventProviderIds
                    FROM [IndexingRead].[ProcessorsV2]
                    WHERE ItemId = @ItemId
                    UNION
                    Select @ItemId
                    UNION
                    Select @FileId
                    UNION
                    Select Id
                    from [IndexingRead].[Processors]
                    Where ItemId = @ItemId
                    UNION 
                    select Id 
                    from [IndexingRead].[PreProcessors] 
                    where ItemId = @ItemId";

        /// <summary>
        /// Children go before parents: the stage and job deletes find their rows through subqueries
        /// on the processor tables, so deleting a parent first would leave those rows behind.
        /// </summary>
        public static string DeleteFromRead => $@"

DELETE
FROM [IndexingRead].[Items]
WHERE Id = @ItemId

DELETE
FROM [IndexingRead].[Claims]
WHERE itemId = @ItemId

DELETE
FROM [IndexingRead].[Files]
WHERE ItemId = @ItemId

DELETE
FROM [IndexingRead].[ListItems]
WHERE ItemId = @ItemId

DELETE
FROM [IndexingRead].[MetadataValue]
WHERE ItemId = @ItemId

DELETE
FROM [IndexingRead].[Notes]
WHERE ItemId = @ItemId

DELETE
FROM [IndexingRead].[PreProcessorStages]
WHERE ProcessorId IN (
		SELECT [IndexingRead].[PreProcessors].[Id]
		FROM [IndexingRead].[PreProcessors]
		WHERE ItemId = @ItemId
		)

DELETE
FROM [IndexingRead].[PreProcessorJobs]
WHERE ProcessorId IN (
		SELECT [IndexingRead].[PreProcessors].[Id]
		FROM [IndexingRead].[PreProcessors]
		WHERE ItemId = @ItemId
		)

DELETE
FROM [IndexingRead].[PreProcessors]
WHERE ItemId = @ItemId

DELETE
FROM [IndexingRead].[ProcessorStageDto]
WHERE ProcessorId IN (
		SELECT [IndexingRead].[Processors].[Id]
		FROM [IndexingRead].[Processors]
		WHERE ItemId = @ItemId
		)

DELETE
FROM [IndexingRead].[Processors]
WHERE itemId = @ItemId

DELETE
FROM [IndexingRead].[ProcessorJobsV2]
WHERE ProcessorId IN (
		SELECT [IndexingRead].[ProcessorsV2].[Id]
		FROM [IndexingRead].[ProcessorsV2]
		WHERE ItemId = @ItemId
		)

DELETE
FROM [IndexingRead].[ProcessorStagesV2]
WHERE ProcessorId IN (
		SELECT [IndexingRead].[ProcessorsV2].[Id]
		FROM [IndexingRead].[ProcessorsV2]
		WHERE ItemId = @ItemId
		)

DELETE
FROM [IndexingRead].[ProcessorsV2]
WHERE ItemId = @ItemId";
        public static string GetFileSubjectIds => "select SubjectId from [IndexingFiles].[Files] where Id = @FileId";
        public static string DeleteFromFiles => @"
DELETE FROM [IndexingFiles].[Artefacts] where StoredFileDtoId = @FileId
DELETE from [IndexingFiles].[HistoryEvents] where StoredFileDtoId = @FileId
DELETE from [IndexingFiles].[Metadata] where StoredFileDtoId = @FileId
DELETE FROM [IndexingFiles].[Files] where Id = @FileId
DELETE FROM [IndexingFiles].[Attachments] where Id in @SubjectIds";
        public static string DeleteFromProcessors => @"DELETE from [IndexingProcessManager].[PreProcessManager] Where itemId = @ItemId
DELETE from [IndexingProcessManager].[ProcessItemV2Manager] Where itemId = @ItemId
DELETE from [IndexingProcessManager].[ProcessManager] Where itemId = @ItemId
DELETE from [IndexingProcessManager].[CreateManager] Where itemId = @ItemId";
        public static string DeleteFromEvents => @"delete from [IndexingEvent].[Event] where eventProviderId in @Ids
                        delete from [IndexingEvent].[EventProvider] where Id in @Ids";



    }
}
