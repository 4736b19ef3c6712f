/*
 * Kinds of container shown in email selection: root, folder or search results.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;

public enum ContainerTypes
{
  None,
  Root,
  Folder,
  SearchResults
}
