// Written for the build: what parsing an upload's fields gives: the document to create, the compound document
// it goes into, the tasks to create, or the error.
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.Utils;

public class UploadFieldsParserResult
{
    public bool Success { get; set; }
    public string ErrorMessage { get; set; }
    public DocumentLink ParentDocument { get; set; }
    public CreateDocInfo CreateInfo { get; set; }
    public List<CreateTaskOptions> CreateTasks { get; set; } = new();
}
