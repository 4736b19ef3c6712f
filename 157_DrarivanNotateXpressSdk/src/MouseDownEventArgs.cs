using System;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// Class MouseDownEventArgs.
    /// </summary>
    public class MouseDownEventArgs : EventArgs
    {
        private System.Windows.Forms.MouseButtons lclMouseButtons;
        /// <summary>
        /// Keyboard state is kept as a raw int, not as Keys flags.
        /// </summary>
        private int lclShift;
        private int lclX;
        private int lclY;
        /// <summary>
        /// Null when no layer or element is involved; handlers should check before using them.
        /// </summary>
        private Layer lclLayer;
        private Element lclElement;

        /// <summary>
        /// Gets and sets the Drawable containing the pointer that fired this event.
        /// </summary>
        public Layer Layer
        {
            get { return lclLayer; }
            set { lclLayer = value; }
        }

        /// <summary>
        /// Gets and sets the element under the mouse cursor that fired this event; Or containing the element under the cursor that fired this event.
        /// </summary>
        public Element Element
        {
            get { return lclElement; }
            set { lclElement = value; }
        }

        /// <summary>
        /// Gets and sets the state of the mouse buttons.
        /// </summary>
        public System.Windows.Forms.MouseButtons MouseButtons
        {
            get { return lclMouseButtons; }
            set { lclMouseButtons = value; }
        }

        /// <summary>
        /// Gets and sets the state of the keyboard buttons.
        /// </summary>
        public int Shift
        {
            get { return lclShift; }
            set { lclShift = value; }
        }

        /// <summary>
        /// Gets and sets the horizontal position of the mouse cursor.
        /// </summary>
        public int X
        {
            get { return lclX; }
            set { lclX = value; }
        }

        /// <summary>
        /// Gets and sets the vertical position of the mouse cursor.
        /// </summary>
        public int Y
        {
            get { return lclY; }
            set { lclY = value; }
        }
    }
}
