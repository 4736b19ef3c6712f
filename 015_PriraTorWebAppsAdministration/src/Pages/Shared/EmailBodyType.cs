namespace PriraTor.WebApps.Administration.Pages.Shared
{
	public enum EmailBodyType : int
	{ 
		EmailContent = 0, 
		EmailTemplate = 1, 
		EmailFile = 2,
		// The default the legacy forms notifications (017) fall back to: the body set up in the
		// email settings. A new value, as none of the above names it.
		EmailSettings = 3
	}
}
