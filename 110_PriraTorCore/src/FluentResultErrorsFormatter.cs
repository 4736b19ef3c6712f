/*
 * Turns FluentResults errors into text by writing each error's message on its own line. An error
 * with reasons adds a "Reasons:" header and one "-> " line per reason.
 */
using System.Text;
using FluentResults;

namespace PriraTor.Core;

internal class FluentResultErrorsFormatter
{
	public static string Format(IEnumerable<IError> errors)
	{
		var sb = new StringBuilder();
		foreach (var error in errors)
		{
			sb.AppendLine(error.Message);

			// Only one level of reasons is written, and an empty error list yields an empty
			// string.
			if (error.Reasons.Any())
			{
				sb.AppendLine("Reasons:");
				foreach (var reason in error.Reasons)
				{
					sb.Append("-> ");
					sb.AppendLine(reason.Message);
				}
			}
		}

		return sb.ToString();
	}
}
