namespace FentaZo.Models
{
    /// <summary>
    /// SignatureLabelSet (written for the build: the generated model was not shipped; a form model carries it and nothing reads its members).
    /// </summary>
    public class SignatureLabelSet
    {
    }
}
