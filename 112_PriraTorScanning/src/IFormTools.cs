/*
 * Declares form helpers for placing forms from saved settings, saving those settings, showing
 * dialogs, and picking one item from a list.
 */
namespace PriraTor.Scanning;

public interface IFormTools
{
    void PositionFormFromSettings(Form form, IWin32Window? owner);
    void SaveFormSettings(Form form);
    void SetupPriraTorForm(Form form);
    DialogResult ShowDialog(Form form, IWin32Window? owner);
    DialogResult ShowChooseFromListForm(string title, string tooltip,
        string[] available_items, out string selected_item, IWin32Window? owner);
}
