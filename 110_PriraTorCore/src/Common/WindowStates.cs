namespace PriraTor.Core.Common
{
    public enum WindowStates
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_SHOWNOACTIVATE = 4,
        /// <summary>
        /// SW_MAXIMIZE shares 3 with SW_SHOWMAXIMIZED, so converting 3 to text may give either
        /// name.
        /// </summary>
        SW_MAXIMIZE = 3,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Minimized = SW_SHOWMINIMIZED,
        NoShow = SW_HIDE,
        Normal = SW_SHOWNORMAL,
    }
}
