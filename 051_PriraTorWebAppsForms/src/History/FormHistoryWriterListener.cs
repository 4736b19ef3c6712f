/*
 * Turns bus messages about a form's life and its output processing into history events and saves
 * each one as a FormHistory record, committing once per message. Every consumer ends in pushEvent,
 * which holds a lock for one id so that records for that id are written one at a time. The lock
 * table is static, so every instance in the process shares it. For output messages, the message id
 * names a form output row, so the consumer first reads that row to find its form and then adds
 * metadata from the configured app pages.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Domain.Exceptions;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Form;
using PriraTor.WebApps.Forms.Domain.Events.Outputs;
using PriraTor.WebApps.Forms.EF;
using MassTransit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using OutputConfigurations = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;

namespace PriraTor.WebApps.Forms.History
{
    public class FormHistoryWriterListener :
        IConsumer<FormCreated>,
        IConsumer<FormApproved>,
        IConsumer<FormRejected>,
        IConsumer<FormSubmitted>,
        IConsumer<FormOutputStarted>,
        IConsumer<FormOutputFailed>,
        IConsumer<FormOutputRetry>,
        IConsumer<FormOutputCompleted>,
        IConsumer<FormDeleted>
    {

        private readonly IRepository<IDomainEvent> _repository;
        private readonly FormsReadContext _formContext;
        /// <summary>
        /// Holds the configured app pages that are searched to describe an output's type and
        /// destination.
        /// </summary>
        private readonly SettingsModel _settingsModel;

        public FormHistoryWriterListener(
            IRepository<IDomainEvent> repository,
            FormsReadContext formContext,
            SettingsModel settingsModel)
        {
            _repository = repository;
            _formContext = formContext;
            _settingsModel = settingsModel;
        }
 

        /// <summary>
        /// Files the history under the message's AggregateId. Consumers whose history belongs to
        /// another id call the Guid overload directly.
        /// </summary>
        private Task pushEvent(IDomainEvent notification, Metadata.IHistoryEvent historyEvent)
        {
            return pushEvent(notification.AggregateId, historyEvent);
        }

        /// <summary>
        /// Waits on the id's semaphore before adding and committing, so two messages for the same
        /// form never commit at the same time. The release sits in finally, so a failed commit
        /// still frees the lock and later messages for that id are not blocked.
        /// </summary>
        private async Task pushEvent(Guid aggreagateId, Metadata.IHistoryEvent historyEvent)
        {
            await historyLockProvider.WaitAsync(aggreagateId);
            try
            {
                var history = FormHistory.Create(aggreagateId, historyEvent);
                _repository.Add(history);
                await _repository.UnitOfWork.Commit();
            }
            catch (Exception)
            {
                throw;
            }            
            finally
            {
                historyLockProvider.Release(aggreagateId);
            }
        }
               
        public async Task Consume(ConsumeContext<FormSubmitted> context)
        {
            await pushEvent(context.Message, new FormSubmittedEvent());
        }

        public async Task Consume(ConsumeContext<FormRejected> context)
        {
            await pushEvent(context.Message, new FormRejectedEvent(context.Message.UserId, context.Message.Comments));
        }

        public async Task Consume(ConsumeContext<FormApproved> context)
        {
            await pushEvent(context.Message, new FormApprovedEvent(context.Message.UserId));
        }

        public async Task Consume(ConsumeContext<FormCreated> context)
        {
            // Created messages key the history by FormId instead of AggregateId.
            await pushEvent(context.Message.FormId, new FormCreatedEvent(context.Message.UserId));
        }

        public async Task Consume(ConsumeContext<FormDeleted> context)
        {
            await pushEvent(context.Message.AggregateId, new FormDeletedEvent(context.Message.UserId));
        }

        /// <summary>
        /// Here AggregateId is the form output row id. It supplies the metadata, and the history is
        /// filed under that row's FormId, so the row must already exist in the read context for
        /// FormId to be read. The message timestamp becomes the event's Timestamp.
        /// </summary>
        public async Task Consume(ConsumeContext<FormOutputStarted> context)
        {
            var newEvent = new FormOutputStartedEvent(context.Message.Timestamp);
            newEvent.Metadata = await decorateFormOutputEvent(context.Message.AggregateId);
            var formoutput = await getFormoutput(context.Message.AggregateId);
            await pushEvent(formoutput.FormId, newEvent);
        }

        /// <summary>
        /// Follows the same flow as the started consumer and differs only in the event type
        /// recorded.
        /// </summary>
        public async Task Consume(ConsumeContext<FormOutputFailed> context)
        {
            var newEvent = new FormOutputFailedEvent(context.Message.Timestamp);
            newEvent.Metadata = await decorateFormOutputEvent(context.Message.AggregateId);
            var formoutput = await getFormoutput(context.Message.AggregateId);
            await pushEvent(formoutput.FormId, newEvent);
        }        

        public async Task Consume(ConsumeContext<FormOutputRetry> context)
        {
            var newEvent = new FormOutputRetryEvent(context.Message.Timestamp);
            newEvent.Metadata = await decorateFormOutputEvent(context.Message.AggregateId);
            var formoutput = await getFormoutput(context.Message.AggregateId);
            await pushEvent(formoutput.FormId, newEvent);
        }

        public async Task Consume(ConsumeContext<FormOutputCompleted> context)
        {
            var newEvent = new FormOutputCompletedEvent(context.Message.Timestamp);
            newEvent.Metadata = await decorateFormOutputEvent(context.Message.AggregateId);
            var formoutput = await getFormoutput(context.Message.AggregateId);
            await pushEvent(formoutput.FormId, newEvent);
        }


        /// <summary>
        /// Searches only DFAPage entries and returns the first one whose output settings contain an
        /// output with this configuration id, or null when none does.
        /// </summary>
        private DFAPage getFormPage(Guid outputId) 
        {
            return _settingsModel.AppPages.Where(y => y is DFAPage)
                .Cast<DFAPage>()
                .Where(y => y.OutputSettings.Outputs.Any(o => o.Id == outputId))
            .FirstOrDefault();
        }

        /// <summary>
        /// Returns null when no form output row has this id.
        /// </summary>
        private async Task<EF.Model.FormOutputDto> getFormoutput(Guid formOuputId)
        {
            return await _formContext.FormOutputs.Where(y => y.Id == formOuputId).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Builds the metadata step by step and returns early with what it has so far. If no row is
        /// found, the collection is empty. If the row's configuration id matches no page, only
        /// outputId is set. A full match also adds output and destination.
        /// </summary>
        private async Task<Metadata.IMetadataCollection> decorateFormOutputEvent(Guid formOutputId)
        {  
            var metadata = new Metadata.Values.MetadataCollection();
      
            var output = await _formContext.FormOutputs.Where(y => y.Id == formOutputId).FirstOrDefaultAsync();
            if(output == null){
                return metadata;
            }


            metadata["outputId"] = new Metadata.Values.SingleMetadataItem("outputId", output.Id.ToString());

            // The row's OutputId is the configuration id, which is separate from the row's own Id
            // recorded above.
            var formDefinition = getFormPage(output.OutputId);
            if(formDefinition == null){
                return metadata;
            }

            var name = formDefinition.OutputSettings.Outputs.Where(y => y.Id == output.OutputId).FirstOrDefault();
            if(name == null)
            {
                return metadata;
            }

            // Holds the configuration's runtime class name, for example EmailOutputConfiguration.
            metadata["output"] = new Metadata.Values.SingleMetadataItem("output", name.GetType().Name);
            metadata["destination"] = new Metadata.Values.SingleMetadataItem("destination", getFormHistoryOutputDestination(name));
            return metadata;
        }

        /// <summary>
        /// Picks the destination by configuration type. Filesystem gives its directory, email and
        /// dispatch give ToAddress, and indexing gives the queue id, which is null if Target, Queue
        /// or Id is null. Any other type gives an empty string.
        /// </summary>
        private string? getFormHistoryOutputDestination(OutputConfigurations.OutputConfiguration output)
        {
            if(output is OutputConfigurations.FilesystemOutputConfiguration file) {
                return file.OutputDirectory;
            }

            if(output is OutputConfigurations.EmailOutputConfiguration email) {
                return email.ToAddress;
            }
            
            if(output is OutputConfigurations.IndexingOutputConfiguration index) {
                return index.Target?.Queue?.Id?.ToString();
            }

            if(output is OutputConfigurations.DispatchOutputConfiguration dispatch) {
                return dispatch.ToAddress;
            }
            return "";
        }

        /// <summary>
        /// Static, so every listener instance waits on the same semaphores.
        /// </summary>
        private static HistoryLockProvider historyLockProvider = new();
        private class HistoryLockProvider
        {       
            /// <summary>
            /// Keeps one semaphore per id, created on first use and never removed, so the table
            /// grows with each distinct id seen in the process.
            /// </summary>
            private static readonly ConcurrentDictionary<Guid, SemaphoreSlim> lockDictionary = new();

            /// <summary>
            /// A semaphore with count 1 lets in one caller per id, and the others wait until
            /// Release.
            /// </summary>
            public async Task WaitAsync(Guid sessionId)
            {
                // Get or create a lock for this session
                await lockDictionary.GetOrAdd(sessionId, _ => new SemaphoreSlim(1, 1)).WaitAsync();
            }

            /// <summary>
            /// Must follow a completed WaitAsync for the same id. An extra release would push the
            /// count past its maximum of 1, and SemaphoreSlim would throw.
            /// </summary>
            public void Release(Guid sessionId)
            {
                if (lockDictionary.TryGetValue(sessionId, out var semaphore))
                {
                    semaphore.Release();
                }
            }   

        }
    }
    

}
