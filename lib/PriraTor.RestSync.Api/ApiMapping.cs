/*
 * Converts between the RestSync domain entities and the API models in both directions.
 * EntityToApiModelProfile registers AutoMapper maps for reading entities out as models.
 * ApiModelToEntity builds entities by hand: NewProject creates a project and its whole tree of
 * children. The Apply methods copy scalar fields onto an entity that already exists and leave its
 * children alone. Child collections are never merged but rebuilt as fresh rows carrying the
 * parent's id. Enums cross between model and domain by numeric cast, so both sides must keep the
 * same underlying values.
 */
using AutoMapper;
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.Domain.Entities;
using Enums = PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Api;

/// <summary>
/// Entities to the API models that the pages read (AutoMapper, as 008 does for its file models).
/// </summary>
internal class EntityToApiModelProfile : Profile
{
    /// <summary>
    /// Each CreateMap relies on AutoMapper matching properties by name. IncludeAllDerived on the
    /// base authentication map makes a project's Authentication come out as the derived model that
    /// matches the entity's runtime type, using the four derived maps that follow.
    /// </summary>
    public EntityToApiModelProfile()
    {
        CreateMap<Project, ProjectModel>();
        CreateMap<Project, ProjectReferenceModel>();
        CreateMap<AuthenticationProfile, AuthenticationModel>().IncludeAllDerived();
        CreateMap<NoneAuthenticationProfile, NoneAuthenticationModel>();
        CreateMap<BasicAuthenticationProfile, BasicAuthenticationModel>();
        CreateMap<OAuthAuthenticationProfile, OAuthAuthenticationModel>();
        CreateMap<JobPacAuthenticationProfile, JobPacAuthenticationModel>();
        CreateMap<ProjectRequestHeader, RequestHeaderModel>();
        CreateMap<JobRequestHeader, RequestHeaderModel>();
        CreateMap<JobQueryParameter, QueryParameterModel>();
        CreateMap<Job, JobModel>();
        // Both sides have a type named RefreshOptions, so the namespaces are spelled out to keep
        // them apart.
        CreateMap<Domain.Entities.RefreshOptions, Models.RefreshOptions>();
        CreateMap<Schedule, ScheduleModel>();
        CreateMap<ItemPropertyColumnMapping, ItemPropertyColumnMappingModel>();
        // Connection profiles are mapped only to their reference model.
        CreateMap<ConnectionProfile, ConnectionProfileReferenceModel>();
    }
}

/// <summary>
/// API models to new entities, through the entities' own constructors. The models carry no ids for
/// their child rows, so children are always created anew.
/// </summary>
internal static class ApiModelToEntity
{
    /// <summary>
    /// Builds a complete new project. ApplyProject sets the scalar fields, and then authentication,
    /// headers, jobs and schedules are created, each with the new project's Id as its parent. A
    /// null collection in the model gives an empty list, so a model with no Jobs yields a project
    /// with zero jobs rather than a null list.
    /// </summary>
    public static Project NewProject(ProjectModel model)
    {
        // The null-forgiving operator only silences the compiler, so a missing name reaches the
        // entity as null.
        var project = Project.CreateNew(model.Name!);
        ApplyProject(project, model);
        // The children need project.Id as their parent, which is why these assignments follow
        // CreateNew.
        project.Authentication = NewAuthentication(model.Authentication, project.Id);
        project.RequestHeaders = NewProjectHeaders(project.Id, model.RequestHeaders);
        project.Jobs = (model.Jobs ?? []).Select(j => NewJob(project.Id, j)).ToList();
        project.Schedules = (model.Schedules ?? []).Select(s =>
        {
            var schedule = Schedule.CreateNew(project.Id);
            schedule.Enabled = s.Enabled;
            // The schedule type is converted by number: a model value of 2 becomes the domain
            // member whose value is 2, whatever its name.
            schedule.Type = (Enums.ScheduleTypes)s.Type;
            schedule.StartAtHour = s.StartAtHour;
            schedule.StartAtMinute = s.StartAtMinute;
            return schedule;
        }).ToList();
        return project;
    }

    /// <summary>
    /// Copies only the four scalar fields, so calling it on an existing project leaves its
    /// authentication, headers, jobs and schedules untouched.
    /// </summary>
    public static void ApplyProject(Project project, ProjectModel model)
    {
        project.Name = model.Name!;
        project.Enabled = model.Enabled;
        project.BaseAddress = model.BaseAddress!;
        project.DbConnectionString = model.DbConnectionString!;
    }

