/*
 * Frontend result subclass that carries a single comments string.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class CommentsFrontendResult : FrontendResult
{
    public string Comments { get; set; }
}
