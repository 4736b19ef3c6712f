using PriraTor.Desktop.Jobs;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>The instance form the viewer's import asks with whether the job imports from its EDRMS.</summary>
internal static class JobConfigurationCallerForms
{
    public static bool ImportFromEdrmsEnabled(this JobConfiguration job, AppContext app_context, ILogger logger)
        => JobUtil.ImportFromEdrmsEnabled(job, app_context, logger);
}
