/*
 * Saves a custom copy of one of three known summary HTML templates through an injected file-system
 * abstraction. Any name outside the fixed list is rejected with an exception rather than a false
 * result. An accepted name is written into the Custom subfolder, replacing any earlier copy and
 * creating the folder when needed.
 */
using MediatR;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Intray.Handlers;

public class CreateUpdateIntrayTemplateRequestHandler : IRequestHandler<CreateUpdateIntrayTemplateRequest, bool>
{
    private const string                FolderPath = "~/App_Data/Templates/IntraySummary";
    private readonly    IFileSystem     _fileSystem;
    private             List<string> supportedTemplates
        = ["IntraySummary-Page.html", "IntraySummary-Queue.html", "IntraySummary-Template.html"];

    public CreateUpdateIntrayTemplateRequestHandler(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }

    public async Task<bool> Handle(CreateUpdateIntrayTemplateRequest request, CancellationToken cancellationToken)
    {
        // List.Contains compares strings exactly and case-sensitively, so only these three file
        // names ever reach Path.Combine below.
        if (!supportedTemplates.Contains(request.Model.Name))
        {
            throw new InvalidOperationException("Unsupported template");
        }

        var location = Path.Combine(FolderPath, "Custom", request.Model.Name);

        // Deleting first makes the write a full replacement of the earlier custom copy.
        if( _fileSystem.File.Exists(location) )
        {
            _fileSystem.File.Delete(location);
        }

        // CreateDirectory does nothing when the folder already exists, so it is safe to call on
        // every save.
        _fileSystem.Directory.CreateDirectory(Path.Combine(FolderPath, "Custom"));
        _fileSystem.File.WriteAllText(location, request.Model.Content);

        return true;
    }
}
