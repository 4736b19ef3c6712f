/*
 * Reads every .html file under the digest templates folder, including the Custom subfolder, and
 * returns each with its full text. A file is marked as a system template unless its immediate
 * folder is named "Custom". When a template has both a system copy and a custom copy, both appear
 * as separate entries with the same Name.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Digest.Handlers;

public class GetDigestTemplatesRequestHandler : IRequestHandler<GetDigestTemplatesRequest, List<TemplateModel>>
{
    private readonly IFileSystem _fileSystem;
    
    private const string FolderPath = "~/App_Data/Templates/Digest";

    public GetDigestTemplatesRequestHandler(
        IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }

    public async Task<List<TemplateModel>> Handle(GetDigestTemplatesRequest request, CancellationToken cancellationToken)
    {
        // AllDirectories makes the custom copies appear alongside the system ones. The extension
        // test is case-sensitive, so a file ending in ".HTML" is skipped.
        return _fileSystem.DirectoryInfo.FromDirectoryName(FolderPath)
            .GetFiles("*", SearchOption.AllDirectories)
            .Where(y => Path.GetExtension(y.Name) == ".html")
            .Select(y =>
            {
                // Each file is opened and closed inside the projection; ToList runs the query
                // before returning, so every stream is disposed before the handler returns.
                using var stream = y.OpenRead();
                using var reader = new StreamReader(stream);

                // IsSystem checks only the nearest parent folder's name, so a file in any folder
                // named "Custom" at any depth counts as custom.
                return new TemplateModel
                {
                    IsSystem = y.Directory.Name != "Custom",
                    Name = y.Name,
                    Content = reader.ReadToEnd(),
                    Module = "Digest"
                };
            })
            .ToList();
    }
}
