/*
 * Carries an alias and an optional share link id to a MediatR handler whose answer is a bool.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class CheckSharelinkUniqueRequest : IRequest<bool>
{
    public string Alias { get; set; }
    public Guid? ShareLinkId { get; set; }

    public CheckSharelinkUniqueRequest(string alias, Guid? shareLinkId)
    {
        Alias = alias;
        ShareLinkId = shareLinkId;
    }
}
