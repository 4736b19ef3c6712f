namespace Drarivan.Common.Net
{
	/// <summary>The about box the engines' components show: the component's name and version.</summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		public AboutBox()
		{
			var assembly = System.Reflection.Assembly.GetCallingAssembly().GetName();
			Text = "About " + assembly.Name;
			Controls.Add(new System.Windows.Forms.Label { Text = assembly.Name + " " + assembly.Version, AutoSize = true, Left = 12, Top = 12 });
			Controls.Add(_copyright);
		}

		private readonly System.Windows.Forms.Label _copyright = new System.Windows.Forms.Label { AutoSize = true, Left = 12, Top = 36 };

		/// <summary>Shows the given copyright line under the name.</summary>
		public void ChangeCopyright(string copyright)
		{
			_copyright.Text = copyright;
		}
	}
}
