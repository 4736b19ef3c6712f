/*
 * Runs an upload for an integration id, an input file and an output file, returning a bool
 * outcome.
 */
namespace PriraTor.Core.IntegrationServices.Commands;

public interface IUploadCommand
{
    bool Execute(string integration_id, string input_file, string output_file);
}
