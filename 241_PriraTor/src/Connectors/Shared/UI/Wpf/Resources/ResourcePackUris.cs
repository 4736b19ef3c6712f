/*
 * Builds WPF pack URIs for the icon and image resources compiled into the executing assembly.
 */
using System;
using System.Reflection;

namespace PriraTor.Connectors.Shared.UI.Wpf.Resources
{
	internal static class ResourcePackUris
	{
		public static Uri PriraTorIcon => GeneratePackUri("/Wpf/Resources/PriraTor.ico");
		public static Uri CriticalImage => GeneratePackUri("/Wpf/Resources/Critical.png");
		public static Uri ExclamationImage => GeneratePackUri("/Wpf/Resources/Exclamation.png");
		public static Uri InformationImage => GeneratePackUri("/Wpf/Resources/Information.png");
		public static Uri QuestionImage => GeneratePackUri("/Wpf/Resources/Question.png");

		private static Uri GeneratePackUri(string resource_path)
		{
			var assembly_name = Assembly.GetExecutingAssembly().GetName().Name;
			// Create the pack URI for the embedded resource
			return new Uri($"pack://application:,,,/{assembly_name};component{resource_path}");
		}
	}
}
