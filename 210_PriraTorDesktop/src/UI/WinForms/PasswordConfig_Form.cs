/*
 * Lets the user pick, for each of five modules (job, KFI, upload, routing, audit reporting), no
 * password, the admin password, or a separate password, and change the admin password itself.
 * ShowPasswordConfig sets the title and hands LoadSettings to ShowOIDialog, and LoadSettings maps
 * the stored passwords and ModuleState flags onto the radio buttons. The Change buttons write a
 * new SecretSetting into _appContext.AppConfig as soon as the password dialog returns OK, apart
 * from the OK button. OK then runs SaveSettings, which clears passwords that are no longer
 * separate, rebuilds ModuleState from the Use Admin buttons and saves the settings.
 */
using System;
using System.Windows.Forms;

using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms
{
	internal partial class PasswordConfig_Form : FenveTia
	{
		public PasswordConfig_Form(
			PriraTor.Core.Common.AppContext app_context,
			ILogger logger)
			: base( app_context, logger )
		{
			InitializeComponent();
		}

		#region Events

		/// <summary>
		/// Loops until the dialog is cancelled or gives a password that passes the blank check.
		/// Cancelling returns before the assignment, so AdminPassword stays as it was.
		/// </summary>
		private void Admin_Change_Button_Click(
			object sender,
			EventArgs e)
		{
			var user = new UserIdentity {Name = "Admin"};

			while ( true )
			{
				if ( !ChangePassword( user ) )
					return;

				// A blank admin password is refused only while local or LDAP login is on.
				// Otherwise an empty string is stored.
				if ( string.IsNullOrEmpty( user.Password ) && ( _appContext.AppConfig.LocalLogin || _appContext.AppConfig.LDAPLogin ) )
				{
					LoggingNotification.LogWarningAndShowUser( @"The Admin password must not be blank if you are running with Local Login or LDAP Login. Please set a password for the Admin account.", @"Cannot be Blank" );
					continue;
				}

				break;
			}

			_appContext.AppConfig.AdminPassword = new SecretSetting( user.Password );
		}

		/// <summary>
		/// Each module handler follows one pattern: nothing is written on cancel, and a blank
		/// password is stored as given, with no blank check.
		/// </summary>
		private void Reporting_Change_Button_Click(
			object sender,
			EventArgs e)
		{
			var user = new UserIdentity {Name = "Reporting User"};

			if ( ChangePassword( user ) )
				_appContext.AppConfig.ReportingPassword = new SecretSetting( user.Password );
		}

		/// <summary>
		/// The job group's password is kept in ScanPassword.
		/// </summary>
		private void Job_Change_Button_Click(
			object sender,
			EventArgs e)
		{
			var user = new UserIdentity {Name = "Job User"};

			if ( ChangePassword( user ) )
				_appContext.AppConfig.ScanPassword = new SecretSetting( user.Password );
		}

		private void KFI_Change_Button_Click(
			object sender,
			EventArgs e)
		{
			var user = new UserIdentity {Name = "KFI User"};

			if ( ChangePassword( user ) )
				_appContext.AppConfig.KfiPassword = new SecretSetting( user.Password );
		}

		private void Routing_Change_Button_Click(
			object sender,
			EventArgs e)
		{
			var user = new UserIdentity {Name = "Routing User"};

			if ( ChangePassword( user ) )
				_appContext.AppConfig.RoutingPassword = new SecretSetting(user.Password );
		}

		private void Upload_Change_Button_Click(
			object sender,
			EventArgs e)
		{
			var user = new UserIdentity {Name = "Upload User"};

			if ( ChangePassword( user ) )
				_appContext.AppConfig.UploadPassword = new SecretSetting( user.Password );
		}

		/// <summary>
		/// Callers build the UserIdentity and read its Password afterwards. The dialog is disposed
		/// whether or not the result is OK, and only DialogResult.OK counts as success.
		/// </summary>
		private bool ChangePassword(
			UserIdentity user)
		{
			using ( var pass_dialog = new Password_Dialog( _appContext, _logger ) ) 
				return pass_dialog.ChangePassword( this, user, @"Enter Current Password", @"Enter New Password" ) == DialogResult.OK;
		}

		#endregion Events

		/// <summary>
		/// Every list must keep the order None, Admin, Separate, because SetPasswordOptions reaches
		/// its buttons by index 0, 1 and 2. Always returns true.
		/// </summary>
		private bool LoadSettings()
		{
			var j = new System.Collections.Generic.List<RadioButton>( 3 )
			{
				Job_None_RadioButton,
				Job_Admin_RadioButton,
				Job_Separate_RadioButton
			};

			var u = new System.Collections.Generic.List<RadioButton>( 3 )
			{
				KFI_None_RadioButton,
				KFI_Admin_RadioButton,
				KFI_Separate_RadioButton
			};

			var uw = new System.Collections.Generic.List<RadioButton>( 3 )
			{
				Upload_None_RadioButton,
				Upload_Admin_RadioButton,
				Upload_Separate_RadioButton
			};

			var ra = new System.Collections.Generic.List<RadioButton>( 3 )
			{
				Routing_None_RadioButton,
				Routing_Admin_RadioButton,
				Routing_Separate_RadioButton
			};

			var au = new System.Collections.Generic.List<RadioButton>( 3 )
			{
				Reporting_None_RadioButton,
				Reporting_Admin_RadioButton,
				Reporting_Separate_RadioButton
			};

			// Each call tests one flag of ModuleState. For example, if ScanBatches is set, Use
			// Admin is checked even when ScanPassword is not empty.
			SetPasswordOptions( (string)_appContext.AppConfig.ScanPassword, ( _appContext.AppConfig.ModuleState & ModulePasswordState.ScanBatches ) == ModulePasswordState.ScanBatches, j, Job_Change_Button );
			SetPasswordOptions( (string)_appContext.AppConfig.KfiPassword, ( _appContext.AppConfig.ModuleState & ModulePasswordState.ExtractKeyfields ) == ModulePasswordState.ExtractKeyfields, u, KFI_Change_Button );
			SetPasswordOptions( (string)_appContext.AppConfig.UploadPassword, ( _appContext.AppConfig.ModuleState & ModulePasswordState.UploadBatches ) == ModulePasswordState.UploadBatches, uw, Upload_Change_Button );
			SetPasswordOptions( (string)_appContext.AppConfig.RoutingPassword, ( _appContext.AppConfig.ModuleState & ModulePasswordState.RouteBatches ) == ModulePasswordState.RouteBatches, ra, Routing_Change_Button );
			SetPasswordOptions( (string)_appContext.AppConfig.ReportingPassword, ( _appContext.AppConfig.ModuleState & ModulePasswordState.AuditReporting ) == ModulePasswordState.AuditReporting, au, Reporting_Change_Button );

			return true;
		}

		/// <summary>
		/// Runs only from the OK button. Passwords set through the Change buttons are already in
		/// AppConfig by the time it runs.
		/// </summary>
		private void SaveSettings()
		{
			var m = ModulePasswordState.None;
			var e = SecretSetting.Empty;

			// Update the password strings to empty if the password mode is no longer
			// separate.

			if ( Job_Separate_RadioButton.Checked == false )
				_appContext.AppConfig.ScanPassword = e;

			if ( KFI_Separate_RadioButton.Checked == false )
				_appContext.AppConfig.KfiPassword = e;

			if ( Upload_Separate_RadioButton.Checked == false )
				_appContext.AppConfig.UploadPassword = e;

			if ( Routing_Separate_RadioButton.Checked == false )
				_appContext.AppConfig.RoutingPassword = e;

			if ( Reporting_Separate_RadioButton.Checked == false )
				_appContext.AppConfig.ReportingPassword = e;

			// Only Use Admin sets a module's flag. None and Separate both leave it clear and
			// differ only in whether the password above was emptied. Example: Job and KFI on Use
			// Admin give m = ScanBatches | ExtractKeyfields.
			m |= Job_Admin_RadioButton.Checked
					 ? ModulePasswordState.ScanBatches
					 : ModulePasswordState.None;

			m |= KFI_Admin_RadioButton.Checked
					 ? ModulePasswordState.ExtractKeyfields
					 : ModulePasswordState.None;

			m |= Upload_Admin_RadioButton.Checked
					 ? ModulePasswordState.UploadBatches
					 : ModulePasswordState.None;

			m |= Routing_Admin_RadioButton.Checked
					 ? ModulePasswordState.RouteBatches
					 : ModulePasswordState.None;

			m |= Reporting_Admin_RadioButton.Checked
					 ? ModulePasswordState.AuditReporting
					 : ModulePasswordState.None;

			// This replaces ModuleState as a whole, so flags for modules not shown on this form
			// end up cleared.
			_appContext.AppConfig.ModuleState = m;

			// Save the application settings to reflect the changes.
            SettingsUtil.SerialiseAndSaveAppSettings( _appContext, _logger );
		}

		/// <summary>
		/// Priority order: admin flag first, then an empty password gives None, and any other
		/// password gives Separate.
		/// </summary>
		private static void SetPasswordOptions(
			string current_password,
			bool use_admin_password,
			System.Collections.Generic.List<RadioButton> option_group,
			Button password_button )
		{
			if ( use_admin_password )
			{
				option_group[1].Checked = true;
			}
			else
			{
				if ( string.IsNullOrEmpty( current_password ) )
					option_group[0].Checked = true;
				else
					option_group[2].Checked = true;
			}

			// Setting Checked above can also fire the Separate CheckedChanged handler, which sets
			// the same Enabled value.
			password_button.Enabled = option_group[2].Checked;
		}

		/// <summary>
		/// The title is set here, overriding the one from the designer.
		/// </summary>
		public DialogResult ShowPasswordConfig(
			IWin32Window owner )
		{
			Text = ApplicationInstance.ApplicationInfo.ApplicationName + @" - Password Configuration";
			return ShowOIDialog( owner, LoadSettings );
		}

		/// <summary>
		/// The designer gives this button DialogResult.OK, so the form closes after this handler
		/// has saved.
		/// </summary>
		private void OK_Button_Click(
			object sender,
			EventArgs e)
		{
			SaveSettings();
		}

		/// <summary>
		/// This fires both when the button becomes checked and when it is unchecked, so the Change
		/// button is enabled only while Separate is selected.
		/// </summary>
		private void Job_Separate_RadioButton_CheckedChanged(
			object sender,
			EventArgs e)
		{
			Job_Change_Button.Enabled = Job_Separate_RadioButton.Checked;
		}

		private void KFI_Separate_RadioButton_CheckedChanged(
			object sender,
			EventArgs e)
		{
			KFI_Change_Button.Enabled = KFI_Separate_RadioButton.Checked;
		}

		private void Upload_Separate_RadioButton_CheckedChanged(
			object sender,
			EventArgs e)
		{
			Upload_Change_Button.Enabled = Upload_Separate_RadioButton.Checked;
		}

		private void Routing_Separate_RadioButton_CheckedChanged(
			object sender,
			EventArgs e)
		{
			Routing_Change_Button.Enabled = Routing_Separate_RadioButton.Checked;
		}

		private void Reporting_Separate_RadioButton_CheckedChanged(
			object sender,
			EventArgs e)
		{
			Reporting_Change_Button.Enabled = Reporting_Separate_RadioButton.Checked;
		}
	}
}
