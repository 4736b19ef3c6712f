/*
 * Top-level sync project. It holds a base address, one authentication model, a database connection
 * string, shared request headers, and lists of jobs and schedules. Authentication is typed as the
 * abstract base, so its JSON carries the numeric authenticationType that selects the subclass.
 */
namespace PriraTor.RestSync.Api.Models;

public class ProjectModel : ModelBase
{
    private Guid _id;
    private string? _name;
    private bool _enabled;
    private string? _baseAddress;
    private AuthenticationModel? _authentication;
    private string? _dbConnectionString;
    private List<RequestHeaderModel>? _requestHeaders;
    private List<JobModel>? _jobs;
    private List<ScheduleModel>? _schedules;

    public Guid Id
    {
        get => _id;
        set => SetValueProperty(ref _id, value);
    }

    public string? Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    public string? BaseAddress
    {
        get => _baseAddress;
        set => SetProperty(ref _baseAddress, value);
    }

    public AuthenticationModel? Authentication
    {
        get => _authentication;
        set => SetProperty(ref _authentication, value);
    }

    public string? DbConnectionString
    {
        get => _dbConnectionString;
        set => SetProperty(ref _dbConnectionString, value);
    }

    public List<RequestHeaderModel>? RequestHeaders
    {
        get => _requestHeaders;
        set => SetProperty(ref _requestHeaders, value);
    }

    /// <summary>
    /// Null and an empty list are different states. Replacing the list goes through SetProperty,
    /// but editing its items does not.
    /// </summary>
    public List<JobModel>? Jobs
    {
        get => _jobs;
        set => SetProperty(ref _jobs, value);
    }

    public List<ScheduleModel>? Schedules
    {
        get => _schedules;
        set => SetProperty(ref _schedules, value);
    }
}
