/*
 * Thrown when a page id is already taken; it keeps the id and puts it in the message.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    class ConflictingPageException : Exception
    {
        public ConflictingPageException(string pageId)
        : base($"Page with url \"{pageId}\" already exists.")
        {
            PageId = pageId;
        }

        public string PageId { get; private set; }
    }
}
