namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Base for the per-mode pixel compositors. Every method here does nothing, so a mode without
    /// an override leaves that buffer format unchanged.
    /// </summary>
    internal class ConfigManager : Mivoza.Pdf.Render.NETStandard.EmulatorEventArgs
    {
        public ConfigManager()
        {
        }

        /// <summary>
        /// Forwards to the overload with the extra flag set to false; a subclass that overrides
        /// only the eight-argument form is still reached through this one.
        /// </summary>
        internal virtual void Blend32BitRow(int[] captionHandle, int lastColor, int filterSet, int[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
            Blend32BitRow(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, false);
        }

        internal virtual void Blend32BitRow(int[] captionHandle, int lastColor, int filterSet, int[] userDataCollection, int line, byte[] childWindow, int lineDisposed, bool syncObjectMap)
        {
        }

        internal virtual void Blend32BitRow(byte[] captionHandle, int lastColor, int filterSet, byte[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
        }

        internal virtual void BlendGray8Row(byte[] captionHandle, int lastColor, int filterSet, byte[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
        }

        internal virtual void BlendGrayAlphaRow(byte[] captionHandle, int lastColor, int filterSet, byte[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
        }

        internal virtual void BlendRgb24Row(byte[] captionHandle, int lastColor, int filterSet, byte[] userDataCollection, int line, byte[] childWindow, int lineDisposed)
        {
        }
    }
}
