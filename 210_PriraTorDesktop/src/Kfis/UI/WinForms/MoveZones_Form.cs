/*
 * Arrow buttons move zones by a pixel count chosen in the spin box: each click handler passes a
 * direction to MoveZone, which sends one signed offset to the injected IMoveZones and keeps no
 * position of its own.
 */
using System;
using System.Windows.Forms;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class MoveZones_Form : Desktop.UI.WinForms.FenveTia
    {
        #region - Member Properties / Variables -

        private enum Direction_Enum
        {
            Move_Up,
            Move_Left,
            Move_Down,
            Move_Right
        }

        /// <summary>
        /// Receives every move request; it is set once in the constructor.
        /// </summary>
        private readonly IMoveZones _moveInterface;

        #endregion - Member Properties / Variables -

        public MoveZones_Form(PriraTor.Core.Common.AppContext app_context, IMoveZones move_interface, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();

            _moveInterface = move_interface;
        }

        /// <summary>
        /// Returns the base ShowOIDialog result, which is Cancel when the dialog is closed with the
        /// Close button.
        /// </summary>
        public DialogResult ShowMoveZonesDialog(IWin32Window owner)
        {
            return ShowOIDialog(owner);
        }

        private void MoveZone(Direction_Enum move_direction)
        {
            // The spin box allows only 1 to 1000, so this is always a positive int and the sign
            // comes from the direction.
            var pixel_shift = Convert.ToInt32(PixelShift_UpDown.Value);

            // The first argument is the vertical offset and the second the horizontal one: with
            // 25, Up sends (-25, 0) and Right sends (0, 25).
            switch (move_direction)
            {
                case Direction_Enum.Move_Up:
                    _moveInterface.MoveZones(-pixel_shift, 0);
                    break;
                case Direction_Enum.Move_Down:
                    _moveInterface.MoveZones(pixel_shift, 0);
                    break;
                case Direction_Enum.Move_Left:
                    _moveInterface.MoveZones(0, -pixel_shift);
                    break;
                case Direction_Enum.Move_Right:
                    _moveInterface.MoveZones(0, pixel_shift); 
                    break;
            }
        }

        private void Up_Button_Click(object sender, EventArgs e)
        {
            MoveZone(Direction_Enum.Move_Up);
        }

        private void Right_Button_Click(object sender, EventArgs e)
        {
            MoveZone(Direction_Enum.Move_Right);
        }

        private void Left_Button_Click(object sender, EventArgs e)
        {
            MoveZone(Direction_Enum.Move_Left);
        }

        private void Down_Button_Click(object sender, EventArgs e)
        {
            MoveZone(Direction_Enum.Move_Down);
        }
    }
}
