using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.Models;

/// <summary>
/// One history row sent with a supervised import. Only Activity must appear in incoming JSON; the
/// rest may be absent.
/// </summary>
public class SupervisedHistory
{
    /// <summary>
    /// Name of the supervised history activity
    /// </summary>
    [JsonProperty("activity", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
    public required string Activity { get; init; }

    /// <summary>
    /// Code for the supervised history activity
    /// </summary>
    [JsonProperty("activity_code", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required int? ActivityCode { get; init; }

    /// <summary>
    /// Date and time that the activity occurred
    /// </summary>
    [JsonProperty("activity_date", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required DateTime? ActivityDate { get; init; }

    /// <summary>
    /// Name of the software application recording the activity that took place
    /// </summary>
    [JsonProperty("application_name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required string ApplicationName { get; init; }

    /// <summary>
    /// Optional comments about the activity
    /// </summary>
    [JsonProperty("comments", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required string Comments { get; init; }

    /// <summary>
    /// For certain values of the activity codes, this is the duration of a session or time in seconds
    /// </summary>
    [JsonProperty("duration", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required int? Duration { get; init; }

    /// <summary>
    /// Name of the person performing the activity
    /// </summary>
    [JsonProperty("user", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public required string User { get; init; }
}
