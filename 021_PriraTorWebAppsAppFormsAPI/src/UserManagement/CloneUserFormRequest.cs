/*
 * A MediatR request naming a page and a form to copy; its handler answers with a Guid.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class CloneUserFormRequest : IRequest<Guid>
    {
        public CloneUserFormRequest(string pageId, Guid formId)
        {
            PageId = pageId;
            FormId = formId;
        }

        public string PageId { get; set; }

        public Guid FormId { get; set; }
    }
}
