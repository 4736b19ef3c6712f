// Missing from the shipped part: the add-in class that Globals, Ribbon and the services name
// (ThisAddIn.Settings, Globals.ThisAddIn.Application), in its plainest form.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using OutlookAddIn.Models;
using OutlookAddIn.Services;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddIn
{
    public partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        internal Outlook.Application Application;

        /// <summary>The settings read from the settings file at startup; the ribbon and forms change and save them.</summary>
        public static SettingsModel Settings { get; private set; }

        public ThisAddIn(Microsoft.Office.Tools.Outlook.Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        public override void Initialize()
        {
            base.Initialize();
            Application = GetHostItem<Outlook.Application>(typeof(Outlook.Application), "Application");
            Globals.ThisAddIn = this;
            Startup += ThisAddIn_Startup;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Settings = SettingsService.GetSettings();
            // A settings file that never stored a page list reads back without one.
            if (Settings.AvailablePages == null)
                Settings.AvailablePages = new List<RiaPage>();
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }
    }

    internal sealed partial class Globals
    {
        private static ThisAddIn _ThisAddIn;
    }

    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : base(factory)
        {
        }
    }
}
