/*
 * Domain event that wraps a history entry in a FormHistoryDto and stamps it with the id of the
 * form it belongs to.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.Domain.Events.History;

public class FormHistoryAdded() : DomainEvent
{
    public FormHistoryDto HistoryDto { get; set; }

    public FormHistoryAdded(Guid formId, IHistoryEvent historyEvent) : this()
    {
        HistoryDto = new FormHistoryDto(historyEvent) { FormId = formId };
    }
}
