using System;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Routing.UI.WinForms;

internal partial class Route_Form
{
    /// <summary>
    /// Fills the form for the current route (or the default one). In restricted mode, and while routing runs, the
    /// route's settings are shown but cannot be edited. Returns false when the form could not be filled.
    /// </summary>
    private bool SetupForm(bool restricted_mode, bool routing_active)
    {
        try
        {
            _isLoading = true;
            PopulateComboBoxes();
            RestrictUnlicensedControls();
            EnableConfigurationTabPages(!restricted_mode && !routing_active);

            var route = CurrentOrDefaultRoute();
            if (route == null)
            {
                _logger.LogWarning("No route to show: neither the current nor the default route exists");
                return false;
            }

            RouteName_ComboBox.Text = route.Name;
            LoadRouteSettings();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
        finally
        {
            _isLoading = false;
        }
    }
}