    /// <summary>
    /// Picks the profile by the model's runtime type. A null model, a none model or any other type
    /// falls to the default branch and yields a NoneAuthenticationProfile. Each of the three typed
    /// profiles gets a fresh Guid.
    /// </summary>
    public static AuthenticationProfile NewAuthentication(AuthenticationModel? model, Guid project_id)
    {
        switch (model)
        {
            case BasicAuthenticationModel basic:
                return new BasicAuthenticationProfile(Guid.NewGuid(), project_id)
                {
                    Username = basic.Username!,
                    Password = basic.Password!,
                };
            case OAuthAuthenticationModel oauth:
                return new OAuthAuthenticationProfile(Guid.NewGuid(), project_id)
                {
                    GrantType = (Enums.OAuthGrantTypes)oauth.GrantType,
                    OAuthClientAuthenticationType = (Enums.OAuthClientAuthenticationTypes)oauth.OAuthClientAuthenticationType,
                    AuthorizationEndpoint = oauth.AuthorizationEndpoint!,
                    TokenEndpoint = oauth.TokenEndpoint!,
                    Username = oauth.Username!,
                    Password = oauth.Password!,
                    ClientId = oauth.ClientId!,
                    ClientSecret = oauth.ClientSecret!,
                    RedirectPath = oauth.RedirectPath!,
                    Scope = oauth.Scope!,
                };
            case JobPacAuthenticationModel jobpac:
                return new JobPacAuthenticationProfile(Guid.NewGuid(), project_id)
                {
                    Username = jobpac.Username!,
                    Password = jobpac.Password!,
                    EncryptionKey = jobpac.EncryptionKey!,
                    EndPoint = jobpac.EndPoint!,
                    AppVersion = jobpac.AppVersion!,
                    AppCode = jobpac.AppCode!,
                    Environment = jobpac.Environment!,
                };
            default:
                return NoneAuthenticationProfile.CreateNew(project_id);
        }
    }

    /// <summary>
    /// Builds new header rows owned by the given project id, in the model's order. A null sequence
    /// gives an empty list.
    /// </summary>
    public static List<ProjectRequestHeader> NewProjectHeaders(Guid project_id, IEnumerable<RequestHeaderModel>? models)
    {
        return (models ?? []).Select(h =>
        {
            var header = ProjectRequestHeader.CreateNew(project_id, h.Name!);
            header.Value = h.Value!;
            header.Enabled = h.Enabled;
            return header;
        }).ToList();
    }

    /// <summary>
    /// The job is created first so that job.Id exists when ReplaceJobChildren stamps it onto every
    /// header, parameter and mapping.
    /// </summary>
    public static Job NewJob(Guid project_id, JobModel model)
    {
        var job = Job.CreateNew(project_id, model.Name!);
        ApplyJob(job, model);
        ReplaceJobChildren(job, model);
        return job;
    }

    /// <summary>
    /// Overwrites every scalar job field from the model, nulls included, and casts SourceType and
    /// PagingStrategy by numeric value. Children are left to ReplaceJobChildren.
    /// </summary>
    public static void ApplyJob(Job job, JobModel model)
    {
        job.Name = model.Name!;
        job.Enabled = model.Enabled;
        job.SourceType = (Enums.JobSourceTypes)model.SourceType;
        job.ApiPath = model.ApiPath!;
        job.FileDataSourceId = model.FileDataSourceId;
        job.FilePath = model.FilePath!;
        job.CsvColumnDelimiter = model.CsvColumnDelimiter!;
        job.PagingStrategy = (Enums.PagingStrategies)model.PagingStrategy;
        job.RequestPageQueryParameter = model.RequestPageQueryParameter!;
        job.RequestOffsetQueryParameter = model.RequestOffsetQueryParameter!;
        job.ResponseOffsetTokenProperty = model.ResponseOffsetTokenProperty!;
        job.ResponseValuesProperty = model.ResponseValuesProperty!;
        job.ResponseNextPageLinkProperty = model.ResponseNextPageLinkProperty!;
        job.ResponseItemIdProperty = model.ResponseItemIdProperty!;
        job.SqlBulkCopyLimit = model.SqlBulkCopyLimit;
        job.TableName = model.TableName!;
        // The owned options are changed in place, so a tracked job keeps the same instance.
        job.RefreshOptions ??= new();
        // When the model has no RefreshOptions, the job's options keep their current values, or
        // the defaults of a newly created object, instead of being cleared.
        if (model.RefreshOptions != null)
        {
            job.RefreshOptions.Strategy = (Enums.RefreshStrategy)model.RefreshOptions.Strategy;
            job.RefreshOptions.QueryParameter = model.RefreshOptions.QueryParameter!;
            job.RefreshOptions.DeltaResponseProperty = model.RefreshOptions.DeltaResponseProperty!;
            job.RefreshOptions.TimestampFormat = model.RefreshOptions.TimestampFormat!;
        }
    }

    /// <summary>
    /// Discards the job's current headers, query parameters and column mappings and assigns new
    /// lists built from the model. Each row is created with job.Id, and a null collection in the
    /// model leaves an empty list. Because the rows are always new, the old rows' ids are not
    /// carried over.
    /// </summary>
    public static void ReplaceJobChildren(Job job, JobModel model)
    {
        job.RequestHeaders = (model.RequestHeaders ?? []).Select(h =>
        {
            var header = JobRequestHeader.CreateNew(job.Id, h.Name!);
            header.Value = h.Value!;
            header.Enabled = h.Enabled;
            return header;
        }).ToList();
        job.QueryParameters = (model.QueryParameters ?? []).Select(q =>
        {
            var parameter = JobQueryParameter.CreateNew(job.Id, q.Name!);
            parameter.Value = q.Value!;
            parameter.Enabled = q.Enabled;
            return parameter;
        }).ToList();
        job.ItemPropertyColumnMappings = (model.ItemPropertyColumnMappings ?? []).Select(m =>
        {
            // A mapping is created from the job id alone; its property, column, data type and
            // constraints are copied afterwards.
            var mapping = ItemPropertyColumnMapping.CreateNew(job.Id);
            mapping.ItemProperty = m.ItemProperty!;
            mapping.ColumnName = m.ColumnName!;
            mapping.DataType = m.DataType!;
            mapping.Constraints = m.Constraints!;
            return mapping;
        }).ToList();
    }
}
