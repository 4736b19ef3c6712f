namespace PriraTor.Connectors.Sdk.UI
{
	/// <summary>
	/// Most-used SDK icons for the CustomMessageBoxDialog
	/// </summary>
	public enum CustomMessageBoxIcons
	{
		/// <summary>
		/// Same numbers as the WPF CustomMessageBoxIcons; Default at -1 cannot collide with any
		/// icon value.
		/// </summary>
		DefaultIcon = -1,

		CriticalIcon = 16,

		QuestionIcon = 32,

		ExclamationIcon = 48,

		InformationIcon = 64
		}
}
