namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
	public enum PriraTorServerUploadType : int
	{ 
		Route = 0,
		DocumentQueue = 1
	}
}
