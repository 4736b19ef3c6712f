using System;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events.History;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.Domain.Entities
{
    /// <summary>
    /// The constructor registers the FormHistoryAdded handler, which sets FormId; the event holds the
    /// history entry only as its DTO, so Create keeps HistoryEvent itself.
    /// </summary>
    public class FormHistory : AggregateRoot<IDomainEvent>
    {
        public Guid FormId { get; private set; }

        public IHistoryEvent HistoryEvent { get; private set; }

        public FormHistory() : base((Serilog.ILogger)null!)
        {
            // A new random Id is given every time an object is built, even before any event is
            // applied.
            Id = Guid.NewGuid();
            Handle<FormHistoryAdded>(e => FormId = e.HistoryDto.FormId);
        }

        private FormHistory(Guid FormId, IHistoryEvent historyEvent)
            : this()
        {
            HistoryEvent = historyEvent;
            Apply(new FormHistoryAdded(FormId, historyEvent));
        }

        public static FormHistory Create(Guid FormId, IHistoryEvent historyEvent)
        {
            return new FormHistory(FormId, historyEvent);
        }
    }
}
