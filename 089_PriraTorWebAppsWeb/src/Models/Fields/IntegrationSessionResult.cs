/*
 * Outcome of an integration session request, with the integration's id and name when they are
 * known.
 */
using PriraTor.IntegrationServices.Client;
using System;

namespace PriraTor.WebApps.Web.Models.Fields
{
    public class IntegrationSessionResult
    {
        public bool Success { get; set; }

        public Guid? IntegrationId { get; set; }

        public string IntegrationName { get; set; }
    }
}
