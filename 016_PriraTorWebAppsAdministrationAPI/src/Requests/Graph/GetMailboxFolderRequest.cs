/*
 * MediatR request for a single MicrosoftFolder, identified by external connection id, mailbox and
 * folder; the constructor stores the three values as given, with no null checks.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Graph;
using PriraTor.WebApps.Administration.API.Models.Users;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Graph;

public class GetMailboxFolderRequest : IRequest<MicrosoftFolder>
{
    public Guid ExternalConnectionId { get; set; }
    
    public string Mailbox { get; set; }
    
    public string Folder { get; set; }

    public GetMailboxFolderRequest(Guid externalConnectionId, string mailbox, string folder)
    {
        ExternalConnectionId = externalConnectionId;
        Mailbox = mailbox;
        Folder = folder;
    }
}
