/*
 * Hosts the building search window and offers one static entry point that runs the whole dialog
 * and returns the chosen building.
 */
using Microsoft.Extensions.Logging;
using PriraTor.ZenviNix.WebApi;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Connectors.ZenviNix.UI.BuildingSearch
{
    /// <summary>
    /// Interaction logic for BuildingSearchView.xaml
    /// </summary>
    public partial class BuildingSearchView : Window
    {
        public BuildingSearchView()
        {
            InitializeComponent();
        }

        public static bool ShowDialog(ILogger logger, ZenviNixApiClient api_client, string division_id, IntPtr owner_handle, out BuildingSummary selected_item)
        {
            var presenter = new BuildingSearchPresenter(logger, api_client, division_id);
            presenter.AttachView(new BuildingSearchView());

            // Owner takes a native window handle, so the dialog can be owned by a window that is
            // not WPF.
            var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(presenter.View);
            windowInteropHelper.Owner = owner_handle;

            // ShowDialog blocks until the window closes; false and null both count as cancelled
            // and give a null item.
            if (presenter.View.ShowDialog() == true)
            {
                selected_item = presenter.SelectedItem;

                return true;
            }

            selected_item = null;

            return false;
        }
    }
}
