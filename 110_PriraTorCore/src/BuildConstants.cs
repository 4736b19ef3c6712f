/*
 * Holds one fixed build timestamp, including its UTC offset, for internal use.
 */
namespace PriraTor.Core;

internal static class BuildConstants
{
	public static DateTimeOffset BuildDate { get; } = new DateTimeOffset(2025, 9, 9, 14, 19, 59, 297, new TimeSpan(0, 10, 0, 0, 0));
}
