using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.History;

namespace WebApps.Admin.Tests.Forms;

/// <summary>
/// A form's history entry (051) as the dispatch command and the history listener make it.
/// </summary>
public class FormHistoryTests
{
    [Fact]
    public void A_history_entry_holds_its_form_and_its_event()
    {
        var formId = Guid.NewGuid();
        var dispatched = new FormDispatchedEvent("applicant@example.test");

        var history = FormHistory.Create(formId, dispatched);

        Assert.Equal(formId, history.FormId);
        Assert.Same(dispatched, history.HistoryEvent);
    }
}
