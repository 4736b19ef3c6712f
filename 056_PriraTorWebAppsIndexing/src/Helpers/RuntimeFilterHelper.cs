// Written for the build. The Azure Forms Recognizer stage (Processing/PreProcessing/Executors/
// AzureFormsRecognizerPreprocessingStageExecutor.cs) names the placeholder filter as
// PriraTor.WebApps.Util.Filter.Runtime.FilterHelper, the name it had in the version that stage was
// written for; the build's filter (086) stands in PriraTor.WebApps.Util.Filter. This is 086's filter
// under that name, internal to this part so that no other part sees two FilterHelpers; the global
// alias keeps the simple name FilterHelper on 086's class in this part's files that import both
// namespaces.
global using FilterHelper = PriraTor.WebApps.Util.Filter.FilterHelper;

using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Util.Filter.Runtime
{
    internal sealed class FilterHelper : PriraTor.WebApps.Util.Filter.FilterHelper
    {
        public FilterHelper(IFilterContext context, ILogger logger = null) : base(context, logger)
        {
        }
    }
}
