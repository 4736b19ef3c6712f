/*
 * Result of an approval: a redirect URL and a nullable form id. NotFound builds a new instance
 * each time, with FormId null and no URL.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
    public class ApproveFormResponse
    {
        public string RedirectUrl { get; set; }

        public Guid? FormId { get; set; }

        public static ApproveFormResponse NotFound
        {
            get => new ApproveFormResponse {FormId = null};
        }
    }
}
