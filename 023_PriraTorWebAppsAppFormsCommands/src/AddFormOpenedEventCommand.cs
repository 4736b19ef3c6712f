using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

public class AddFormOpenedEventCommand : IRequest
{
    /// <summary>
    /// Records a form-opened event; every value is stored as given, so null user, address or agent
    /// strings pass through unchanged to the handler.
    /// </summary>
    public AddFormOpenedEventCommand(Guid formId, string userId, string ipAddress, string userAgent)
    {
        FormId = formId;
        UserId = userId;
        IpAddress = ipAddress;
        UserAgent = userAgent;
    }
    
    /// <summary>
    /// The ID of the form being opened.
    /// </summary>
    public Guid FormId { get; set; }

    /// <summary>
    /// The ID of the user opening the form.
    /// </summary>
    public string UserId { get; set; }

    /// <summary>
    /// The IP Address of the user opening the form.
    /// </summary>
    public string IpAddress { get; set; }

    /// <summary>
    /// The user agent string of the user opening the form.
    /// </summary>
    public string UserAgent { get; set; }

}
