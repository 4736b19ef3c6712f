/*
 * Converts between three forms of a keystroke setting: an int array of key codes with negative
 * markers, the readable text shown to users, and the list of KeyCombination objects that is
 * actually sent. KeystrokeSettingFromText and TextToKeycode turn text such as "CTRL+C, , CTRL+V"
 * into codes, and KeystrokeTextFromSetting and KeycodeToText turn codes back into text.
 * SendKeystrokes runs ParseKeyCombinations on the array and replays each combination through
 * InputSimulator, pausing after every one. No state is kept between calls; the two marker
 * constants are the contract that all three forms share.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Windows.Input;
using PriraTor.Windows.Input.Native;

namespace PriraTor.Desktop.Common
{
    //
    // Given a list of keystroke setting integers - which are all virtual key codes  - transform that and send the keystroke sequence
    // 
    internal class KeySequence
    {
        /// <summary>
        /// Placed between two combinations in the int form. Being negative, it can never collide
        /// with a code from TextToKeycode, which only yields 0 or values from 8 to 188.
        /// </summary>
        private const int COMBO_SEPARATOR = -1;
        /// <summary>
        /// Marks a one-second pause in the int form; in the text form it appears as a blank entry
        /// between commas.
        /// </summary>
        private const int DELAY_MARKER = -2;

        /// <summary>
        /// The text counterpart of COMBO_SEPARATOR. Because text is split on this character first,
        /// a literal comma can never reach TextToKeycode, so that key has to be written as COMMA.
        /// </summary>
        private const char COMBO_SEPARATOR_CHAR = ',';
        /// <summary>
        /// Joins the keys within one combination, as in "CTRL+V". A literal plus is split away in
        /// the same way as a comma, so that key is written as PLUS or ADD.
        /// </summary>
        private const char KEY_SEPARATOR_CHAR = '+';

        /// <summary>
        /// Only SendKeystrokes needs an instance; the text conversions are static and the class
        /// holds no fields.
        /// </summary>
        public KeySequence()
        { 

        } 

        //
        // Send the keystrokes
        //
        public bool SendKeystrokes(int[] keystrokes)
        {
            // Parsing is done in full before anything is sent, so a malformed array still sends
            // every combination that parsed.
            var keycombinations = ParseKeyCombinations(keystrokes);
            foreach(var combination in keycombinations)
            { 
                // Blank combinations come from a leading separator, two separators in a row, or
                // the empty slot that follows each delay. They send nothing but still get the
                // pause below.
                if(! combination.IsBlank)
                {
                    if (combination.IsDelay)
                    {
                        // Blocks the calling thread for one second rather than awaiting, so the
                        // caller sees SendKeystrokes as one synchronous operation.
                        Task.Delay(1000).Wait(); 
                    }
                    else if (combination.Keycode != default(VirtualKeyCode)) //regular combination of a keycode, with 0  or more modifier keys 
                    {
                        // Sends the modifiers down, the key, then the modifiers up as a single
                        // chord, for example CTRL held around V.
                        InputSimulator.SimulateModifiedKeyStroke(combination.Modifiers, combination.Keycode); 
                    }
                    else //no simple keycode - then must be some modifiers - send keydown and up events to each modifier in turn
                    {
                        // A combination made only of modifiers, such as a lone SHIFT, is sent as
                        // separate press-and-release taps, one modifier after another, not as a
                        // chord.
                        foreach(var modifier in combination.Modifiers)
                        {
                            InputSimulator.SimulateKeyPress(modifier);
                        }
                    }
                }
                // Runs after every combination, including blank and delay ones. For
                // [17,67,-2,17,86] the parsed list is CTRL+C, delay, blank, CTRL+V, which gives
                // waits of 100, 1000+100, 100 and 100 ms.
                Task.Delay(100).Wait();

            }

            // The result is true whenever the method returns; a problem with input simulation is
            // not reported through it.
            return true; 
        } 

        //
        // Convert the keystroke integers into a list of keycombinations
        // A single key on its own has no modifier keys - these only come into play when preceded by a shift, ctrl etc or another combination of multiple keys
        // for example [CTRL]+V, by the CTRL+C, etc
        //
        private List<KeyCombination> ParseKeyCombinations(int[] keystrokes)
        {
            // Seeds the list so that keys arriving before any marker have a combination to join.
            // An empty array therefore still yields one blank combination.
            var current_keycombination = new KeyCombination();
            var keycombinations = new List<KeyCombination>();
            keycombinations.Add(current_keycombination); 
            foreach(var keystroke in keystrokes)
            {

                // A delay becomes its own combination with IsDelay set. A fresh empty combination
                // follows it so that later keys are never merged into the delay entry.
                if(keystroke == DELAY_MARKER)
                {
                    current_keycombination = new KeyCombination();
                    current_keycombination.IsDelay = true;
                    keycombinations.Add(current_keycombination);
                    current_keycombination = new KeyCombination();
                    keycombinations.Add(current_keycombination);  //this will be whatever comes next -
                }
                else if(keystroke == COMBO_SEPARATOR)
                {
                    // Starts a new combination. Two separators in a row leave a blank one behind,
                    // and SendKeystrokes skips it.
                    current_keycombination = new KeyCombination();
                    keycombinations.Add(current_keycombination); 
                } 
                else
                {
                    // The int goes through ushort into VirtualKeyCode. KeyCombination.Add ignores
                    // a second non-modifier key and repeated modifiers, and its result is
                    // discarded here, so [17,67,86] becomes one combination of 17 with 67, and 86
                    // is dropped.
                    current_keycombination.Add((VirtualKeyCode) (ushort) keystroke);
                } 

            }
            // Example: [17,86,-1,13] gives two combinations: 17 as a modifier candidate with key
            // 86, and key 13 alone. Whether 17 counts as a modifier depends on
            // KeyCombination.IsModifier.
            return keycombinations; 

        }

        //
        // Return a textual string representing the keys from the keystroke setting that was supplied
        //
        public static string KeystrokeTextFromSetting(int[] keystroke_setting)
        {
            // Collects one text entry per combination or delay. These are joined with ", " at the
            // end.
            var key_sequences = new List<String>();
            // Holds the key names of the combination currently being built. It is flushed on each
            // marker and once more after the loop.
            var keycodes = new List<string>(); 
            // A null setting falls through to return an empty string.
            if(keystroke_setting != null)
            { 
                foreach(var keycode in keystroke_setting)
                {
                    if (keycode == DELAY_MARKER)
                    {
                        // Flushing before the delay keeps the keys on either side of it from
                        // running together.
                        if (keycodes.Count > 0)
                        {
                            key_sequences.Add(String.Join(" + ", keycodes));
                        }
                        // The empty entry makes the final join show the delay as a blank between
                        // commas, for example "CTRL + C, , CTRL + V", which
                        // KeystrokeSettingFromText reads back as a delay.
                        key_sequences.Add(String.Empty);
                        keycodes = new List<string>();

                    }
                    else if(keycode == COMBO_SEPARATOR)
                    {
                        // Unlike a delay, a separator with nothing before it adds no entry, so
                        // repeated separators do not appear as blanks in the text.
                        if(keycodes.Count > 0)
                        {
                            key_sequences.Add(String.Join(" + ", keycodes)); 
                        }
                        keycodes = new List<string>();
                    }
                    else
                    {
                        // A code that KeycodeToText does not know adds an empty name, which shows
                        // up as a trailing " + " in the joined text.
                        keycodes.Add(KeycodeToText(keycode)); 
                    }
                }
             } 
            // Flushes the last combination, because the array does not end with a separator.
            if (keycodes.Count > 0)
            {
                key_sequences.Add(String.Join(" + ", keycodes)); 
            }
            // Example: [17,67,-2,17,86] becomes "CTRL + C, , CTRL + V".
            return String.Join(", ", key_sequences);
        }

        // Return the keystroke setting from a description on the keys
        public static bool KeystrokeSettingFromText(string keytext, out int[] keystrokes)
        {
            // Set to false by any unrecognised key name. Parsing still continues, and every
            // recognised code is returned through the out array.
            var parsed_ok = true;
            // keytext must not be null, since Split is called on it directly.
            var keys = keytext.Split(COMBO_SEPARATOR_CHAR); //split to the individual key combinations
            var keystroke_settings = new List<int>();
            foreach(var key in keys)
            {
                // Whitespace-only entries count as blank too. In "CTRL+C, , CTRL+V" the middle
                // entry " " becomes DELAY_MARKER.
                if (String.IsNullOrEmpty(key.Trim())) //a blank combination marks a delay
                {
                    keystroke_settings.Add(DELAY_MARKER); 
                }
                else
                {
                    // Each part is trimmed inside TextToKeycode, so spacing such as "CTRL + V" is
                    // accepted.
                    var key_parts = key.Split(KEY_SEPARATOR_CHAR); 
                    foreach(var key_part in key_parts)
                    {
                        var keycode = TextToKeycode(key_part);
                        // TextToKeycode returns 0 for an unknown name. An empty part, as in
                        // "CTRL+", also gives 0 and fails the parse.
                        if (keycode != 0)
                        {
                            keystroke_settings.Add(keycode);
                        }
                        else
                        {
                            parsed_ok = false; 
                        }
                    }
                    // A separator is appended after every combination, including the one just
                    // before a delay, so "A, ,B" yields [65,-1,-2,66,...] and the blank entry this
                    // leaves in ParseKeyCombinations is skipped when sending.
                    keystroke_settings.Add(COMBO_SEPARATOR);

                }
            }
            
            if (keystroke_settings.Count > 0)
            { 
                // Drops the final element. When the text ends with a combination, this is the
                // separator appended after it, so separators sit only between combinations and
                // never at the end.
                keystroke_settings.RemoveAt(keystroke_settings.Count -1); 
            } 
            keystrokes = keystroke_settings.ToArray(); 
            // Example: "ctrl+c" gives [17,67] and true. "ctrl+foo" gives [17] and false.
            return parsed_ok; 
        } 

        //
        // Accept a text description of the key and transform that into a keycode
        //
        public static int TextToKeycode(string keytext)
        { 
                // Stays 0 when no case matches. Callers treat 0 as "unknown name".
                var keycode = 0; 
                //the keys defintions wont be case sensitive
                keytext = keytext.Trim(new [] {' ', '\t', '<', '>'}).ToUpperInvariant();
                // The trim removes spaces, tabs and angle brackets and the text is uppercased
                // first, so "<ctrl>", " Ctrl" and "CTRL" all reach the same case.
                switch (keytext)
                {
                    //those one letter or one digit defintions are for people who want to specify a key with a letter not a name
                    //but also have the advantage of not needing to be changed if the keyboard layout is changed
                    case "BACKSPACE":
                        keycode = 8;
                        break;
                    case "TAB":
                        keycode = 9;
                        break;
                    case "CLEAR":
                        keycode = 12;
                        break;
                    case "ENTER":
                    // Several names can map to one code. KeycodeToText returns only one of them,
                    // so "RETURN" comes back as "ENTER" after a round trip.
                    case "RETURN":
                        keycode = 13;
                        break;
                    case "SHIFT":
                        keycode = 16;
                        break;
                    case "CONTROL":
                    // CTRL and CONTROL both give 17. KeycodeToText always writes this code as
                    // "CTRL".
                    case "CTRL":
                        keycode = 17;
                        break;
                    case "ALT":
                        keycode = 18;
                        break;
                    case "PAUSE":
                        keycode = 19;
                        break;
                    case "CAPS":
                    // Both spellings give 20, and KeycodeToText writes it as "CAPSLOCK".
                    case "CAPSLOCK":
                        keycode = 20;
                        break;
                    case "ESC":
                    case "ESCAPE":
                        keycode = 27;
                        break;
                    case "SPACE":
                    case "SPACEBAR":
                        keycode = 32;
                        break;
                    case "PAGEUP":
                    case "PGUP":
                        keycode = 33;
                        break;
                    case "PGDN":
                    case "PAGEDOWN":
                        keycode = 34;
                        break;
                    case "END":
                        keycode = 35;
                        break;
                    case "HOME":
                        keycode = 36;
                        break;
                    case "LEFT":
                        keycode = 37;
                        break;
                    case "UP":
                        keycode = 38;
                        break;
                    case "RIGHT":
                        keycode = 39;
                        break;
                    case "DOWN":
                        keycode = 40;
                        break;
                    case "PRNTSCRN":
                    case "PRINTSCREEN":
                        keycode = 44;
                        break;
                    case "INS":
                    case "INSERT":
                        keycode = 45;
                        break;
                    case "DEL":
                    case "DELETE":
                        keycode = 46;
                        break;
                    case "HELP":
                        keycode = 47;
                        break;
                    case "ZERO":
                    // The digit codes 48 to 57 equal the ASCII codes of the characters '0' to '9',
                    // so both "5" and "FIVE" give 53.
                    case "0":
                        keycode = 48;
                        break;
                    case "ONE":
                    case "1":
                        keycode = 49;
                        break;
                    case "TWO":
                    case "2":
                        keycode = 50;
                        break;
                    case "THREE":
                    case "3":
                        keycode = 51;
                        break;
                    case "FOUR":
                    case "4":
                        keycode = 52;
                        break;
                    case "FIVE":
                    case "5":
                        keycode = 53;
                        break;
                    case "SIX":
                    case "6":
                        keycode = 54;
                        break;
                    case "SEVEN":
                    case "7":
                        keycode = 55;
                        break;
                    case "EIGHT":
                    case "8":
                        keycode = 56;
                        break;
                    case "NINE":
                    case "9":
                        keycode = 57;
                        break;
                    // The letter codes 65 to 90 equal the ASCII codes of the uppercase letters.
                    // This is why the input is uppercased before the switch.
                    case "A":
                        keycode = 65;
                        break;
                    case "B":
                        keycode = 66;
                        break;
                    case "C":
                        keycode = 67;
                        break;
                    case "D":
                        keycode = 68;
                        break;
                    case "E":
                        keycode = 69;
                        break;
                    case "F":
                        keycode = 70;
                        break;
                    case "G":
                        keycode = 71;
                        break;
                    case "H":
                        keycode = 72;
                        break;
                    case "I":
                        keycode = 73;
                        break;
                    case "J":
                        keycode = 74;
                        break;
                    case "K":
                        keycode = 75;
                        break;
                    case "L":
                        keycode = 76;
                        break;
                    case "M":
                        keycode = 77;
                        break;
                    case "N":
                        keycode = 78;
                        break;
                    case "O":
                        keycode = 79;
                        break;
                    case "P":
                        keycode = 80;
                        break;
                    case "Q":
                        keycode = 81;
                        break;
                    case "R":
                        keycode = 82;
                        break;
                    case "S":
                        keycode = 83;
                        break;
                    case "T":
                        keycode = 84;
                        break;
                    case "U":
                        keycode = 85;
                        break;
                    case "V":
                        keycode = 86;
                        break;
                    case "W":
                        keycode = 87;
                        break;
                    case "X":
                        keycode = 88;
                        break;
                    case "Y":
                        keycode = 89;
                        break;
                    case "Z":
                        keycode = 90;
                        break;
                    case "WIN":
                    case "WINDOWS":
                    // Three names give 91, and KeycodeToText writes it as "WINDOWS".
                    case "LWIN":
                        keycode = 91;
                        break;
                    case "RWIN":
                        keycode = 92;
                        break;
                    case "SLEEP":
                        keycode = 95;
                        break;
                    case "NUMPAD0":
                        keycode = 96;
                        break;
                    case "NUMPAD1":
                        keycode = 97;
                        break;
                    case "NUMPAD2":
                        keycode = 98;
                        break;
                    case "NUMPAD3":
                        keycode = 99;
                        break;
                    case "NUMPAD4":
                        keycode = 100;
                        break;
                    case "NUMPAD5":
                        keycode = 101;
                        break;
                    case "NUMPAD6":
                        keycode = 102;
                        break;
                    case "NUMPAD7":
                        keycode = 103;
                        break;
                    case "NUMPAD8":
                        keycode = 104;
                        break;
                    case "NUMPAD9":
                        keycode = 105;
                        break;
                    case "MULTIPLY":
                        keycode = 106;
                        break;
                    case "ADD":
                    // PLUS exists as a name because a literal '+' is consumed as
                    // KEY_SEPARATOR_CHAR before it can reach this switch.
                    case "PLUS":
                        keycode = 107;
                        break;
                    case "SEPARATOR":
                        keycode = 108;
                        break;
                    case "SUBTRACT":
                        keycode = 109;
                        break;
                    case "DECIMAL":
                        keycode = 110;
                        break;
                    case "DIVIDE":
                        keycode = 111;
                        break;
                    case "F1":
                        // Function keys F1 to F24 take the consecutive codes 112 to 135.
                        keycode = 112;
                        break;
                    case "F2":
                        keycode = 113;
                        break;
                    case "F3":
                        keycode = 114;
                        break;
                    case "F4":
                        keycode = 115;
                        break;
                    case "F5":
                        keycode = 116;
                        break;
                    case "F6":
                        keycode = 117;
                        break;
                    case "F7":
                        keycode = 118;
                        break;
                    case "F8":
                        keycode = 119;
                        break;
                    case "F9":
                        keycode = 120;
                        break;
                    case "F10":
                        keycode = 121;
                        break;
                    case "F11":
                        keycode = 122;
                        break;
                    case "F12":
                        keycode = 123;
                        break;
                    case "F13":
                        keycode = 124;
                        break;
                    case "F14":
                        keycode = 125;
                        break;
                    case "F15":
                        keycode = 126;
                        break;
                    case "F16":
                        keycode = 127;
                        break;
                    case "F17":
                        keycode = 128;
                        break;
                    case "F18":
                        keycode = 129;
                        break;
                    case "F19":
                        keycode = 130;
                        break;
                    case "F20":
                        keycode = 131;
                        break;
                    case "F21":
                        keycode = 132;
                        break;
                    case "F22":
                        keycode = 133;
                        break;
                    case "F23":
                        keycode = 134;
                        break;
                    case "F24":
                        keycode = 135;
                        break;
                    case "NUMLOCK":
                        keycode = 144;
                        break;
                    case "SCROLL":
                        keycode = 145;
                        break;
                    case "COMMA":
                        // COMMA is the only way to name this key, because a literal ',' splits
                        // combinations in KeystrokeSettingFromText.
                        keycode = 188;
                        break;
                }
                // Returns 0 for any text not listed, including an empty string.
                return keycode; 

        }
        //
        // Convert a keycode to a descriptive text version
        //
        public static string KeycodeToText(int keycode)
        {
            // Stays empty for any code not listed, including COMBO_SEPARATOR and 0.
            var keytext = String.Empty;
            switch (keycode)
            {

                // A delay has no name of its own. KeystrokeTextFromSetting handles it before
                // calling here, so this case only matters to other callers.
                case DELAY_MARKER:
                    keytext = String.Empty; 
                    break;
                case 8:
                    keytext = "BACKSPACE";
                    break;
                case 9:
                    keytext = "TAB";
                    break;
                case 12:
                    keytext = "CLEAR";
                    break;
                case 13:
                    // 13 is written as ENTER, the first of its two accepted names.
                    keytext = "ENTER";
                    break;
                case 16:
                    keytext = "SHIFT";
                    break;
                case 17:
                    // 17 is written as CTRL, which TextToKeycode accepts, so the text round-trips.
                    keytext = "CTRL";
                    break;
                case 18:
                    keytext = "ALT";
                    break;
                case 19:
                    keytext = "PAUSE";
                    break;
                case 20:
                    keytext = "CAPSLOCK";
                    break;
                case 27:
                    keytext = "ESC";
                    break;
                case 32:
                    keytext = "SPACE";
                    break;
                case 33:
                    keytext = "PGUP";
                    break;
                case 34:
                    keytext = "PGDN";
                    break;
                case 35:
                    keytext = "END";
                    break;
                case 36:
                    keytext = "HOME";
                    break;
                case 37:
                    keytext = "LEFT";
                    break;
                case 38:
                    keytext = "UP";
                    break;
                case 39:
                    keytext = "RIGHT";
                    break;
                case 40:
                    keytext = "DOWN";
                    break;
                case 44:
                    keytext = "PRNTSCRN";
                    break;
                case 45:
                    keytext = "INS";
                    break;
                case 46:
                    keytext = "DEL";
                    break;
                case 47:
                    keytext = "HELP";
                    break;
                case 48:
                    // Digits are written as characters, not words, which keeps the displayed text
                    // short. TextToKeycode accepts both forms.
                    keytext = "0";
                    break;
                case 49:
                    keytext = "1";
                    break;
                case 50:
                    keytext = "2";
                    break;
                case 51:
                    keytext = "3";
                    break;
                case 52:
                    keytext = "4";
                    break;
                case 53:
                    keytext = "5";
                    break;
                case 54:
                    keytext = "6";
                    break;
                case 55:
                    keytext = "7";
                    break;
                case 56:
                    keytext = "8";
                    break;
                case 57:
                    keytext = "9";
                    break;
                case 65:
                    keytext = "A";
                    break;
                case 66:
                    keytext = "B";
                    break;
                case 67:
                    keytext = "C";
                    break;
                case 68:
                    keytext = "D";
                    break;
                case 69:
                    keytext = "E";
                    break;
                case 70:
                    keytext = "F";
                    break;
                case 71:
                    keytext = "G";
                    break;
                case 72:
                    keytext = "H";
                    break;
                case 73:
                    keytext = "I";
                    break;
                case 74:
                    keytext = "J";
                    break;
                case 75:
                    keytext = "K";
                    break;
                case 76:
                    keytext = "L";
                    break;
                case 77:
                    keytext = "M";
                    break;
                case 78:
                    keytext = "N";
                    break;
                case 79:
                    keytext = "O";
                    break;
                case 80:
                    keytext = "P";
                    break;
                case 81:
                    keytext = "Q";
                    break;
                case 82:
                    keytext = "R";
                    break;
                case 83:
                    keytext = "S";
                    break;
                case 84:
                    keytext = "T";
                    break;
                case 85:
                    keytext = "U";
                    break;
                case 86:
                    keytext = "V";
                    break;
                case 87:
                    keytext = "W";
                    break;
                case 88:
                    keytext = "X";
                    break;
                case 89:
                    keytext = "Y";
                    break;
                case 90:
                    keytext = "Z";
                    break;
                case 91:
                    // 91 is written as WINDOWS, one of the three names TextToKeycode maps to it.
                    keytext = "WINDOWS";
                    break;
                case 92:
                    keytext = "RWIN";
                    break;
                case 95:
                    keytext = "SLEEP";
                    break;
                case 96:
                    keytext = "NUMPAD0";
                    break;
                case 97:
                    keytext = "NUMPAD1";
                    break;
                case 98:
                    keytext = "NUMPAD2";
                    break;
                case 99:
                    keytext = "NUMPAD3";
                    break;
                case 100:
                    keytext = "NUMPAD4";
                    break;
                case 101:
                    keytext = "NUMPAD5";
                    break;
                case 102:
                    keytext = "NUMPAD6";
                    break;
                case 103:
                    keytext = "NUMPAD7";
                    break;
                case 104:
                    keytext = "NUMPAD8";
                    break;
                case 105:
                    keytext = "NUMPAD9";
                    break;
                case 106:
                    keytext = "MULTIPLY";
                    break;
                case 107:
                    // 107 is written as PLUS, not ADD, because a '+' character could not be read
                    // back from the text.
                    keytext = "PLUS";
                    break;
                case 108:
                    keytext = "SEPARATOR";
                    break;
                case 109:
                    keytext = "SUBTRACT";
                    break;
                case 110:
                    keytext = "DECIMAL";
                    break;
                case 111:
                    keytext = "DIVIDE";
                    break;
                case 112:
                    keytext = "F1";
                    break;
                case 113:
                    keytext = "F2";
                    break;
                case 114:
                    keytext = "F3";
                    break;
                case 115:
                    keytext = "F4";
                    break;
                case 116:
                    keytext = "F5";
                    break;
                case 117:
                    keytext = "F6";
                    break;
                case 118:
                    keytext = "F7";
                    break;
                case 119:
                    keytext = "F8";
                    break;
                case 120:
                    keytext = "F9";
                    break;
                case 121:
                    keytext = "F10";
                    break;
                case 122:
                    keytext = "F11";
                    break;
                case 123:
                    keytext = "F12";
                    break;
                case 124:
                    keytext = "F13";
                    break;
                case 125:
                    keytext = "F14";
                    break;
                case 126:
                    keytext = "F15";
                    break;
                case 127:
                    keytext = "F16";
                    break;
                case 128:
                    keytext = "F17";
                    break;
                case 129:
                    keytext = "F18";
                    break;
                case 130:
                    keytext = "F19";
                    break;
                case 131:
                    keytext = "F20";
                    break;
                case 132:
                    keytext = "F21";
                    break;
                case 133:
                    keytext = "F22";
                    break;
                case 134:
                    keytext = "F23";
                    break;
                case 135:
                    keytext = "F24";
                    break;
                case 144:
                    keytext = "NUMLOCK";
                    break;
                case 145:
                    keytext = "SCROLL";
                    break;
                case 188:
                    // Written as a name, not as ',', so that the text can be parsed again.
                    keytext = "COMMA";
                    break;
            }
            // An empty result makes KeystrokeTextFromSetting show an empty key name.
            return keytext;
        } 
                     
    } 
}
