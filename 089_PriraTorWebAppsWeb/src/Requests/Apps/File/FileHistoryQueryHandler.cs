/*
 * Turns a stored file's history into a FileHistoryModel. It reads the file from the repository and
 * returns the file subject's name and the search term from the query. Each history entry becomes
 * an event with its type, timestamp and user.
 */
using PriraTor.WebApps.FileManagement;
using MediatR;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Requests.Apps.File
{
    internal class FileHistoryQueryHandler : IRequestHandler<FileHistoryQuery, FileHistoryModel>
    {
        private readonly IFileStorageRepository _fileRepository;

        public FileHistoryQueryHandler(IFileStorageRepository fileRepository)
        {
            _fileRepository = fileRepository;
        }

        public Task<FileHistoryModel> Handle(FileHistoryQuery message, CancellationToken cancellationToken)
        {
            // The file is read synchronously; its History and Subject are used below.
            var file = _fileRepository.Get(message.FileId);

            // No work is awaited, so the finished model is wrapped with Task.FromResult.
            return Task.FromResult(
                new FileHistoryModel
                {
                    SearchTerm = message.SearchTerm,
                    Events = file.History.Select(e =>
                    {
                        return new FileHistoryEventModel
                        {
                            Name = e.Type,
                            Timestamp = e.Timestamp,
                            User = e.User ?? "PriraTor WebApps Service"
                        };
                    }).ToArray(),
                    Name = file.Subject.Name
                });
        }
    }
}
