/*
 * Request and response shapes for form dispatch: the payload carries addresses, metadata and an
 * optional link, campaign or existing form id, and the response returns form tokens.
 */
using System;
using System.Collections.Generic;
using FluentValidation;

namespace PriraTor.WebApps.App.Forms.API.Dispatcher.Models
{
    public class DispatchFormResponse
    {
        public List<string> Tokens { get; set; } = new List<string>();
    }

    public class DispatchRequestPayload
    {
        public string[] Addresses { get; set; }
        public PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel[] Metadata { get; set; }
        public Guid? LinkId { get; set; }
        public Guid? CampaignId { get; set; }
        public Guid? FormId { get; set; }
    }
}
