/*
 * Exception for a failed import render that also records the name of the file involved. The name
 * is empty when the exception is built with no arguments.
 */
namespace PriraTor.Core.Documents.ImportRendering;

public class ImportRenderException : Exception
{
    public string FileName { get; }

    public ImportRenderException()
    {
        FileName = string.Empty;
    }

    public ImportRenderException(string file_name)
    {
        FileName = file_name;
    }

    public ImportRenderException(string file_name, string message) : base(message)
    {
        FileName = file_name;
    }

    public ImportRenderException(string file_name, string message, Exception inner) : base(message, inner)
    {
        FileName = file_name;
    }
}
