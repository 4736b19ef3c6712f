/*
 * Translates between grid column headers or sort member paths and SortTypes. For three columns
 * ParseHeaderSort accepts both the header text and the property path, and SortTypetoHeader returns
 * the path form, which ParseHeaderSort maps back to the same value. ViewSorter calls
 * ParseHeaderSort on the sort description's property name to choose its comparison.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common
{
  public static class CustomSortConverter
  {
    public static SortTypes ParseHeaderSort(this object header)
    {
      // A header that is not a string becomes null here, matches no case and yields
      // SortTypes.None.
      switch (header as string)
      {
        case "Selected":
          return SortTypes.BySelected;
        case "Subject":
          return SortTypes.BySubject;
        case "From":
          return SortTypes.BySender;
        case "Received":
          return SortTypes.ByDate;
        case "Attachments":
        case "HasAttachments":
          return SortTypes.ByAttachments;
        case "Size":
        case "FormattedSize":
          return SortTypes.BySize;
        case "Category":
        case "CompareCategories":
          return SortTypes.ByCategory;
        default:
          return SortTypes.None;
      }
    }

    public static string SortTypetoHeader(this SortTypes sort_type)
    {
      switch(sort_type)
      {
        case SortTypes.BySelected:
          return "Selected";
        case SortTypes.BySubject:
          return "Subject";
        case SortTypes.BySender:
          return "From";
        case SortTypes.ByDate:
          return "Received";
        case SortTypes.ByAttachments:
          return "HasAttachments";
        case SortTypes.BySize:
          return "FormattedSize";
        case SortTypes.ByCategory:
          return "CompareCategories";
        case SortTypes.None:
        default:
          return null;
      }
    }
  }
}
