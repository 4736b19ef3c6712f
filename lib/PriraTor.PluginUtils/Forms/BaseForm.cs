// PriraTor.PluginUtils: shared helpers of the older plug-ins; follows 153 ValsaRo's own copy of this class.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PriraTor.PluginUtils.Common;
using PriraTor.PluginUtils.Core;

namespace PriraTor.PluginUtils.Forms
{
	/// <summary>
	/// Base window for the plugin's dialogs: it restores saved form settings when first shown and
	/// saves them when closing.
	/// </summary>
	public class BaseForm : Form
	{
		protected readonly PluginSettings PluginSettings;
		protected readonly PluginLogger PluginLogger;

		/// <summary>
		/// Store used to load and save this form's settings. It defaults to the plugin-wide store,
		/// and derived forms may change it before the form is shown.
		/// </summary>
		protected SettingStores SettingsStore { get; set; }

		/// <summary>The logger under the name the plug-ins' forms use.</summary>
		protected PluginLogger _pluginLogger => PluginLogger;

		/// <summary>For the designer: a form made so has no settings store or logger, and loads and saves nothing.</summary>
		protected BaseForm()
		{
			PluginSettings = null!;
			PluginLogger = null!;
			InitializeComponent();
		}

		public BaseForm(PluginSettings settings, PluginLogger logger)
		{
			PluginSettings = settings;
			PluginLogger = logger;
			SettingsStore = SettingStores.PluginGlobal;

			InitializeComponent();
		}

		/// <summary>
		/// Settings are loaded on first show rather than in the constructor, so the derived form's
		/// controls already exist. Failures are logged and swallowed so the dialog still opens.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			if (!DesignMode && PluginSettings != null)
			{
				try
				{
					PluginLogger.LogInfoDetail("OnShown: Form={0}", Name);
					PluginSettings.LoadFormSettings(SettingsStore, this);
				}
				catch (Exception exception)
				{
					PluginLogger.LogException(exception);
				}
			}
			base.OnShown(e);
		}

		/// <summary>
		/// Settings are saved before base.OnClosing runs. A failed save is only logged and never
		/// stops the close.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (!DesignMode && PluginSettings != null)
			{
				try
				{
					PluginLogger.LogInfoDetail("OnClosing: Form={0}", Name);
					PluginSettings.SaveFormSettings(SettingsStore, this);
				}
				catch (Exception exception)
				{
					PluginLogger.LogException(exception);
				}
			}

			base.OnClosing(e);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			//BaseForm
			//
			ClientSize = new System.Drawing.Size(284, 262);
			Name = "BaseForm";
			this.ResumeLayout(false);

		}
	}
}
