/*
 * Answers window title queries by passing the pattern and its logger to FormUtil.GetWindowTitle
 * and returning that result, which may be null.
 */
using PriraTor.Core.Kfis.Services;
using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.Services;

internal class WindowTitleQueryService(ILogger logger) : IWindowTitleQueryService {

    private readonly ILogger _logger = logger;

    public string? Query(string window_title_pattern) {

        return FormUtil.GetWindowTitle(window_title_pattern, _logger);

    }

}
