/*
 * Derives header strings once at construction: application description, "computer@user", and start
 * time as year/month/day with 24-hour time.
 */
using PriraTor.Core.Logging;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LoggedApplicationInfoQuery(LoggedApplicationInfo info) : ILoggedApplicationInfoQuery
{
	public string ApplicationName { get; } = info.ApplicationDescription;

	public string UserName { get; } = $"{info.ComputerName}@{info.UserName}";

	public string LogTime { get; } = info.StartTime.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
}
