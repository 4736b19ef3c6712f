/*
 * Creates PathSettingConverter instances whose default path lies under the context's
 * CommonDataFolder, one for each folder kind. Each call reads AppConfig and CommonDataFolder at
 * that moment, so AppConfig must already be set.
 */
using PriraTor.Core.Common;
using PriraTor.IO;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Configuration;

public class PathSettingConverterFactory
{
    private readonly AppContext _appContext;

    public PathSettingConverterFactory(AppContext app_context)
    {
        _appContext = app_context;
    }

    public PathSettingConverter PathConverterForJobInputFolder()
    {
        // When CreateInputJobFolders is on, the default becomes CommonDataFolder\Input\<<JOB>>;
        // the <<JOB>> placeholder is left as literal text here.
        var relative_default_path = _appContext.AppConfig.CreateInputJobFolders ? "Input\\<<JOB>>" : "Input";
        var path_default = PathUtil.Combine(_appContext.CommonDataFolder, relative_default_path);
        return new PathSettingConverter(path_default);
    }

    public PathSettingConverter PathConverterForJobOutputFolder()
    {
        var relative_default_path = _appContext.AppConfig.CreateOutputJobFolders ? "Output\\<<JOB>>" : "Output";
        var path_default = PathUtil.Combine(_appContext.CommonDataFolder, relative_default_path);
        return new PathSettingConverter(path_default);
    }

    public PathSettingConverter PathConverterForRouteInputFolder()
    {
        // The routing input default is fixed and does not depend on any AppConfig flag.
        const string relative_default_path = "Routing\\Input";
        var path_default = PathUtil.Combine(_appContext.CommonDataFolder, relative_default_path);
        return new PathSettingConverter(path_default);
    }
}
