namespace PriraTor.WebApps.Pdf.Graphics;

/// <summary>
/// This class represents a graphics state stack that keeps track of the text rendering mode.
/// </summary>
internal sealed class PdfGraphicsStateStack
{
    private readonly Stack<PdfGraphicsState> _stack;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="PdfGraphicsStateStack"/> class.
    /// </summary>
    public PdfGraphicsStateStack()
    {
        // The stack always holds at least one state, so CurrentGraphicsState never finds it empty.
        _stack = new Stack<PdfGraphicsState>();
        _stack.Push(new PdfGraphicsState());
    }

    /// <summary>
    /// Gets current graphics state. This graphics state contains the most recent text rendering mode.
    /// </summary>
    public PdfGraphicsState CurrentGraphicsState => _stack.Peek();

    /// <summary>
    /// Pushes the current graphics state to the top of the graphics state stack.
    /// </summary>
    public void Save()
    {
        _stack.Push(new PdfGraphicsState(CurrentGraphicsState));
    }

    /// <summary>
    /// Pops a graphics state from the top of the graphics state stack and sets it as the current graphics state.
    /// </summary>
    public void Restore()
    {
        // An unmatched Q is ignored, so the base state is never removed.
        if (_stack.Count > 1)
            _stack.Pop();
    }
}
