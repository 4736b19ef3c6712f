/*
 * Lists intray summary templates by reading every .html file under the IntraySummary folder and
 * its subfolders through IFileSystem. Each file becomes a TemplateModel holding its full text. A
 * file is marked non-system only when its immediate folder is named Custom.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.Intray.Handlers;

public class GetIntrayTemplatesRequestHandler : IRequestHandler<GetIntrayTemplatesRequest, List<TemplateModel>>
    {
        private readonly IFileSystem _fileSystem;
        private const string FolderPath = "~/App_Data/Templates/IntraySummary";

        public GetIntrayTemplatesRequestHandler(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }
        public async Task<List<TemplateModel>> Handle(GetIntrayTemplatesRequest request, CancellationToken cancellationToken)
        {
            // The extension test is an exact string comparison, so a file named a.HTML is
            // excluded; each file is read whole into memory.
            return _fileSystem.DirectoryInfo
                .FromDirectoryName(FolderPath)
                .GetFiles("*", SearchOption.AllDirectories)
                .Where(y => Path.GetExtension(y.Name) == ".html")
                .ToList()
                .Select(y =>
               {
                   using (var x = y.OpenRead())
                   using (var sr = new StreamReader(x))
                   {
                       // Only the immediate parent folder is checked, so Custom/sub/a.html counts
                       // as a system template.
                       return new TemplateModel
                       {
                           IsSystem = y.Directory.Name != "Custom",
                           Name = y.Name,
                           Content = sr.ReadToEnd(),
                           Module = "IntraySummary"
                       };
                   }
               })
                .ToList();
        }
    }
