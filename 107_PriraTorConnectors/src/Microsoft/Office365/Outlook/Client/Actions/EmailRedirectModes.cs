/*
 * Chooses which emails to redirect: all, or by attachment presence.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Actions;

internal enum EmailRedirectModes
{
  AllEmails,
  EmailsWithAttachments,
  EmailsWithoutAttachments
}
