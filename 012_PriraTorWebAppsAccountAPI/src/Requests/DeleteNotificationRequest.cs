/*
 * MediatR command carrying the Guid of one of the current user's notifications to delete.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class DeleteNotificationRequest : IRequest
    {
        public Guid Id { get; set; }

        public DeleteNotificationRequest(Guid id)
        {
            Id = id;
        }
    }
}
