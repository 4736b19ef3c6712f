using System;


namespace PriraTor.AuthorityServer.Settings.Models.Extensions
{
  public static class SmtpSettingsExtensions
  {
    /// <summary>
    /// Splits the contents of the semicolon-separated <code>AlertDefaultEmail</code> string into an array of non-empty strings.
    /// </summary>
    /// <returns>An array of non-empty strings containing the individual items from the semicolon-separated input string.</returns>
    public static string[] AlertDefaultEmailSplit(this SmtpSettings settings) => settings.AlertDefaultEmail?.Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries);
  }
}
