/*
 * Annotation toolbar buttons; None is 0, so a default value means no button, and each tool follows
 * in declared order.
 */
namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar
{
    internal enum ToolbarButtons
    {
        None,
        BrandTool,
        HighlightTool,
        LayersTool,
        LineTool,
        FreehandTool,
        PictureTool,
        PointerTool,
        RectangleTool,
        RedactWordsTool,
        RubberStampTool,
        StickyNoteTool,
        TextTool,
    }
}
