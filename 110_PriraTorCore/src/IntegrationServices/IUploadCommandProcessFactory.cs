// Interface the code implements (IntegrationUtils) and calls; it hands out the process that runs upload commands.
namespace PriraTor.IntegrationServices.Plugins;

public interface IUploadCommandProcessFactory
{
    IUploadCommandProcess Create();
}
