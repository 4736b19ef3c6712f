/*
 * Icon choices where Default is -1 and the others are multiples of 16.
 */
namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox
{
	internal enum CustomMessageBoxIcons
	{
		Default = -1,

		Critical = 16,

		Question = 32,

		Exclamation = 48,

		Information = 64
		}
}
