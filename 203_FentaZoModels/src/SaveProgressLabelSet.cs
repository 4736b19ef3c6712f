namespace FentaZo.Models
{
    /// <summary>
    /// SaveProgressLabelSet (written for the build: the generated model was not shipped; a form model carries it and nothing reads its members).
    /// </summary>
    public class SaveProgressLabelSet
    {
    }
}
