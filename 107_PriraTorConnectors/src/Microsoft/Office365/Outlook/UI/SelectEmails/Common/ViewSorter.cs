using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;
using System;
using System.Collections;
using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  /// <summary>
  /// Custom sorter class used to specify how to sort the data on custom columns.
  /// </summary>
  public class ViewSorter : ICustomSorter, IComparer
  {
    //single sort description to sort by
    public SortDescription SortDescription { get; set; }

    public int Compare(object x, object y)
    {
      // Both items must be MessageGridItemViewModel, or the cast throws.
      return Compare((MessageGridItemViewModel)x, (MessageGridItemViewModel)y);
    }

    public int Compare(MessageGridItemViewModel x, MessageGridItemViewModel y)
    {
      //parse into custom sort types
      SortTypes sort_type = CustomSortConverter.ParseHeaderSort(SortDescription.PropertyName);

      //If sorting ascending, perform comparison
      if (SortDescription.Direction == ListSortDirection.Ascending)
      {
        return CompareInternal(x, y, sort_type);
      }
      else //descending, reverse order of comparison
      {
        return CompareInternal(y, x, sort_type);
      }
    }

    private int CompareInternal(MessageGridItemViewModel x, MessageGridItemViewModel y, SortTypes sort_type)
    {
      switch (sort_type)
      {
        //should never happen
        case SortTypes.None:
          return 0;

        //Sorts Selected column
        case SortTypes.BySelected:
          // Unselected items come before selected ones when the direction is ascending.
          if (x.Selected && !y.Selected)
          {
            return 1;
          }
          else if (!x.Selected && y.Selected)
          {
            return -1;
          }
          else
          {
            return 0;
          }

        //Sorts From column
        case SortTypes.BySender:
          return string.Compare(x.From, y.From, StringComparison.InvariantCultureIgnoreCase);

        //Sorts Subject column
        case SortTypes.BySubject:
          return string.Compare(x.Subject, y.Subject, StringComparison.InvariantCultureIgnoreCase);

        //Sorts Size column
        case SortTypes.BySize:
          // Subtraction gives the correct sign only while the difference fits in an int; sizes of
          // 2,000,000,000 and -200,000,000 would wrap around.
          return x.Size - y.Size;

        //Sorts Sent column
        case SortTypes.ByDate:
          // The offset is dropped and only the local clock reading is compared; a null
          // SentDateTime sorts before any date.
          return Nullable.Compare(x.DataSource.SentDateTime?.DateTime, y.DataSource.SentDateTime?.DateTime);

        //sorts Attachments column
        case SortTypes.ByAttachments:
          if (x.HasAttachments && !y.HasAttachments)
          {
            return 1;
          }
          else if (!x.HasAttachments && y.HasAttachments)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        //sorts Category column
        case SortTypes.ByCategory:
          return string.Compare(x.CompareCategories, y.CompareCategories, StringComparison.InvariantCultureIgnoreCase);
        default:
          return 0;
      }
    }
  }
}
