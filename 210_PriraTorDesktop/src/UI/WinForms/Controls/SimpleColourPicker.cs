/*
 * A ComboBox that lists HTML colour strings after a leading "(None)" entry and paints each entry
 * as a coloured chip. Assigning Colours rebuilds the item list, and the SelectedColour setter
 * converts a Color to its HTML text and selects the matching entry. OnSelectedIndexChanged keeps
 * _selectedColour in step with the chosen entry and raises ColourPicked with the picker's ID.
 * OnDrawItem and the constructor share the chip constants, so the chip always fits the fixed row
 * height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls {
    /// <summary>
    /// Slimmed down colour picker with a focus on readability.
    /// </summary>
    internal class SimpleColourPicker : ComboBox
    {
        /// <summary>
        /// After Colours is set, this entry is at index 0. It is compared by value when drawing and
        /// when a selection changes.
        /// </summary>
        public const string NO_COLOUR_ITEM = "(None)";

        /// <summary>
        /// Holds the colour strings as last assigned, without the none entry.
        /// </summary>
        string[] _colours = [];
        /// <summary>
        /// Holds the current colour in HTML form, or empty when none is chosen. Both the
        /// SelectedColour setter and OnSelectedIndexChanged write it.
        /// </summary>
        string _selectedColour = string.Empty;

        readonly int _chip_padding = 2;
        readonly int _chip_height = 11;


        /// <summary>
        /// List of colours that can be chosen.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public string[] Colours {
            get => _colours;
            set
            {
                // Clearing first means a new assignment replaces the list instead of appending to
                // it.
                Items.Clear();

                // Null becomes an empty array, so the getter and AddRange always get an array.
                _colours = value ?? [];

                Items.Add(NO_COLOUR_ITEM);
                Items.AddRange(_colours);
            }
        }

        /// <summary>
        /// Selected colour.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public System.Drawing.Color SelectedColour
        {
            get => ColorTranslator.FromHtml(_selectedColour);
            set
            {
                // An empty colour maps to an empty string and clears the selection, so no colour is
                // shown and no ColourPicked event is raised; other colours only take effect when
                // the list holds a matching string.
                if (value.IsEmpty)
                {
                    _selectedColour = string.Empty;
                    SelectedIndex = -1;
                }
                else
                {
                    // ToHtml returns a name for known colours and #RRGGBB otherwise. For example,
                    // Color.Red gives "Red" and FromArgb(255,0,0) gives "#FF0000". Only the
                    // matching text in the list is selected, yet the field is stored either way.
                    _selectedColour = ColorTranslator.ToHtml(value);
                    SelectedItem = _selectedColour;
                }
            }
        }

        /// <summary>
        /// Id used to distinguish between colour picker events.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int ID { get; set; } = -1;

        public SimpleColourPicker() {
            InitializeComponent();

            DrawMode = DrawMode.OwnerDrawFixed;
            // Each row is the chip height plus padding above and below: 11 + 2*2 = 15 pixels.
            ItemHeight = _chip_height + 2 * _chip_padding;
            // A drop-down list without an edit box, so only listed entries can be chosen.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index of -1 is drawn when nothing is selected; nothing is painted then.
            if (e.Index != -1)
            {
                // The background is drawn only in the open list, so the closed box shows no
                // highlight behind the chip.
                if (DroppedDown)
                    e.DrawBackground();

                string colour;

                try
                {
                    // A null item or a bad index falls back to the button-face colour, so the row
                    // still gets a neutral chip.
                    colour = Items[e.Index]?.ToString() ?? ColorTranslator.ToHtml(SystemColors.ButtonFace);
                }
                catch (ArgumentOutOfRangeException)
                {
                    colour = ColorTranslator.ToHtml(SystemColors.ButtonFace);
                }

                if (colour != NO_COLOUR_ITEM)
                {
                    // Draw colour chip (little coloured box)
                    var block_rect = new Rectangle(
                        e.Bounds.Left + _chip_padding,
                        e.Bounds.Top + _chip_padding,
                        e.Bounds.Right - 2 * _chip_padding - 2,
                        _chip_height);

                    var col = ColorTranslator.FromHtml(colour);
                    using (var brush = new SolidBrush(col))
                    {
                        e.Graphics.FillRectangle(brush, block_rect);
                    }
                    // The comparison uses ARGB values because Color equality also compares names.
                    // For example, FromArgb(255,255,255) is not equal to Color.White, but their
                    // ARGB values match and it still gets the outline.
                    if (col.ToArgb() == Color.White.ToArgb())
                    {
                        using (var pen = new Pen(SystemColors.ControlDarkDark))
                        {
                            e.Graphics.DrawRectangle(pen, block_rect);
                        }
                    }
                } 
                else if (DroppedDown)
                {
                    // Display 'None'.
                    var block_rect = new Rectangle(
                        e.Bounds.Left,
                        e.Bounds.Top,
                        e.Bounds.Right - 2 * _chip_padding, _chip_height + 2);
                    using (var brush = new SolidBrush(SystemColors.ControlText))
                    {
                        e.Graphics.DrawString("(None)", Font, brush, block_rect);
                    }
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // SelectedItem is null after the selection is cleared, so no event is raised then.
            var colour = SelectedItem?.ToString();
            if(colour != null)
            {
                // Choosing "(None)" stores an empty colour, but the event still receives the
                // "(None)" text.
                _selectedColour = colour == NO_COLOUR_ITEM ? string.Empty : colour;
                ColourPicked?.Invoke(this, new ColourPickerEventArgs(colour, ID));
            }
        }

        public event ColourPickedHandler? ColourPicked;

        private void InitializeComponent()
        {
        }
    }
}
