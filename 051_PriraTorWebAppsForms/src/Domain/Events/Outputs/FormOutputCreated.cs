/*
 * Domain event describing a new form output record: its own id, the form and output it links, and
 * optionally the acting user and the destination.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Outputs;

public class FormOutputCreated : DomainEvent
{
    public Guid FormOutputId { get; set; }
    public Guid FormId { get; set; }
    public Guid OutputId { get; set; }
    public string OutputDestination { get; set; }
    public string UserId { get; set; }

    /// <summary>
    /// userId and outputDestination default to null, so a caller can pass only the three ids.
    /// </summary>
    public FormOutputCreated(Guid formOutputId, Guid formId, Guid outputId, string userId = null,
        string outputDestination = null)
    {
        FormOutputId = formOutputId;
        FormId = formId;
        OutputId = outputId;
        UserId = userId;
        OutputDestination = outputDestination;
    }

    public FormOutputCreated()
    {
        
    }
}
