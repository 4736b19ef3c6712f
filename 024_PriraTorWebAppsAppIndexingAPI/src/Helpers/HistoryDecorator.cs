/*
 * Turns a file's history into display events and fills in human-readable names for the users and
 * ids they reference. GetDecoratedEvents maps the history with a shared AutoMapper instance and
 * sets each event's display name from the user's profile summary. It then passes subsets filtered
 * by event type to the decorate methods. Those methods read queue, page or stage ids from the
 * metadata and append a "name" attribute next to each id they can resolve. Queue names come from a
 * mediator QueuesQuery combined with the queue types of indexing pages, page names from the page
 * management service, and stage names from cached settings. Events are changed in place, so the
 * returned array carries every decoration.
 */
using AutoMapper;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Extensions;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.API.Controllers.Requests;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using MediatR;
using SingleMetadataModel = PriraTor.WebApps.API.Contracts.Shared.Metadata.SingleMetadataModel;
using MetadataItemModel = PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel;
using MetadataAttributeModel = PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataAttributeModel;

namespace PriraTor.WebApps.App.Indexing.API.Helpers
{
    public class HistoryDecorator
    {
        /// <summary>
        /// Built once for the type and shared by every instance, so the mapping configuration is
        /// validated and compiled only once.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();
        private readonly IPageManagementService _pageManagement;
        private readonly IMediator _mediator;
        private readonly IAuthenticationService _authenticationService;
        private readonly IProfileService _profileService;
        private readonly SettingsManager _settingsManager;

