/*
 * Moves the whole project set between the repository and an indented JSON array, using AutoMapper
 * to convert through the model types. Import encodes the string as UTF-8, deserialises a Project
 * array, maps each item to an entity and stores it one project at a time, replacing any stored
 * match. Export loads every project with its child objects, maps each one to a model and
 * serialises the sequence. Both paths share the serialiser options built in the constructor, so
 * enums and the authentication discriminator are read and written the same way.
 */
using AutoMapper;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace PriraTor.RestSync.ImportExport;

public class ImportExportService : IImportExportService
{
    private readonly ILogger _logger;
    private readonly IProjectRepository _projectRepository;
    private readonly JsonSerializerOptions _serialiserOptions;

    public ImportExportService(ILogger<ImportExportService> logger, IProjectRepository project_repository)
    {
        _logger = logger;
        _projectRepository = project_repository;

        _serialiserOptions = new()
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            WriteIndented = true
        };
        // Enums are read and written as member names, so a schedule type is exported as Daily
        // rather than 0, and import accepts the names.
        _serialiserOptions.Converters.Add(new JsonStringEnumConverter());
    }

    private static IMapper CreateMapper()
    {
        var config = new MapperConfiguration(builder =>
        {
            builder.AddProfile<EntityToModelProfile>();
            builder.AddProfile<ModelToEntityProfile>();
        });

        return config.CreateMapper();
    }

    public async Task ImportFromJson(string json)
    {
        var mapper = CreateMapper();

        _logger.LogInformation("Deserialising projects from json");
        var bytes = Encoding.UTF8.GetBytes(json);
        using var stream = new MemoryStream(bytes);

        var project_models = await JsonSerializer.DeserializeAsync<Models.Project[]>(stream, _serialiserOptions);
        foreach (var project in project_models!)
        {
            var project_entity = ConvertProjectModelToEntity(project, mapper);

            await AddOrUpdateProject(project_entity);
        }
    }

    public static Project ConvertProjectModelToEntity(Models.Project project_model, IMapper mapper)
    {
        return mapper.Map<Project>(project_model);
    }

    /// <summary>
    /// Replaces rather than merges. The name lookup runs only if no stored project has the id, and
    /// any project found is deleted before the new entity is added. For example, an incoming
    /// project with a new id but an existing name removes the stored project that has that name.
    /// </summary>
    private async Task AddOrUpdateProject(Project project)
    {
        _logger.LogInformation($"Searching for existing project by id '{project.Id}'");
        var existing_project = await _projectRepository.GetByIdAsync(project.Id);
        if (existing_project == null)
        {
            _logger.LogInformation($"Searching for existing project by name '{project.Name}'");
            existing_project = await _projectRepository.GetByNameAsync(project.Name);
        }

        if (existing_project != null)
        {
            _logger.LogInformation($"Removing existing project with id '{existing_project.Id}' and name '{existing_project.Name}'");
            await _projectRepository.DeleteAsync(existing_project);
        }

        _logger.LogInformation($"Importing project '{project.Name}' '{project.Name}'");
        await _projectRepository.AddAsync(project);
    }

    public async Task<string> ExportToJson()
    {
        var mapper = CreateMapper();

        var projects = await _projectRepository.GetAllIncludingChildObjectsAsync();

        _logger.LogInformation("Serialising projects from json");
        var bytes = JsonSerializer.SerializeToUtf8Bytes(projects.Select(p => mapper.Map<Models.Project>(p)), _serialiserOptions);

        return Encoding.UTF8.GetString(bytes);
    }
}
