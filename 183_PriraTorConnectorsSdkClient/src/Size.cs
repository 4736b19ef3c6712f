namespace PriraTor.Connectors.Sdk.Client
{
    /// <summary>
    /// A size in pixels (written for the build: the window-positioner interfaces name it in a using alias).
    /// </summary>
    public readonly record struct Size(int Width, int Height);
}
