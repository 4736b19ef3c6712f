/*
 * Output directory, image base filename and base number entered by the user at a prompt.
 */
namespace PriraTor.Core.Jobs.Contexts
{
    public class UserPromptedJobOutputValues
    {
        public string OutputDirectory { get; set; }

        public string ImageBaseFilename { get; set; }

        public int ImageBaseNumber { get; set; }
    }
}
