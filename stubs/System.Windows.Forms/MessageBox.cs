// Stand-in for Windows Forms' message box (System.Windows.Forms), for programs that run here without the
// Windows desktop runtime, which .NET has only on Windows: the Outlook add-in's upload and send methods
// name it (it shows their errors), so the runtime needs the type to run them at all. There is no desktop
// here, so a message is written to standard error and answered with OK. No other Windows Forms type is held:
// a path that opens a form stops where the type is not found.
namespace System.Windows.Forms
{
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }

    public enum MessageBoxIcon
    {
        None = 0,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Information = 64
    }

    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }

    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine($"[{caption}] {icon}: {text}");
            return DialogResult.OK;
        }
    }
}
