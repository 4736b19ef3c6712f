/*
 * Holds a request to create a named template under a page, which CreateEmptyTemplateHandler
 * answers with the new template's Guid.
 */
using System;
using PriraTor.WebApps.Forms.Core;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Commands
{
    public class CreateEmptyTemplate : IRequest<Guid>
    {
        public string PageId { get; }
        public string Name { get; }

        public CreateEmptyTemplate(string pageId, string name)
        {
            // Neither value is checked here, so null or empty strings reach the handler unchanged.
            PageId = pageId;
            Name = name;
        }
    }
}
