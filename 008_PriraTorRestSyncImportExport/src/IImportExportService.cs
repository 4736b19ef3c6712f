/*
 * Contract for moving all projects to and from a JSON string.
 */
using System.Threading.Tasks;

namespace PriraTor.RestSync.ImportExport;

public interface IImportExportService
{
    Task ImportFromJson(string json);
    Task<string> ExportToJson();
}
