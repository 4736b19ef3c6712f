/*
 * Search request built from lists of constraints and subjects; each constraint holds an id, type
 * and value as strings, and each subject holds only an id.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class ExecuteConstraint
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string Value { get; set; }
}

public class ExecuteSubject
{
    public string Id { get; set; }
}

public class ExecuteSearchRequest
{
    public ExecuteConstraint[] Constraints { get; set; }

    public ExecuteSubject[] Subjects { get; set; }
}
