// Written for the build: the first commit calls this dialog (Route_Form's rule order button) but
// does not ship it. The plainest form its caller needs: the route's rules in order, Up and Down,
// OK to keep the new order and Cancel to leave the route untouched.
using System;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Routing.UI.WinForms;

/// <summary>
/// Shows a route's routing rules in a list box so the user can reorder them, and writes the new
/// order back to the route only when the dialog closes with OK. The constructor builds the
/// controls. ShowRuleOrderDialog fills the list from the route and shows the form modally, so
/// callers open it through that method rather than ShowDialog, which would show an empty list. The
/// Up and Down buttons call MoveSelected, which shifts the selected rule by one place.
/// </summary>
internal class RoutingRuleOrder_Form : FenveTia
{
    private readonly RouteConfiguration _route;
    private readonly ListBox Rules_ListBox = new ListBox { Left = 12, Top = 12, Width = 260, Height = 200 };

    public RoutingRuleOrder_Form(AppContext app_context, RouteConfiguration route, ILogger logger) : base(app_context, logger)
    {
        _route = route;
        Text = "Rule Order";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(370, 255);
        var up_button = new Button { Text = "Up", Left = 282, Top = 12 };
        var down_button = new Button { Text = "Down", Left = 282, Top = 42 };
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 201, Top = 222 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 282, Top = 222 };
        up_button.Click += (_, _) => MoveSelected(-1);
        down_button.Click += (_, _) => MoveSelected(1);
        Controls.AddRange(new Control[] { Rules_ListBox, up_button, down_button, ok_button, cancel_button });
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    public DialogResult ShowRuleOrderDialog(IWin32Window owner)
    {
        Rules_ListBox.DisplayMember = nameof(RouteRuleConfiguration.Name);
        Rules_ListBox.Items.AddRange(_route.RoutingRules.Cast<object>().ToArray());

        var result = ShowDialog(owner);
        if (result == DialogResult.OK)
        {
            // A new list in the list box's order replaces RoutingRules; on Cancel or close the
            // route keeps its original list.
            _route.RoutingRules = Rules_ListBox.Items.Cast<RouteRuleConfiguration>().ToList();
        }

        return result;
    }

    private void MoveSelected(int step)
    {
        int index = Rules_ListBox.SelectedIndex;
        int target = index + step;
        // With three rules and the last selected (index 2), Down gives target 3, which is out of
        // range, so nothing moves; no selection gives index -1.
        if (index < 0 || target < 0 || target >= Rules_ListBox.Items.Count)
        {
            return;
        }

        var item = Rules_ListBox.Items[index];
        Rules_ListBox.Items.RemoveAt(index);
        Rules_ListBox.Items.Insert(target, item);
        // Selecting the moved rule again lets repeated clicks keep moving that same rule.
        Rules_ListBox.SelectedIndex = target;
    }
}
