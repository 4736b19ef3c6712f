/*
 * A non-generic comparer carrying a settable SortDescription to sort by.
 */
using System.Collections;
using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;

public interface ICustomSorter : IComparer
{
  SortDescription SortDescription { get; set; }
}
