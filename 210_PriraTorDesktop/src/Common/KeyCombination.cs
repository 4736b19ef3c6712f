using System.Collections.Generic;
using PriraTor.Windows.Input.Native;

namespace PriraTor.Desktop.Common
{
    //
    // Key combination, including a list of modifiers, and a keycode
    // Or we can set the IsDelay boolean to true if the script is indicating that this is a delay instruction instead
    //
    internal class KeyCombination
    {

        /// <summary>
        /// These are the keys that Add collects into Modifiers. Any other key can only fill the
        /// single Keycode slot.
        /// </summary>
        private static readonly List<VirtualKeyCode> _modifierKeys = new List<VirtualKeyCode>
                                                                         {VirtualKeyCode.SHIFT, VirtualKeyCode.CONTROL, VirtualKeyCode.MENU, VirtualKeyCode.LWIN, VirtualKeyCode.RWIN};
        public KeyCombination()
        {
            Modifiers = new List<VirtualKeyCode>(); 
            IsDelay = false;
            Keycode  = default(VirtualKeyCode);
        }

        public List<VirtualKeyCode> Modifiers { get; set; }
        public VirtualKeyCode Keycode { get; set; }
        public bool IsDelay { get; set; }

        /// <summary>
        /// A blank combination holds no key, no modifier and no delay. Blanks come from separators
        /// with nothing between them. Playback skips them.
        /// </summary>
        public bool IsBlank
        {
            get { return !IsDelay && Keycode == default(VirtualKeyCode) && Modifiers.Count == 0; }
        }
        //add the keycode to the combination - if its a modifier then the handling is important
        public bool Add(VirtualKeyCode keycode)
        {
            var result = false;
            if( IsModifier(keycode))
            {
                if (! Modifiers.Contains(keycode))
                {
                    Modifiers.Add(keycode); 
                    result = true;
                }
            }
            else
            {
                if(Keycode == default(VirtualKeyCode))
                {
                    Keycode = keycode;
                    result = true; 
                }

            }
            return result; 
        }

        public static bool IsModifier(VirtualKeyCode keycode)
        {
            return _modifierKeys.Contains(keycode); 
        } 
       
    }
}
