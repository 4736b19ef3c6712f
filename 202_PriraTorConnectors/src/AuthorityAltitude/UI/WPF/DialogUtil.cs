/*
 * Shows the connector's WPF dialogs modally. Each method passes a presenter's View, a position
 * setting and the context's owner window handle to the IWindowManager service taken from the
 * context, and returns its nullable result unchanged. The two search methods also hand back the
 * presenter's selection through an out parameter, copied only when the dialog returned true. The
 * editor and record-link methods return only the result.
 */
using Newtonsoft.Json.Linq;

using PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.ChooseRecordLinks;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.LinkModulesEditor;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;
using PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF
{
    static class DialogUtil
    {
        public static bool? ShowSimpleSearch<TDataModel, TViewModel>(SimpleSearchPresenter<TDataModel, TViewModel> browse_window_presenter, IContext context, ISetting position, out TDataModel selected_item) where TDataModel :class where TViewModel : SimpleSearchViewModel<TDataModel>, new()
        {
            // Cleared first because an out parameter must be assigned on every path; a false or
            // null result leaves it null.
            selected_item = null;
            var result = context.GetService<IWindowManager>().ShowDialog(browse_window_presenter.View, position, context.OwnerWindowHandle);
            if (result == true)
            {
                // Read from the presenter's view model once the dialog has closed with true.
                selected_item = browse_window_presenter.ViewModel.SelectedItem;
            }

            return result;
        }
        
        public static bool? ShowAdvancedSearch(AdvancedSearchPresenter presenter, IContext context, ISetting position, out JObject selected_item)
        {
            selected_item = null;
            var result = context.GetService<IWindowManager>().ShowDialog(presenter.View, position, context.OwnerWindowHandle);
            if (result == true)
            {
                selected_item = presenter.SelectedItem;
            }

            return result;
        }

        public static bool? ShowLocationFormatEditor(LocationFormatEditorPresenter presenter, IContext context, ISetting position)
        {
            var result = context.GetService<IWindowManager>().ShowDialog(presenter.View, position, context.OwnerWindowHandle);

            return result;
        }

        /// <summary>
        /// Takes position before context, unlike the search and location format methods, so callers
        /// must pass the arguments in this order.
        /// </summary>
        public static bool? ShowLinkModulesEditor(LinkModulesEditorPresenter presenter, ISetting position, IContext context)
        {
            return context.GetService<IWindowManager>().ShowDialog(presenter.View, position, context.OwnerWindowHandle);
        }

        public static bool? ShowRecordLinks(ChooseRecordLinksPresenter presenter, ISetting position, IContext context)
        {
            return context.GetService<IWindowManager>().ShowDialog(presenter.View, position, context.OwnerWindowHandle);
        }
    }
}
