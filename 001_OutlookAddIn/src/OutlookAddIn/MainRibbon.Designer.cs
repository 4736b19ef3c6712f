namespace OutlookAddIn {
    partial class MainRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase {

        private System.ComponentModel.IContainer components = null;

        public MainRibbon()
            : base(Globals.Factory.GetRibbonFactory()) {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tabMain = this.Factory.CreateRibbonTab();
            this.group2 = this.Factory.CreateRibbonGroup();
            this.dropDownPage = this.Factory.CreateRibbonDropDown();
            this.group3 = this.Factory.CreateRibbonGroup();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.buttonSendWebApps = this.Factory.CreateRibbonButton();
            this.buttonLaunchWebApps = this.Factory.CreateRibbonButton();
            this.buttonSettings = this.Factory.CreateRibbonButton();
            this.tabMain.SuspendLayout();
            this.group2.SuspendLayout();
            this.group3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabMain
            // 
            this.tabMain.Groups.Add(this.group2);
            this.tabMain.Groups.Add(this.group3);
            this.tabMain.Label = "PriraTor WebApps";
            this.tabMain.Name = "tabMain";
            // 
            // group2
            // 
            this.group2.Items.Add(this.buttonSendWebApps);
            this.group2.Items.Add(this.dropDownPage);
            this.group2.Items.Add(this.buttonLaunchWebApps);
            this.group2.Label = "Actions";
            this.group2.Name = "group2";
            // 
            // dropDownPage
            // 
            this.dropDownPage.Label = "Page";
            this.dropDownPage.Name = "dropDownPage";
            this.dropDownPage.ShowItemImage = false;
            // 
            // group3
            // 
            this.group3.Items.Add(this.buttonSettings);
            this.group3.Label = "Config";
            this.group3.Name = "group3";
            // 
            // buttonSendWebApps
            // 
            this.buttonSendWebApps.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonSendWebApps.Image = global::OutlookAddIn.Properties.Resources.Upload;
            this.buttonSendWebApps.Label = "Send to WebApps";
            this.buttonSendWebApps.Name = "buttonSendWebApps";
            this.buttonSendWebApps.ShowImage = true;
            this.buttonSendWebApps.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonSendWebApps_Click);
            // 
            // buttonLaunchWebApps
            // 
            this.buttonLaunchWebApps.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonLaunchWebApps.Image = global::OutlookAddIn.Properties.Resources.WebBrowser;
            this.buttonLaunchWebApps.Label = "Open WebApps";
            this.buttonLaunchWebApps.Name = "buttonLaunchWebApps";
            this.buttonLaunchWebApps.ShowImage = true;
            this.buttonLaunchWebApps.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonLaunchWebApps_Click);
            // 
            // buttonSettings
            // 
            this.buttonSettings.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonSettings.Image = global::OutlookAddIn.Properties.Resources.Settings;
            this.buttonSettings.Label = "Edit Settings";
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.ShowImage = true;
            this.buttonSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonSettings_Click);
            // 
            // MainRibbon
            // 
            this.Name = "MainRibbon";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tabMain);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.MainRibbon_Load);
            this.tabMain.ResumeLayout(false);
            this.tabMain.PerformLayout();
            this.group2.ResumeLayout(false);
            this.group2.PerformLayout();
            this.group3.ResumeLayout(false);
            this.group3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Microsoft.Office.Tools.Ribbon.RibbonTab tabMain;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group2;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group3;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown dropDownPage;
        private System.Windows.Forms.Timer timer1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonSendWebApps;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonLaunchWebApps;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonSettings;
    }
}
