using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>The BlockHighlightToolbarDefaults object provides properties and methods that you can use to manipulate the default settings of any block highlight tool.</summary>
    public class BlockHighlightToolbarDefaults : BaseToolbarDefaults
    {
        /// <summary>Returns/sets a value that indicates the interior fill color of the block highlight.</summary>
        /// <returns>If the error <i>WRAPPER_NOT_CONNECTED</i> occurs, black is returned; otherwise a <b>System.Drawing.Color</b> object that represents the interior fill color of the block highlight is returned.</returns>
        /// <remarks>This property is read/write. Users can edit the <i>FillColor</i> attribute in the Tool Properties dialog box by clicking the <b>Advanced</b> tab.</remarks>
        public Color FillColor
        {
            get
            {
                // The colour travels as a 64-bit native value and is cut to int before FromOle,
                // which reads it as 0x00BBGGRR.
                long lclFillColor = 0;
                int iReturnValue;
                // Black is the fallback when detached.
                Color clnReturnColor = Color.Black;

                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        iReturnValue = WorkerImports.WrkrGetToolDefaultAttribute(this.NotateId, WorkerImports.BLOCK_HIGHLIGHT_TOOL, WorkerImports.TR_FILLCOLOR, out lclFillColor);
                    else
                        iReturnValue = WorkerImports.WrkrGetToolAttributeLong(this.NotateId, this.LayerId, WorkerImports.BLOCK_HIGHLIGHT_TOOL, WorkerImports.TR_FILLCOLOR, out lclFillColor);
                    // Converted before the error check, so a failed call that leaves 0 yields
                    // black.
                    clnReturnColor = System.Drawing.ColorTranslator.FromOle((int)lclFillColor);

                    if (iReturnValue != 0)
                        ErrorHandler.HandleNotateError(iReturnValue);
                    return clnReturnColor;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return clnReturnColor;
            }
            set
            {
                int lclReturnValue ;
                if (this.Connected == true)
                {
                    if (this.LayerBased == false)
                        lclReturnValue = WorkerImports.WrkrSetToolDefaultAttribute(this.NotateId, WorkerImports.BLOCK_HIGHLIGHT_TOOL, WorkerImports.TR_FILLCOLOR, (ulong)(System.Drawing.ColorTranslator.ToWin32(value)));
                    else
                        lclReturnValue = WorkerImports.WrkrSetToolAttributeLong(this.NotateId, this.LayerId, WorkerImports.BLOCK_HIGHLIGHT_TOOL, WorkerImports.TR_FILLCOLOR, (ulong)(System.Drawing.ColorTranslator.ToWin32(value)));

                    if (lclReturnValue == 0)
                        return;
                    ErrorHandler.HandleNotateError(lclReturnValue);
                    return;
                }
                ErrorHandler.HandleNotateError(Utils.WRAPPER_NOT_CONNECTED);
                return;
            }
        }
		
    }
}
