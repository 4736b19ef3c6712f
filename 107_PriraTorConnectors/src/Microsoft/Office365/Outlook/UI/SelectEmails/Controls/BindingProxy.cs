/*
 * A Freezable that holds one object in its Data dependency property; as a Freezable placed in
 * resources it can take part in bindings even where the visual tree offers no DataContext.
 */
using System.Windows;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Controls
{
	public class BindingProxy : Freezable
	{
		#region Overrides of Freezable

		protected override Freezable CreateInstanceCore()
		{
			return new BindingProxy();
		}
		#endregion

		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

		public object Data
		{
			get { return GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}
	}
}
