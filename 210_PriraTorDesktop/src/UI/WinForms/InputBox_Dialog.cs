// Written for the build (not shipped): the client's one-line input dialog, which its forms and presenters call as
// InputBox_Dialog.InputBox(...). Built as the connector parts' copy of the same dialog (184, VelviNix ECM forms) is, with
// the owner-window forms the client's callers use.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
    internal class InputBox_Dialog : Form
    {
        private readonly Label Prompt_Label;
        private readonly TextBox Input_TextBox;
        private readonly Button OK_Button;
        private readonly Button Cancel_Button;

        public InputBox_Dialog()
        {
            Prompt_Label = new Label { AutoSize = false, Location = new Point(12, 9), Size = new Size(360, 48) };
            Input_TextBox = new TextBox { Location = new Point(12, 62), Size = new Size(360, 20) };
            OK_Button = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 92), Size = new Size(75, 23) };
            Cancel_Button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 92), Size = new Size(75, 23) };

            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;
            ClientSize = new Size(384, 127);
            Controls.AddRange(new Control[] { Prompt_Label, Input_TextBox, OK_Button, Cancel_Button });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        private string FormCaption
        {
            get => Text;
            set => Text = value;
        }

        private string FormPrompt
        {
            get => Prompt_Label.Text;
            set => Prompt_Label.Text = value;
        }

        private string InputValue
        {
            get => Input_TextBox.Text;
            set
            {
                Input_TextBox.Text = value;
                Input_TextBox.SelectionStart = 0;
                Input_TextBox.SelectionLength = Input_TextBox.Text.Length;
                Input_TextBox.Focus();
            }
        }

        /// <summary>
        /// Asks for one value; <paramref name="user_value"/> goes in as the proposed value and comes back as the entered
        /// one when the user chooses OK (it is left as it was otherwise).
        /// </summary>
        public static DialogResult InputBox(string prompt, string title, ref string user_value, IWin32Window? owner = null)
        {
            using var form = new InputBox_Dialog { FormPrompt = prompt, FormCaption = title, InputValue = user_value ?? string.Empty };

            var result = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                user_value = form.InputValue;
            }
            return result;
        }

        /// <summary>As <see cref="InputBox(string, string, ref string, IWin32Window)"/>, over a window known by its handle.</summary>
        public static DialogResult InputBox(string prompt, string title, ref string user_value, IntPtr owner_handle)
        {
            return InputBox(prompt, title, ref user_value, owner_handle == IntPtr.Zero ? null : new WindowHandleOwner(owner_handle));
        }

        /// <summary>Asks for one value, starting empty; the entered value, or an empty string when cancelled.</summary>
        public static string InputBox(string prompt, string title, IWin32Window? owner)
        {
            var value = string.Empty;
            return InputBox(prompt, title, ref value, owner) == DialogResult.OK ? value : string.Empty;
        }

        private sealed class WindowHandleOwner(IntPtr handle) : IWin32Window
        {
            public IntPtr Handle { get; } = handle;
        }
    }
}
