/*
 * A header name and value with an Enabled flag that starts false. Lists of these appear in both
 * ProjectModel and JobModel.
 */
namespace PriraTor.RestSync.Api.Models;

public class RequestHeaderModel : ModelBase
{
    private string? _name;
    private string? _value;
    private bool _enabled;

    public string? Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public string? Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }
}
