// Missing from the shipped part: written for the build from its callers.
// PdfPageRenderer subscribes to the render parser's callbacks by their event names; these are the
// delegate fields AssemblyStream invokes (matched by the operator each one is raised for).
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.Rendering;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class AssemblyStream
    {
        /// <summary>
        /// Each event's add and remove accessors combine the handler into, or take it out of, its
        /// own private delegate field. Handlers keep the order in which they subscribed, and
        /// removing a handler that was never added leaves the field unchanged.
        /// </summary>
        internal event ProjectSite OnGraphicsStateSaved { add { activePropStore += value; } remove { activePropStore -= value; } }
        internal event FunctionInfo OnGraphicsStateRestored { add { categorySet += value; } remove { categorySet -= value; } }
        internal event StreamEventArgs OnStateChanged { add { propStoreMap += value; } remove { propStoreMap -= value; } }
        internal event SolutionSettings OnStrokePath { add { optionsCollection += value; } remove { optionsCollection -= value; } }
        internal event PluginSet OnPaint { add { idInstance += value; } remove { idInstance -= value; } }
        internal event ViewFactory OnFillStrokePath { add { nodeAvailable += value; } remove { nodeAvailable -= value; } }
        internal event NodeCollection OnClipPath { add { pathLength += value; } remove { pathLength -= value; } }
        internal event ProjectDictionary OnClipRestored { add { messageInitialized += value; } remove { messageInitialized -= value; } }
        internal event DiskSite OnShading { add { wrapperID += value; } remove { wrapperID -= value; } }
        internal event ServerTable OnSoftMask { add { parentLog += value; } remove { parentLog -= value; } }
        /// <summary>
        /// OnImage, OnImageMask and OnInlineImage share the delegate type DeploymentLayout, but
        /// each is stored in a separate field (variableCount, wrapperMap, sessionHandle). A handler
        /// therefore receives only the events it subscribed to one by one.
        /// </summary>
        internal event DeploymentLayout OnImage { add { variableCount += value; } remove { variableCount -= value; } }
        internal event DeploymentLayout OnImageMask { add { wrapperMap += value; } remove { wrapperMap -= value; } }
        internal event DeploymentLayout OnInlineImage { add { sessionHandle += value; } remove { sessionHandle -= value; } }
        internal event ToolboxManager OnFormXObject { add { previousCancel += value; } remove { previousCancel -= value; } }
        internal event DirectorySet OnPattern { add { variableCache += value; } remove { variableCache -= value; } }
        internal event DialogStack OnText { add { propStoreEnabled += value; } remove { propStoreEnabled -= value; } }

        /// <summary>
        /// These three properties read and write their backing fields directly: nothing is
        /// validated and no event is raised when a value changes.
        /// </summary>
        internal PdfFontSubstitution FontSubstitution { get => childReason; set => childReason = value; }
        internal PdfImageDecoderContext ImageContext { get => lockPosition; set => lockPosition = value; }
        internal PdfRenderingErrorHandling RenderingErrorHandling { get => errorHandling; set => errorHandling = value; }
    }
}
