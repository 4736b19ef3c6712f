using PriraTor.Drawing;

namespace PriraTor.Images.Enhancements;

/// <summary>
/// Represents the result of a change Dpi resolution operation.
/// </summary>
public class ChangeResolutionResult
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ChangeResolutionResult"/> class.
    /// </summary>
    public ChangeResolutionResult()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChangeResolutionResult"/> class.
    /// </summary>
    /// <param name="new_resolution">The new resolution.</param>
    public ChangeResolutionResult(Dpi new_resolution)
    {
        // A result that carries a resolution always counts as a modification.
        ImageModified = true;
        NewResolution = new_resolution;
    }

    /// <summary>
    /// Specifies whether the image was modified.
    /// </summary>
    /// <value><c>true</c> if [image modified]; otherwise, <c>false</c>.</value>
    public bool ImageModified { get; }

    /// <summary>
    /// Gets the new Dpi image resolution.
    /// </summary>
    /// <value>The new resolution.</value>
    public Dpi? NewResolution { get; }
}
