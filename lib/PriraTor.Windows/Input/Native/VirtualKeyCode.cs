namespace PriraTor.Windows.Input.Native;

/// <summary>Windows virtual-key codes (the values the Win32 keyboard input functions take).</summary>
public enum VirtualKeyCode : ushort
{
    SHIFT = 0x10,
    CONTROL = 0x11,
    MENU = 0x12,
    LWIN = 0x5B,
    RWIN = 0x5C,
}
