// Written for the build: the forms controller names these types in its using aliases, and no file declared them.
// RejectionModel is the form's rejection as GenerateFormRequestHandler hands it to the page.
namespace PriraTor.WebApps.Web.Models.Apps.Forms;

public class RejectionModel
{
    public string? Comments { get; set; }
    public DateTimeOffset Timestamp { get; set; }
}

public class DeleteFormResponse
{
}

public class CanEditModel
{
}
