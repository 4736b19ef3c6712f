// Missing from the shipped part: the settings form the ribbon's settings button opens, in its plainest
// form: the server address and application key, a connection test and Save.
using System;
using System.Windows.Forms;
using OutlookAddIn.Models;
using OutlookAddIn.Services;

namespace OutlookAddIn
{
    public class FormSettings : Form
    {
        private readonly SettingsModel _settings;
        private readonly TextBox _serverUrl = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox _applicationId = new TextBox { Dock = DockStyle.Top };

        public FormSettings(SettingsModel settings)
        {
            _settings = settings;
            Text = "PriraTor WebApps Settings";
            Width = 420;
            Height = 200;

            _serverUrl.Text = settings.ServerUrl;
            _applicationId.Text = settings.ApplicationId;

            var test = new Button { Text = "Test Connection", Dock = DockStyle.Bottom };
            test.Click += async (s, e) => await SettingsService.TestConnectionSettings(_serverUrl.Text, _applicationId.Text);
            var save = new Button { Text = "Save", Dock = DockStyle.Bottom };
            save.Click += (s, e) =>
            {
                _settings.ServerUrl = _serverUrl.Text;
                _settings.ApplicationId = _applicationId.Text;
                SettingsService.SaveSettings(_settings);
                Close();
            };

            Controls.Add(_applicationId);
            Controls.Add(new Label { Text = "Application key", Dock = DockStyle.Top });
            Controls.Add(_serverUrl);
            Controls.Add(new Label { Text = "Server URL", Dock = DockStyle.Top });
            Controls.Add(test);
            Controls.Add(save);
        }
    }
}
