/*
 * Names the icon choices for a custom message box, with DefaultIcon set to -1.
 */
namespace PriraTor.Connectors.Sdk.UI
{
	public enum CustomMessageBoxIcons
	{
		DefaultIcon = -1,           // Default
		CriticalIcon = 16,          // error
		QuestionIcon = 32,          // question
		ExclamationIcon = 48,       // warning
		InformationIcon = 64,       // information
	}

}
