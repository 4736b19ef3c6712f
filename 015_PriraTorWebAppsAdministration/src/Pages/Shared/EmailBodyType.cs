namespace PriraTor.WebApps.Administration.Pages.Shared
{
	public enum EmailBodyType : int
	{ 
		EmailContent = 0, 
		EmailTemplate = 1, 
		EmailFile = 2
	}
}
