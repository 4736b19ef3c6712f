/*
 * In-memory message repository keyed by message id, backed by a ConcurrentDictionary used through
 * IDictionary. Create rejects a duplicate id, Update inserts or replaces, and Delete of an absent
 * id does nothing. GetById throws KeyNotFoundException for an unknown id. Find and the status
 * queries filter the live values lazily, so their results reflect the dictionary at the time they
 * are enumerated.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Storage
{
    public class TestMessageRepository : IMessageRepository
    {
        private readonly IDictionary<Guid, ReceivedMessage> _messages;
        
        public TestMessageRepository()
        {
            _messages = new ConcurrentDictionary<Guid, ReceivedMessage>();
        }
        /// <summary>
        /// Async with no awaits, so it completes synchronously. The duplicate-id
        /// InvalidOperationException is carried in the returned task rather than thrown at the
        /// call.
        /// </summary>
        public async Task<Guid> Create(ReceivedMessage entity)
        {
            if (_messages.ContainsKey(entity.Id))
            {
                throw new InvalidOperationException($"Message {entity.Id} already exists");
            }
            
            _messages.Add(entity.Id, entity);
            
            return entity.Id;
        }

        public void Delete(ReceivedMessage entity)
        {
            _messages.Remove(entity.Id);
        }

        public Task Update(ReceivedMessage entity)
        {
            _messages[entity.Id] = entity;
            return Task.CompletedTask;
        }

        public IEnumerable<ReceivedMessage> Find(Expression<Func<ReceivedMessage, bool>> predicate)
        {
            // The expression is compiled again on every call.
            return _messages.Values.Where(predicate.Compile());
        }

        public IEnumerable<ReceivedMessage> GetAll()
        {
            return _messages.Values;
        }

        public Task<ReceivedMessage> GetById(Guid id)
        {
            return Task.FromResult(_messages[id]);
        }

        public Task<IEnumerable<ReceivedMessage>> GetAllPending()
        {
            return Task.FromResult(getForStatus(MailItemStatus.Pending));
        }

        public Task<IEnumerable<ReceivedMessage>> GetAllFailed()
        {
            return Task.FromResult(getForStatus(MailItemStatus.Faulted));
        }

        public Task<IEnumerable<ReceivedMessage>> GetAllHeld()
        {
            return Task.FromResult(getForStatus(MailItemStatus.Hold));
        }

        /// <summary>
        /// Shared by the pending, failed and held queries, which wrap this lazy sequence in an
        /// already completed task.
        /// </summary>
        private IEnumerable<ReceivedMessage> getForStatus(MailItemStatus status)
        {
            return _messages.Values.Where(v => v.Status == status);
        }
    }
}
