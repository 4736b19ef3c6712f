/*
 * Maps each SortTypes value to a readable label. ViewerOptionSortViewModel uses that label as the
 * display name of a sort option.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    internal static class NavigationExtensions
    {
        public static string GetNiceName(this SortTypes mode)
        {
            switch (mode)
            {
                case SortTypes.None:
                    return "No Sorting";
                case SortTypes.BySelected:
                    return "Sort by Selected";
                case SortTypes.BySize:
                    return "Sort by Size";
                case SortTypes.ByAttachments:
                    return "Sort by Attachments";
                case SortTypes.BySubject:
                    return "Sort by Subject";
                case SortTypes.BySender:
                    return "Sort by Sender";
                case SortTypes.ByDate:
                    return "Sort by Date";
                case SortTypes.ByCategory:
                    return "Sort by Category";
                // A value not listed here, such as an integer cast to SortTypes outside its
                // members, gets an empty label rather than an exception.
                default:
                    return "";
            }
        }
    }
}
