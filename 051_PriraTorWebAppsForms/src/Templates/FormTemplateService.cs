/*
 * Keeps form templates as XML files, one folder per page and inside it one folder per template id
 * holding template.xml, with XmlFormTemplateReader doing all parsing and writing. Paths are
 * combined from the template directory, page id and template id, then passed through the path
 * resolver. Upload and metadata update build on the other operations: they read or load a
 * template, adjust it and hand it to SaveTemplate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.Forms.Templates;

public class FormTemplateService : IFormTemplateService
{
    private const string templateDirectory = "~/App_Data/Templates/FormTemplates/";
    /// <summary>
    /// Static with a count of one, so only one SaveTemplate or DownloadTemplate runs at a time in
    /// the process; it is not reentrant, so code already holding it must not call SaveTemplate.
    /// </summary>
    private static readonly SemaphoreSlim Lock = new SemaphoreSlim(1);
    private readonly ITypeReader<FormTemplate> _reader = new XmlFormTemplateReader();
    private readonly IFileSystem _fileSystem;
    private readonly IPathResolverHelper _resolver;
    private readonly IAuthenticationService _authenticationService;
    private readonly IProfileService _profileService;

    public FormTemplateService(IFileSystem fileSystem, IPathResolverHelper resolver, IAuthenticationService authenticationService, IProfileService profileService)
    {
        _fileSystem = fileSystem;
        _fileSystem.Directory.CreateDirectory(templateDirectory);
        _resolver = resolver;
        _authenticationService = authenticationService;
        _profileService = profileService;
    }

    public async Task<Stream> DownloadTemplate(FormTemplate template)
    {
        try
        {
            await Lock.WaitAsync();
            // Writes into a temporary stream, then copies into a fresh one rewound to 0; the
            // caller owns and must dispose the returned stream.
            var mem = new MemoryStream();
            using (var memoryStream = new MemoryStream())
            {
                _reader.Write(template, memoryStream);
                memoryStream.Position = 0;
                memoryStream.CopyTo(mem);
            }

            mem.Position = 0;
            return mem;
        }
        catch (Exception e)
        {
            throw;
        }
        finally
        {
            Lock.Release();
        }
    }

    public async Task SaveTemplate(string pageId, FormTemplate template)
    {
        try
        {
            await Lock.WaitAsync();
            // Ensure directory
            var dir = _fileSystem.DirectoryInfo.FromDirectoryName(GetPageDirectory(pageId));
            if (!dir.Exists)
            {
                dir.Create();
            }

            // Modified is stamped on every save; Created is filled only while it still holds
            // MinValue.
            template.Modified = DateTimeOffset.Now;
            if (template.Created == DateTimeOffset.MinValue)
            {
                template.Created = DateTimeOffset.Now;
            }
            // Example: page "p1" and template id g give
            // "~/App_Data/Templates/FormTemplates/p1/g/template.xml" before resolving.
            var fragment = _fileSystem.Path.Combine(templateDirectory, pageId, template.Id.ToString()) + "/template.xml";

            var path = _resolver.Resolve(fragment);

            var file = _fileSystem.FileInfo.FromFileName(path);
            if (!file.Exists)
            {
                // A missing file is created along with its folder, and the creation handle is
                // disposed at once so the Open below can take the file.
                file.Directory.Create();
                file.Create()?.Dispose();
            }
            // Truncate empties the old content first, so a shorter new XML leaves no trailing
            // bytes of the previous one.
            using (var stream = file.Open(FileMode.Truncate))
            {
                stream.Position = 0;
                _reader.Write(template, stream);
            }
        }
        catch (Exception e)
        {
            throw;
        }
        finally
        {
            Lock.Release();
        }
    }
    
    public async Task<FormTemplate> LoadTemplate(string pageId, Guid templateId)
    {
        var dir = _fileSystem.DirectoryInfo.FromDirectoryName(GetPageDirectory(pageId));
        if (!dir.Exists)
        {
            return null;
        }
        var fragment = _fileSystem.Path.Combine(templateDirectory, pageId, templateId.ToString()) + "/template.xml";

        var path = _resolver.Resolve(fragment);
        if (!_fileSystem.File.Exists(path))
        {
            return null;
        }

        using (var stream = _fileSystem.FileInfo.FromFileName(path).OpenRead())
        {
            return  _reader.Read(stream);
        }
    }

    public async Task DeleteTemplate(string pageId, Guid templateId)
    {
        var dir = _fileSystem.DirectoryInfo.FromDirectoryName(GetPageDirectory(pageId));
        if (!dir.Exists)
        {
            return;
        }

        // Deletes the template's whole folder recursively, including template.xml and anything
        // beside it; an absent page or template folder is a silent no-op.
        var fragment = _fileSystem.Path.Combine(templateDirectory, pageId, templateId.ToString());
        var path = _resolver.Resolve(fragment);

        var directory = _fileSystem.DirectoryInfo.FromDirectoryName(path);
        if (!directory.Exists)
        {
            return;
        }
        
        directory.Delete(true);
    }

    public async Task<IEnumerable<FormTemplate>> GetTemplateList(string pageId)
    {
        var dir = _fileSystem.DirectoryInfo.FromDirectoryName(_resolver.Resolve(GetPageDirectory(pageId)));
        if (!dir.Exists)
        {
            return Enumerable.Empty<FormTemplate>();
        }

        var results = new List<FormTemplate>();
        // Every file at any depth under the page folder is parsed as a template, so a file that
        // isn't template XML makes the reader throw and fails the whole listing.
        var files = dir.GetFiles("*", SearchOption.AllDirectories);
        foreach (var file in files)
        {
            FormTemplate template;
            await using (var reader = file.OpenRead())
            {
                template = _reader.Read(reader);                
            }

            // UserDisplayName is not stored in the XML, so it is filled here from the owner's
            // profile: the name if set, else the email, else left unset.
            if (!string.IsNullOrEmpty(template.UserId))
            {
                var profile = await _profileService.GetSummary(template.UserId);
                if (!string.IsNullOrEmpty(profile.Name))
                {
                    template.UserDisplayName = profile.Name;
                }
                else if (!string.IsNullOrEmpty(profile.Email))
                {
                    template.UserDisplayName = profile.Email;
                }
            } 
            
            results.Add(template);
        }

        return results;
    }

    private static string GetPageDirectory(string pageId)
    {
        // Rejects page ids that escape the template folder: the combined path is made absolute and
        // must start with the absolute base plus a separator. Example: "../x" lands beside
        // FormTemplates and throws; the separator also stops "../FormTemplatesX" from passing as a
        // prefix match.
        var baseDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(templateDirectory)) + Path.DirectorySeparatorChar;
        var pageDir = Path.Combine(templateDirectory, pageId);
        if (!Path.GetFullPath(pageDir).StartsWith(baseDir, StringComparison.Ordinal))
        {
            throw new ArgumentException("Invalid page id.", nameof(pageId));
        }
        return pageDir;
    }

    public async Task UpdateTemplateMetadata(string pageId, Guid templateId, IMetadataCollection metadata)
    {
        // Requires an existing template, because LoadTemplate returns null when the page folder or
        // the file is missing.
        var file = await LoadTemplate(pageId, templateId);
        file.Metadata = metadata;
        await SaveTemplate(pageId, file);
    }


    public async Task<FormTemplate> UploadTemplate(string pageId, Stream templateStream, string userId = null)
    {
        FormTemplate template;
        try
        {
            // The stream is disposed even when parsing throws, so callers must not use it
            // afterwards.
            template = _reader.Read(templateStream);
        }
        finally
        {
            // Will dispose of the stream
            templateStream.Dispose();
        }

        if (!string.IsNullOrEmpty(userId))
        {
            template.UserId = userId;
        }

        var templates = await GetTemplateList(pageId);
        // An id already used on this page is swapped for a new Guid, so the upload is saved beside
        // the existing template rather than over it.
        if (templates.Any(y => y.Id == template.Id))
        {
            template.Id = Guid.NewGuid();
        }

        // Created is reset to the upload time; SaveTemplate then stamps Modified.
        template.Created = DateTimeOffset.Now;
        await this.SaveTemplate(pageId, template);

        return template;
    }
}
