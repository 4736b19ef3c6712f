namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

internal sealed partial class SearchObjectsPresenter
{
    /// <summary>
    /// The search window's messages are WPF message boxes (the project also imports Windows Forms
    /// for its forms, whose MessageBox would otherwise clash).
    /// </summary>
    private static class MessageBox
    {
        public static System.Windows.MessageBoxResult Show(string message_text) => System.Windows.MessageBox.Show(message_text);
    }
}
