/*
 * Applies the application's information to logging, given the path of the log folder.
 */
namespace PriraTor.Core.StartupAndExit;

using Common;

public interface IApplyLogApplicationInfo 
{
    void Execute(IApplicationInfo application_info, string log_folder_path);
}
