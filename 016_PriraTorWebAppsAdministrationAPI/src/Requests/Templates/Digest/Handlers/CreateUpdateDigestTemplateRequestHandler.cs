/*
 * Saves a custom copy of a digest template into the Custom subfolder of the digest templates
 * folder. Only the three listed template names are accepted. Any other name throws before the file
 * system is touched. An existing custom copy is replaced, and the system copy in the parent folder
 * is never written.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Digest.Handlers;

public class CreateUpdateDigestTemplateRequestHandler : IRequestHandler<CreateUpdateDigestTemplateRequest, bool>
{
    private readonly IFileSystem _fileSystem;
        
    private const string FolderPath = "~/App_Data/Templates/Digest";
        
    /// <summary>
    /// Allowed template names. List.Contains uses default string equality, so a name differing only
    /// in case, such as "digest-page.html", is rejected.
    /// </summary>
    private List<string> supportedTemplates = new List<string>
    {
        "Digest-Page.html",
        "Digest-Queue.html",
        "Digest-Template.html"
    };

    public CreateUpdateDigestTemplateRequestHandler(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }

    public async Task<bool> Handle(CreateUpdateDigestTemplateRequest request, CancellationToken cancellationToken)
    {
        if (!supportedTemplates.Contains(request.Model.Name))
        {
            throw new InvalidOperationException("Unsupported template");
        }

        var templatePath = System.IO.Path.Combine(FolderPath, "Custom", request.Model.Name);

        // If it already exists in custom then delete
        if (_fileSystem.File.Exists(templatePath))
        {
            _fileSystem.File.Delete(templatePath);
        }

        // Creates the Custom folder when it is missing so that WriteAllText has a directory to
        // write into; this does nothing if the folder exists.
        _fileSystem.Directory.CreateDirectory(System.IO.Path.Combine(FolderPath, "Custom"));
        _fileSystem.File.WriteAllText(templatePath, request.Model.Content);

        return true;
    }
}
