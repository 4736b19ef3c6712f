/*
 * Holds two queries: one lists HTML templates, with content optional, and one asks which pages
 * reference a template Id.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates
{
    public class GetHtmlTemplatesRequest : IRequest<HtmlTemplateModel[]>
    {
        /// <summary>
        /// Defaults to true, so a request that leaves it unset gets content and usage counts.
        /// </summary>
        public bool IncludeContent { get; set; } = true;
    }

    public class GetTemplateUsageRequest : IRequest<TemplateUsageResponseModel>
    {
        public Guid Id { get; set; }

        public GetTemplateUsageRequest(Guid id)
        {
            Id = id;
        }
    }
}
