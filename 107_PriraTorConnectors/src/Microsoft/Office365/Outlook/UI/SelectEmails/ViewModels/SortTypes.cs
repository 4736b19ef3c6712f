/*
 * Columns the email list can be sorted by, with None meaning unsorted.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;

public enum SortTypes
{
  None,
  BySelected,
  BySize,
  ByAttachments,
  BySubject,
  BySender,
  ByDate,
  ByCategory
}
