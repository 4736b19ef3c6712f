namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>ShowInputBoxDialog in the form the Dropbox connector (211) calls it: the owner named owner_window_handle.</summary>
    public static class DropboxFormToolsExtensions
    {
        public static PriraTor.Connectors.Sdk.Client.ActionResult ShowInputBoxDialog(this IFormTools form_tools, string prompt_text, string default_value,
            out string input_value, string dialog_caption, System.IntPtr owner_window_handle)
            => form_tools.ShowInputBoxDialog(prompt_text, default_value, out input_value, dialog_caption, owner_window_handle);
    }
}
