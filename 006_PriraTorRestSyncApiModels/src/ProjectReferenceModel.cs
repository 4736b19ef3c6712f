/*
 * Refers to a project by Id and Name only, without its jobs, schedules or settings.
 */
namespace PriraTor.RestSync.Api.Models;

public class ProjectReferenceModel : ModelBase
{
    private Guid _id;
    private string? _name;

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
}
