/*
 * File pages behind authorization: a file's history, a plain index view and a search results view.
 * History and Search each send a MediatR query and render whatever the handler returns. The search
 * query and its handler sit in this file. The handler passes the term to the file storage
 * repository's Find and maps each match to a result holding the subject's name and the item's id.
 * The response echoes the term next to those results.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.Requests.Apps.File;

namespace PriraTor.WebApps.Web.Controllers.Apps
{
    [Authorize]
    public class FileController: Controller
    {
        private readonly IMediator _mediator;

        public FileController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("files/{fileId}/history")]
        public async Task<IActionResult> History(string fileId, string searchTerm = "")
        {
            // When the query string has no searchTerm, an empty string is sent to the handler
            // instead of null.
            var fileHistory = await _mediator.Send(new FileHistoryQuery(fileId, searchTerm));
            
            return View(fileHistory);
        }

        [HttpGet]
        [Route("files")]
        public async Task<IActionResult> Index()
        {
            return View();
        }

        [HttpPost]
        [Route("files/search")]
        public async Task<IActionResult> Search(string term)
        {
            // The term comes from the POST request as bound by MVC and is passed through
            // unchanged, with no trimming or empty check here.
            var results = await _mediator.Send(new FileSearchQuery(term));

            return View(results);
        }
    }

    class FileSearchQuery:IRequest<FileSearchResponse>
    {
        public FileSearchQuery(string term)
        {
            Term = term;
        }

        public string Term { get; set; }
    }

    class FIleSearchQueryHandler : IRequestHandler<FileSearchQuery, FileSearchResponse>
    {
        private readonly PriraTor.WebApps.FileManagement.IFileStorageRepository _repository;

        public FIleSearchQueryHandler(PriraTor.WebApps.FileManagement.IFileStorageRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// The repository call is synchronous, so the finished response is wrapped in an
        /// already-completed task via Task.FromResult.
        /// </summary>
        public Task<FileSearchResponse> Handle(FileSearchQuery message, System.Threading.CancellationToken cancellationToken)
        {
            var results = _repository.Find(message.Term);

            // ToArray runs the projection immediately, so the response holds a fixed array built
            // from each repository match's Subject.Name and Id rather than a deferred query.
            var response = new FileSearchResponse
            {
                Results = results.Select(r => new FileSearchResult
                {
                    Name = r.Subject.Name, 
                    Id = r.Id
                }).ToArray(),
                SearchTerm = message.Term
            };
            
            return Task.FromResult(response);
        }
    }

    /// <summary>
    /// Result model shared by the search view: the original term plus one entry per match.
    /// </summary>
    public class FileSearchResponse
    {
        public string SearchTerm { get; set; }

        public FileSearchResult[] Results { get; set; }
    }
    
    public class FileSearchResult
    {

        public string Name {get;set;}

        public Guid Id { get; set; }
    }
}
