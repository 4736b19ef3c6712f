/*
 * The source of an email body: set content, a template, a file, or the email settings. Basic,
 * TextOrHtmlBody and Html all equal EmailContent (0), and Template equals EmailTemplate (1), so
 * each alias reads back as that shared value.
 */
namespace PriraTor.WebApps.Administration.Pages.Shared
{
	public enum EmailBodyType : int
	{ 
		EmailContent = 0, 
		EmailTemplate = 1, 
		EmailFile = 2,
		// The default the legacy forms notifications (017) fall back to: the body set up in the
		// email settings. A new value, as none of the above names it.
		EmailSettings = 3,
		// The forms e-mail output's and notifier's (051) names for set content and a template, and
		// the report e-mail's (080) name for set content.
		Basic = EmailContent,
		TextOrHtmlBody = EmailContent,
		Html = EmailContent,
		Template = EmailTemplate
	}
}
