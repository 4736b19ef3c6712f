/*
 * Removes the custom copy of one of three known summary HTML templates through an injected
 * file-system abstraction. The name must match the fixed list exactly, and the custom file must
 * already exist. Either failure throws InvalidOperationException, so the handler only ever returns
 * true.
 */
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Intray.Handlers;

public class DeleteIntrayTemplateRequestHandler : IRequestHandler<DeleteIntrayTemplateRequest, bool>
{
    private const string                FolderPath = "~/App_Data/Templates/IntraySummary";
    private readonly    IFileSystem     _fileSystem;
    private             List<string> supportedTemplates
        = ["IntraySummary-Page.html", "IntraySummary-Queue.html", "IntraySummary-Template.html"];

    public DeleteIntrayTemplateRequestHandler(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }

    public async Task<bool> Handle(DeleteIntrayTemplateRequest request, CancellationToken cancellationToken)
    {
        if (!supportedTemplates.Contains(request.Name))
        {
            throw new InvalidOperationException("Unsupported template");
        }

        var location = Path.Combine(FolderPath, "Custom", request.Name);

        // Unlike the create handler, a missing custom file is treated as an error rather than
        // skipped.
        if( !_fileSystem.File.Exists(location) )
        {
            throw new InvalidOperationException("Unable to find custom template for the specified template");
        }

        _fileSystem.File.Delete(location);
        
        return true;
    }
}
