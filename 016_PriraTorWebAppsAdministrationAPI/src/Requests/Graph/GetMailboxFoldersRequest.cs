/*
 * MediatR request for the folder list of one mailbox under an external connection, answered with a
 * MicrosoftFolder array; the constructor copies both arguments unchanged.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Graph;
using PriraTor.WebApps.Administration.API.Models.Users;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Graph;

public class GetMailboxFoldersRequest : IRequest<MicrosoftFolder[]>
{
    public Guid ExternalConnectionId { get; set; }
    
    public string Mailbox { get; set; }

    public GetMailboxFoldersRequest(Guid externalConnectionId, string mailbox)
    {
        ExternalConnectionId = externalConnectionId;
        Mailbox = mailbox;
    }
}
