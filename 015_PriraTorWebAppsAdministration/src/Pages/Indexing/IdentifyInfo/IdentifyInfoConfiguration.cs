/*
 * An empty abstract base for detection settings. Its XmlInclude list names the four subclasses
 * XmlSerializer may meet behind a base-typed property.
 */
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Pages.Indexing.IdentifyInfo
{
	[XmlInclude(typeof(IdentifyAzureAiLanguageConfiguration))]
	[XmlInclude(typeof(IdentifyPresidioConfiguration))]
	[XmlInclude(typeof(IdentifyCreditCardConfiguration))]
	[XmlInclude(typeof(IdentifyTextConfiguration))]
	public abstract class IdentifyInfoConfiguration
	{
	
	}
}
