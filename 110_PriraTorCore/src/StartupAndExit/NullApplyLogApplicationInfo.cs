/*
 * An IApplyLogApplicationInfo whose Execute ignores the info and log folder.
 */
using PriraTor.Core.Common;

namespace PriraTor.Core.StartupAndExit; 

public class NullApplyLogApplicationInfo : IApplyLogApplicationInfo
{
    public void Execute(IApplicationInfo application_info, string log_folder_path)
    {
    }
}
