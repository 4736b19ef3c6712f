/*
 * Notes query whose IncludeRemoved flag is false unless the caller sets it.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetNotesRequestQuery
{
    public bool IncludeRemoved { get; set; } = false;
}
