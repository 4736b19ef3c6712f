/*
 * MediatR request with no response value that carries a form ID and a to-address, both still
 * settable after construction.
 */
using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class AddDispatchEventCommand : IRequest
{
    public AddDispatchEventCommand(Guid formId, string toAddress)
    {
        FormId = formId;
        ToAddress = toAddress;
    }

    public Guid FormId { get; set; }
    public string ToAddress { get; set; }
}
