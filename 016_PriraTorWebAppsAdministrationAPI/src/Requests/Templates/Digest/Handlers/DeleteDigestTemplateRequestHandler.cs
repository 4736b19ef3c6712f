/*
 * Removes the custom copy of one of the three allowed digest templates from the Custom subfolder.
 * The system template in the parent folder is left in place. After deletion, the listing handler
 * returns only the system version of that name. An unlisted name, or one with no custom copy,
 * throws InvalidOperationException instead of returning false.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Digest.Handlers;

public class DeleteDigestTemplateRequestHandler : IRequestHandler<DeleteDigestTemplateRequest, bool>
{
    private readonly IFileSystem _fileSystem;
    
    private const string FolderPath = "~/App_Data/Templates/Digest";
    
    /// <summary>
    /// Same whitelist as the create/update handler; names are matched exactly and case-sensitively.
    /// </summary>
    private List<string> supportedTemplates = new List<string>
    {
        "Digest-Page.html",
        "Digest-Queue.html",
        "Digest-Template.html"
    };

    public DeleteDigestTemplateRequestHandler(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }

    public async Task<bool> Handle(DeleteDigestTemplateRequest request, CancellationToken cancellationToken)
    {
        if (!supportedTemplates.Contains(request.Name))
        {
            throw new InvalidOperationException("Unsupported template");
        }

        var templatePath = System.IO.Path.Combine(FolderPath, "Custom", request.Name);

        // Delete file from custom folder
        if (!_fileSystem.File.Exists(templatePath))
        {
            // A missing custom file is an error rather than a no-op, so deleting the same template
            // twice fails the second time.
            throw new InvalidOperationException("Unable to find custom template for the specified template");
        }
            
        _fileSystem.File.Delete(templatePath);

        return true;
    }
}