        /// <summary>
        /// Both profiles go into one configuration so a single Map call converts history entries
        /// together with their nested metadata models.
        /// </summary>
        private static IMapper createMapper()
            => new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<IndexingListProfile>();
                cfg.AddProfile<MetadataProfile>();
            }).CreateMapper();

        public HistoryDecorator(IPageManagementService pageManagement,
            IMediator mediator,
            IAuthenticationService authenticationService,
            IProfileService profileService, SettingsManager settingsManager)
        {
            _pageManagement = pageManagement;
            _mediator = mediator;
            _authenticationService = authenticationService;
            _profileService = profileService;
            _settingsManager = settingsManager;
        }

        /// <summary>
        /// The array returned is the one built by Map, so each decorate step below changes it in
        /// place.
        /// </summary>
        public async Task<HistoryEvent[]> GetDecoratedEvents(IFile file)
        {
            var events = Mapper.Map<HistoryEvent[]>(file.History);

            // Grouping by user means one profile lookup per distinct user instead of one per
            // event. For example, five events by two users cause two GetSummary calls. Events with
            // a null User are skipped and keep whatever DisplayName the mapping gave them.
            foreach (var eventGroup in events
                .Where(y => y.User != null)
                .GroupBy(y => y.User))
            {
                var summary = await _profileService.GetSummary(eventGroup.First().User!);

                foreach (var historyEvent in eventGroup)
                {
                    // A null summary sets DisplayName to null for every event in the group.
                    historyEvent.DisplayName = summary?.Name;
                }
            }

            // These events have ids in their metadata which we need to resolve
            // to pretty names, decorate method will get the details, changes some metadata fields to attributes which can be
            // used to pretty print in the front end and add this information as metadata.

            await decorateRoutedEvents(
                events.Where(e => e.Type == "ItemRouted").ToList());
            
            // OutputToIndexingPage events use the same sourceId/targetId/sourcePageId/targetPageId
            // layout as ItemRouted, but each call sends its own queue query.
            await decorateRoutedEvents(
                events.Where(e => e.Type == "OutputToIndexingPage").ToList());

            // Reactivated and added-to-queue events share the queueId/pageId layout, so both go
            // through the same decoration.
            await decorateAddedToQueueEvents(
                events.Where(e => e.Type == "ItemReactivated").ToList());

            await decorateAddedToQueueEvents(
                events.Where(e => e.Type == "AddedToIndexingQueue").ToList());

            await decoratePreProcessorStage(
                events.Where(e => e.Type == "IndexingPreProcessingStageCompleted").ToList());

            return events;
        }

        /// <summary>
        /// Collects stage ids from every event's "stageId" metadata, finds the matching stages
        /// across RIA pages in the cached settings, then appends each stage's configured name to
        /// the metadata that refers to it.
        /// </summary>
        private async Task decoratePreProcessorStage(List<HistoryEvent> events)
        {
            if (!events.Any())
                return;

            var metadata = events.SelectMany(e => e.Metadata);
            if (!metadata.Any())
                return;

            // Values that are not Guids become Guid.Empty and are dropped here. For example, "abc"
            // is removed, while a valid Guid string is kept for the stage lookup.
            var stageIds = metadata
                .Where(model => model.Id == "stageId")
                .OfType<SingleMetadataModel>()
                .Select(model =>
                {
                    var isValidId = System.Guid.TryParse(model.Value, out var parsedId);
                    return isValidId ? parsedId : Guid.Empty;
                })
                .Where(g => g != System.Guid.Empty);

            // Only RIAPage pages are searched. ToList runs the lazy stageIds query once per stage
            // checked and fixes the result before the loop.
            var configuredStages = _settingsManager.Cached.AppPages
                .OfType<RIAPage>()
                .SelectMany(p => p.PreProcessing.Stages)
                .Where(y => stageIds.Contains(y.Id))
                .ToList();

            foreach (var historyEvent in events)
            {
                // Only the first "stageId" entry of each event is looked at, and only when it is a
                // SingleMetadataModel.
                if (historyEvent.Metadata.FirstOrDefault(m => m.Id == "stageId") is SingleMetadataModel metadataModel)
                {
                    // The comparison ignores case because Guid.ToString gives lowercase hex, while
                    // the stored metadata value may use uppercase.
                    var configuredStage = configuredStages.FirstOrDefault(y =>
                        string.Equals(y.Id.ToString(), metadataModel.Value, StringComparison.InvariantCultureIgnoreCase));

                    if (configuredStage != null)
                    {
                        // Attributes is an array, so a new array holding the old attributes plus
                        // the name replaces it.
                        metadataModel.Attributes = metadataModel.Attributes.Append(new MetadataAttributeModel
                        {
                            Key = "name",
                            Value = configuredStage.Name
                        }).ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each event's "queueId" to a queue display name and its "pageId" to an indexing
        /// page name, using one queue query for the whole batch.
        /// </summary>
        private async Task decorateAddedToQueueEvents(List<HistoryEvent> events)
        {
            if (events.Any())
            {
                var metadata = events.SelectMany(e => e.Metadata);

                if (metadata.Any())
                {
                    // Get Queue Ids from the queue events.
                    var queueIds = metadata
                        .Where(model => model.Id == "queueId")
                        .OfType<SingleMetadataModel>()
                        .Select(model =>
                        {
                            var isValidId = System.Guid.TryParse(model.Value, out var parsedId);
                            return isValidId ? parsedId : Guid.Empty;
                        })
                        .Where(g => g != System.Guid.Empty);

                    // All parsed queue ids go into one query, so the number of mediator calls does
                    // not grow with the number of events.
                    var queuesQueryResult = await _mediator.Send(new QueuesQuery
                    {
                        Ids = queueIds.ToArray()
                    });

                    var pages = _pageManagement.GetPages()
                        .OfType<IIndexingPage>().ToList();

                    // ToDictionary throws if two indexing pages share an Id.
                    var pageNames = pages.ToDictionary(page => page.Id, page => page.Name);

                    // This sequence is lazy and is enumerated again for each queue inside
                    // queueName.
                    var queueTypes = pages.SelectMany(p => p.QueueTypes);

                    // Keyed by queue Id; a queue missing from the result simply gets no name
                    // attribute later.
                    var queueNames = queuesQueryResult.Queues.ToDictionary(summary => summary.Id,
                        summary => queueName(summary, queueTypes));

                    foreach (var historyEvent in events)
                    {
                        // SingleOrDefault throws if one event holds two single "queueId" entries.
                        // It returns null when there are none, and addQueueName ignores null.
                        var queueMetadata = historyEvent.Metadata
                            .OfType<SingleMetadataModel>()
                            .SingleOrDefault(m => m.Id == "queueId");

                        addQueueName(queueMetadata, queueNames);

                        var pageMetadata = historyEvent.Metadata
                            .OfType<SingleMetadataModel>()
                            .SingleOrDefault(m => m.Id == "pageId");

                        addPageName(pageMetadata, pageNames);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the queue-event method, but it resolves both queue ends (sourceId,
        /// targetId) and both page ends (sourcePageId, targetPageId) of a routing event.
        /// </summary>
        private async Task decorateRoutedEvents(List<HistoryEvent> events)
        {
            if (events.Any())
            {
                var metadata = events.SelectMany(e => e.Metadata);

                if (metadata.Any())
                {
                    // Source and target ids are gathered together so one QueuesQuery covers both
                    // ends of every routed event.
                    var queueIds = metadata
                        .Where(model => model.Id == "sourceId" || model.Id == "targetId")
                        .OfType<SingleMetadataModel>()
                        .Select(model =>
                        {
                            var isValidId = System.Guid.TryParse(model.Value, out Guid parsedId);
                            return isValidId ? parsedId : System.Guid.Empty;
                        })
                        .Where(g => g != System.Guid.Empty);

                    var queuesQueryResult = await _mediator.Send(new QueuesQuery
                    {
                        Ids = queueIds.ToArray()
                    });

                    var pages = _pageManagement.GetPages()
                        .OfType<IIndexingPage>().ToList();

                    var pageNames = pages.ToDictionary(page => page.Id, page => page.Name);

                    var queueTypes = pages.SelectMany(p => p.QueueTypes);

                    var queueNames = queuesQueryResult.Queues.ToDictionary(summary => summary.Id,
                        summary => queueName(summary, queueTypes));

                    foreach (var historyEvent in events)
                    {
                        var source = historyEvent.Metadata
                            .OfType<SingleMetadataModel>()
                            .SingleOrDefault(m => m.Id == "sourceId");

                        addQueueName(source, queueNames);

                        var target = historyEvent.Metadata
                            .OfType<SingleMetadataModel>()
                            .SingleOrDefault(m => m.Id == "targetId");

                        addQueueName(target, queueNames);

                        // Add Page names to events with page data ids. We add page names so the consumers
                        // of this data don't need to resolve them.

                        var sourcePage = historyEvent.Metadata
                            .OfType<SingleMetadataModel>()
                            .SingleOrDefault(m => m.Id == "sourcePageId");

                        addPageName(sourcePage, pageNames);

                        var targetPage = historyEvent.Metadata
                            .OfType<SingleMetadataModel>()
                            .SingleOrDefault(m => m.Id == "targetPageId");

                        addPageName(targetPage, pageNames);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the first queue type whose Id matches the summary's TypeId. When none matches,
        /// null is passed on and ends up as "Unknown Queue".
        /// </summary>
        private static string queueName(IQueueSummary summary, IEnumerable<IQueueType> queueTypes)
            => getQueueName(summary, queueTypes.FirstOrDefault(type => type.Id == summary.TypeId));

        /// <summary>
        /// Example: a shared type "Support" with a queue named "default" gives "Support", and with
        /// a queue named "Team A" gives "Support - Team A". A personal type gives just the queue
        /// name. The guarded shared case must come before the general one, or default queues would
        /// read "Support - default".
        /// </summary>
        private static string getQueueName(IQueueSummary queue, IQueueType type)
        {
            switch (type)
            {
                case PersonalQueueType _:
                    return queue.Name ?? "";
                case SharedQueueType sType when queue.Name == "default":
                    return sType.Name ?? "";
                case SharedQueueType sType:
                    return sType.Name + " - " + queue.Name;
            }

            // Reached when the type is null or is a queue type other than personal or shared.
            return "Unknown Queue";
        }

        /// <summary>
        /// Does nothing when the metadata is missing, already has a name, has an empty value, or
        /// has an id not in pageNames. The lookup uses the dictionary's default string comparer,
        /// which is ordinal and case-sensitive.
        /// </summary>
        private static void addPageName(SingleMetadataModel metadata, Dictionary<string, string> pageNames)
        {
            if (metadata == null || metadata.Attributes.Any(a => a.Key == "name") ||
                string.IsNullOrEmpty(metadata.Value) ||
                !pageNames.TryGetValue(metadata.Value, out var pageName))
                return;

            var attributes = metadata.Attributes.ToList();

            attributes.Add(new MetadataAttributeModel()
            {
                Key = "name",
                Value = pageName
            });

            // The attribute array is replaced rather than edited, keeping the model's array type.
            metadata.Attributes = attributes.ToArray();
        }

        private static void addQueueName(SingleMetadataModel metadata, Dictionary<Guid, string> queueNames)
        {
            // The existing-name check means a second call leaves the attributes unchanged. Values
            // that do not parse as a Guid, or whose Guid has no queue name, are skipped.
            if (metadata == null || metadata.Attributes.Any(a => a.Key == "name") ||
                !System.Guid.TryParse(metadata.Value, out var guid) ||
                !queueNames.TryGetValue(guid, out var queueName))
                return;

            var attributes = metadata.Attributes.ToList();

            attributes.Add(new MetadataAttributeModel()
            {
                Key = "name",
                Value = queueName
            });

            metadata.Attributes = attributes.ToArray();
        }

        /// <summary>
        /// The parsed Guid only decides whether to proceed; the name comes from the stage passed
        /// in, and its Id is not compared with the value.
        /// </summary>
        private static void addPreprocessor(SingleMetadataModel metadata, PreProcessingStage preProcessingStage)
        {
            if (metadata == null || metadata.Attributes.Any(a => a.Key == "name") ||
                !System.Guid.TryParse(metadata.Value, out var guid))
                return;

            var attributes = metadata.Attributes.ToList();

            attributes.Add(new MetadataAttributeModel()
            {
                Key = "name",
                Value = preProcessingStage.Name
            });

            metadata.Attributes = attributes.ToArray();
        }
    }
}
