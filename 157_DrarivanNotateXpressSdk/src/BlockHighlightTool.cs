using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>The BlockHighlightTool object provides properties and methods that you can use to modify the display and characteristics of a block highlight mark collection.</summary>
    public class BlockHighlightTool : Element
    {

        /// <summary>
        /// Holds the colour used before attachment and the last colour read or written afterward.
        /// </summary>
        private Color lclFillColor;

        /// <summary>Initializes a new instance of the <see cref="BlockHighlightTool"/> class using the default settings.</summary>
        public BlockHighlightTool()
        {
            this.lclFillColor = Color.Yellow;
        }

        /// <summary>
        /// Pushes the cached colour into the native element when it is created, so a colour set
        /// while detached is not lost.
        /// </summary>
        protected internal override void SetSpecificElement(IntPtr internalNotateId)
        {
            // ToWin32 packs the colour as 0x00BBGGRR; for example, Yellow becomes 0x0000FFFF.
            int lclReturnValue = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, WorkerImports.TR_FILLCOLOR, (ulong)(System.Drawing.ColorTranslator.ToWin32(this.lclFillColor)));
            if (lclReturnValue != 0)
                ErrorHandler.HandleNotateError(lclReturnValue);
        }

        /// <summary>Returns/sets the interior fill color of the block highlight.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs, otherwise  a <b>System.Drawing.Color</b> object that represents the interior fill color of the element is returned. The default value is yellow.</returns>
        /// <remarks>This property is read/write. Users can edit the<i>FillColor</i> attribute in the Tool Properties dialog box by clicking the <b>Advanced</b> tab.  </remarks>
        public Color FillColor
        {
            get
            {
                if (this.NotateId != System.IntPtr.Zero)
                {
                    long iVal = 0;

                    int lclReturnValue = WorkerImports.WrkrGetObjectAttributeLong(this.NotateId, this.LayerId, this.ElementId, WorkerImports.TR_FILLCOLOR, out iVal);

                    // The cache is overwritten before the error check, so a failed read can
                    // replace it with the colour for 0, which is black.
                    this.lclFillColor = ColorTranslator.FromOle((int)iVal);

                    if (lclReturnValue != 0)
                        ErrorHandler.HandleNotateError(lclReturnValue);
                }
                return this.lclFillColor;
            }
            set
            {
                // The cache is updated first, so a detached object still keeps the value for
                // SetSpecificElement.
                this.lclFillColor = value;
                if (this.NotateId == System.IntPtr.Zero)
                    return;
                int lclReturnValue = WorkerImports.WrkrSetObjectAttributeLong(this.NotateId, this.LayerId, this.ElementId, WorkerImports.TR_FILLCOLOR, (System.Drawing.ColorTranslator.ToWin32(this.lclFillColor)));
                if (lclReturnValue == 0)
                    return;
                ErrorHandler.HandleNotateError(lclReturnValue);

            }
        }
    }
}
