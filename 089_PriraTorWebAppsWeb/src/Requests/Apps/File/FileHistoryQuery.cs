/*
 * Asks for a file's history, with an optional search term that defaults to empty.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.Web.Requests.Apps.File
{
    public class FileHistoryQuery : IRequest<FileHistoryModel>
    {
        public FileHistoryQuery(string fileId, string searchTerm = "")
        {
            // Guid.Parse throws on a null or malformed id, so bad input fails when the query is
            // built.
            FileId = Guid.Parse(fileId);
            SearchTerm = searchTerm;
        }

        public Guid FileId { get; }
        public string SearchTerm { get; }
    }
}
