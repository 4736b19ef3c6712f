/*
 * The kind of upload target. DocumentQueueUpload is another name for DocumentQueue, and both have
 * the value 1.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum PriraTorServerUploadType : int
	{ 
		Route = 0,
		DocumentQueue = 1,
		// The server upload stage's (056) name for an upload to a document queue.
		DocumentQueueUpload = DocumentQueue
	}
}
