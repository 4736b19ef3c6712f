namespace PriraTor.Desktop.UI
{
    /// <summary>
    /// Windows message numbers the desktop's controls read from their window procedures.
    /// </summary>
    internal static class UINative
    {
        internal static class WindowMessages
        {
            /// <summary>WM_SETFOCUS: the window has gained the keyboard focus.</summary>
            public const int GotFocusMessage = 0x0007;

            /// <summary>WM_KILLFOCUS: the window is about to lose the keyboard focus.</summary>
            public const int LostFocusMessage = 0x0008;
        }
    }
}
