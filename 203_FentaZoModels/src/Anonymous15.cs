namespace FentaZo.Models
{
    /// <summary>
    /// Component settings that a field model is layered on (written for the build: the generated model was not
    /// shipped; nothing reads its members).
    /// </summary>
    public class Anonymous15
    {
    }
}
