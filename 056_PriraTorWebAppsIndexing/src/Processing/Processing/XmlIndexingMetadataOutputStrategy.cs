/*
 * Produces the exported metadata for an indexed bundle. The bundle is first rendered by the
 * injected bundle strategy into memory and parsed back into an XDocument. The two page-aware Write
 * overloads then append item, page, queue, queue type, user and action details under the File
 * element and save the result to the caller's stream. Queue data comes from the read model by item
 * id, and user data comes from the profile service. CSV export is passed straight to the CSV
 * strategy.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Shared;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    public class XmlIndexingMetadataOutputStrategy : IIndexingMetadataOutputStrategy
    {
        /// <summary>
        /// Renders the base XML that the Write methods load and enrich; whatever it emits must
        /// contain a File element under NORVETRA-Document.
        /// </summary>
        private readonly IBundleMetadataStrategy _bundleOutput;
        private readonly CsvBundleMetadataStrategy _csvOutput;

        private readonly IProfileService _profileService;
        /// <summary>
        /// Queried with no tracking, only to find the queue of the item being output.
        /// </summary>
        private readonly IndexingReadContext _indexingReadContext;

        public XmlIndexingMetadataOutputStrategy(IBundleMetadataStrategy bundleOutput, IProfileService profileService, 
            IndexingReadContext indexingReadContext, CsvBundleMetadataStrategy csvOutput)
        {
            _bundleOutput = bundleOutput;
            _profileService = profileService;
            _indexingReadContext = indexingReadContext;
            _csvOutput = csvOutput;

        }
        
        /// <summary>
        /// The bundle is buffered in memory rather than written straight to the target, because the
        /// document has to be parsed and modified before saving.
        /// </summary>
        public async Task Write(IBundle file, IIndexingPage page, ProcessorStageContext context, Stream stream, string filename = null)
        {
            using (var ms = new MemoryStream())
            {
                 _bundleOutput.Write(file, ms, filename);

                 // Rewound so that XDocument.Load reads the bundle XML from the start.
                 ms.Position = 0;

                 var xml = XDocument.Load(ms);

                 // Expects the info section to be an element named File directly under
                 // NORVETRA-Document. If it is missing, fileNode is null and buildInfoNode throws on
                 // the first Add.
                 var fileNode = xml.XPathSelectElement("//NORVETRA-Document/File");

                 await buildInfoNode(page,context, fileNode);

                 // SaveAsync is passed a default token, so the save cannot be cancelled.
                 await xml.SaveAsync(stream, SaveOptions.None, default);
            }
        }

        /// <summary>
        /// Same flow as the overload above, but for the stage-2 context. Its info node gets no Item
        /// element.
        /// </summary>
        public async Task Write(IBundle file, IIndexingPage page, ProcessorStageV2Context context, Stream target, string filename)
        {
            using (var ms = new MemoryStream())
            {
                _bundleOutput.Write(file, ms, filename);

                ms.Position = 0;

                var xml = XDocument.Load(ms);

                var fileNode = xml.XPathSelectElement("//NORVETRA-Document/File");

                await buildInfoNode(page, context, fileNode);

                await xml.SaveAsync(target, SaveOptions.None, default);
            }
        }

        /// <summary>
        /// Writes the bundle XML without adding any output details. The target receives the bundle
        /// strategy's output after it has been parsed and re-saved.
        /// </summary>
        public async Task Write(IBundle file, Stream target, string filename)
        {
            using (var ms = new MemoryStream())
            {
                _bundleOutput.Write(file, ms, filename);

                ms.Position = 0;

                var xml = XDocument.Load(ms);

                var fileNode = xml.XPathSelectElement("//NORVETRA-Document/File");
                
                await xml.SaveAsync(target, SaveOptions.None, default);
            }
        }

        #region Private Methods

        /// <summary>
        /// Adds ItemId, OutputBy and OutputByUser directly to the info node, then adds one Output
        /// element with Page, Queue, QueueType, User and Action children in that order.
        /// </summary>
        private async Task buildInfoNode(IIndexingPage page, ProcessorStageV2Context context, XElement infoNode)
        {
            infoNode.Add(new XElement("ItemId", context.ItemId));
            infoNode.Add(new XElement("OutputBy", page.Id));
            infoNode.Add(new XElement("OutputByUser", context.UserId));

            // The awaits run one after another in argument order, so the queue lookup, the
            // queue-type lookup and the profile lookup are sequential. Two of them query the
            // item's queue separately.
            infoNode.Add(new XElement("Output",
                getPageNode(page), // Page Information
                await getQueueNode(context), // Queue Information
                await getQueueTypeNode(page, context), // Queue Type Information
                await getUserNode(context), // User Information
                getActionNode(page, context) // Action Information
                ));
        }

        private XElement getActionNode(IIndexingPage page, ProcessorStageV2Context context)
        {
            // If no configured action has the context's ActionId, an empty <Action /> is returned
            // rather than an error.
            var actionConfiguration = page.Actions.FirstOrDefault(a => a.Id == context.ActionId);

            var action = new XElement("Action");

            if (actionConfiguration == null) return action;

            action.Add(new XElement("Id", context.ActionId.ToString()));
            action.Add(new XElement("Name", actionConfiguration.Name));

            return action;
        }

        private async Task<XElement> getUserNode(ProcessorStageV2Context context)
        {            
            // getUser never returns null, so when no profile is found, Name and Email hold null
            // content. XElement then writes them as empty elements, such as <Name />.
            var user = await getUser(context.UserId);

            var userNode = new XElement("User");
            // The Id comes from the context, not from the profile, so it is filled even when the
            // profile lookup finds nothing.
            userNode.Add(new XElement("Id", context.UserId));
            userNode.Add(new XElement("Name", user?.DisplayName));
            userNode.Add(new XElement("Email", user?.Email));

            return userNode;
        }

        /// <summary>
        /// Same layout as the stage-2 version, except that the user comes from the payload and an
        /// Item element is appended last.
        /// </summary>
        private async Task buildInfoNode(IIndexingPage page, ProcessorStageContext context, XElement infoNode)
        {
          infoNode.Add(new XElement("ItemId", context.ItemId));
          infoNode.Add(new XElement("OutputBy", page.Id));
          infoNode.Add(new XElement("OutputByUser", context.Payload.User));

          infoNode.Add(new XElement("Output", 
             getPageNode(page), // Page Information
             await getQueueNode(context), // Queue Information
             await getQueueTypeNode(page, context), // Queue Type Information
             await getUserNode(context), // User Information
             getActionNode(page, context), // Action Information
             getItemNode(context) // Item Information
             ));
        }

        private XElement getActionNode(IIndexingPage page, ProcessorStageContext context)
        {
          // The match is an exact string comparison against the configured Id's ToString form. The
          // payload's ActionId must be written in that same format and case, or the Action element
          // stays empty.
          var actionConfiguration = page.Actions.FirstOrDefault(a => a.Id.ToString() == context.Payload.ActionId);

          var action = new XElement("Action");

          if (actionConfiguration == null) return action;

          action.Add(new XElement("Id", context.Payload.ActionId));
          action.Add(new XElement("Name", actionConfiguration.Name));

          return action;
        }

        /// <summary>
        /// Repeats the item id inside Output. The ItemId element on the info node carries the same
        /// value.
        /// </summary>
        private XElement getItemNode(ProcessorStageContext context)
        {
          var itemNode = new XElement("Item");

          itemNode.Add(new XElement("Id", context.ItemId.ToString()));

          return itemNode;
        }

        private async Task<XElement> getQueueNode(ProcessorStageV2Context context)
        {
            // A null queue, when there is no such item or it has no queue, leaves both child
            // elements empty.
            var queue = await GetQueue(context.ItemId);

            var queueNode = new XElement("Queue");
            queueNode.Add(new XElement("Id", queue?.Id));
            queueNode.Add(new XElement("Name", queue?.Name));

            return queueNode;
        }

        private async Task<XElement> getQueueTypeNode(IIndexingPage page, ProcessorStageV2Context context)
          {
            var queue = await GetQueue(context.ItemId);
            // The page's configured queue types are searched for the queue's TypeId. When none
            // matches, the Id and Name elements are empty.
            var queueType = page.QueueTypes.FirstOrDefault(y => y.Id == queue?.TypeId);

            var queueNode = new XElement("QueueType");
            queueNode.Add(new XElement("Id", queueType?.Id));
            queueNode.Add(new XElement("Name", queueType?.Name));

            return queueNode;
        }

        private async Task<XElement> getQueueNode(ProcessorStageContext context)
        {
            var queue = await GetQueue(context.ItemId);

            var queueNode = new XElement("Queue");
            queueNode.Add(new XElement("Id", queue?.Id));
            queueNode.Add(new XElement("Name", queue?.Name));

            return queueNode;
        }

        private async Task<XElement> getQueueTypeNode(IIndexingPage page, ProcessorStageContext context)
        {
            var queue = await GetQueue(context.ItemId);
            var queueType = page.QueueTypes.FirstOrDefault(y => y.Id == queue?.TypeId);

            var queueNode = new XElement("QueueType");
            queueNode.Add(new XElement("Id", queueType?.Id));
            queueNode.Add(new XElement("Name", queueType?.Name));

            return queueNode;
        }

        private XElement getPageNode(IIndexingPage page)
        {
          var pageNode = new XElement("Page");

          pageNode.Add(new XElement("Id", page.Id));
          pageNode.Add(new XElement("Name", page.Name));

          return pageNode;
        }

        private async Task<XElement> getUserNode(ProcessorStageContext context)
        {
          var user = await getUser(context.Payload.User);

          var userNode = new XElement("User");
          userNode.Add(new XElement("Id", context.Payload.User));
          userNode.Add(new XElement("Name", user?.DisplayName));
          userNode.Add(new XElement("Email", user?.Email));

          return userNode;
        }

        /// <summary>
        /// Always returns a new summary, never null. Its Id is the profile's IdentityId rather than
        /// the requested id, and all three fields are null when the profile service returns
        /// nothing.
        /// </summary>
        private async Task<UserSummary?> getUser(string userId)
        {
            var user = await _profileService.GetSummary(userId);
            var result = new UserSummary
            {
                Id = user?.IdentityId,
                DisplayName = user?.Name,
                Email = user?.Email
            };
            return result;
        }

        /// <summary>
        /// Projects only the item's Queue navigation and takes the first row. The result is null
        /// both for an unknown item id and for an item without a queue.
        /// </summary>
        private async Task<QueueSummary> GetQueue(System.Guid itemId)
        {      
            QueueDto queue = await _indexingReadContext.Items
                .AsNoTracking()
                .Where(i => i.Id == itemId)
                .Select(i => i.Queue)
                .FirstOrDefaultAsync();

            if (queue == null) return null;

            var result = new QueueSummary()
            {
                Id = queue.Id,
                Name = queue.Name,
                TypeId = queue.TypeId
            };

            return result;
        }

        #endregion CSV

        /// <summary>
        /// Only the stage-2 metadata from the context is passed on. The CSV strategy decides the
        /// columns from outputConfig and the filter.
        /// </summary>
        public async Task WriteCsv(IBundle file, IIndexingPage page, ProcessorStageV2Context context, Stream target, MetadataExportConfig outputConfig, FilterContextBuilder filter)
        { 
            await _csvOutput.Write(file, target, context.Metadata, outputConfig, filter);
        }

    }
}
