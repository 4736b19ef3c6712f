using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
	internal class VendorSearch_Form : BaseSearch_Form
	{
        #region Controls

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
        #region client

        private SkyApi.AccountsPayableClient _accountsPayableApi;

        public VendorSearch_Form()
        {
            InitializeComponent();
        }

        public DialogResult ShowDialog(Sdk.Client.IContext context, SkyApi.AccountsPayableClient accounts_payable_api, Sdk.Client.ISetting form_position, IntPtr owner_handle, string title, SearchDelegate search_handler, bool allow_refresh, IEnumerable<object> initial_search_results, out Blackbaud.SkyApi.AccountsPayable.VendorSummary selection)
        {
            _accountsPayableApi = accounts_payable_api;  
            ShowAddButton = true;  
            return ShowDialog(context, form_position, owner_handle, title, search_handler, allow_refresh, initial_search_results, out selection);
        }
        #endregion

        protected override IList<SearchField> SearchFields => new List<SearchField>() { new SearchField("VendorName", "Vendor Name", FieldDataTypes.String) };

        protected override IList<DisplayMember> DisplayMembers => new List<DisplayMember>()
                                                                            {
                                                                                new DisplayMember("VendorName", "Name"),
                                                                                new DisplayMember("CustomerNumber", "Customer Number"),
                                                                                new DisplayMember("UiDefinedId", "Vendor ID"),
                                                                                new DisplayMember("BalanceDue", "Balance Due")                                                
                                                                            };

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
            Text = "SupplierSearch_Form";
        }

        protected override void OnAddButtonClick()
        {
            this.UseWaitCursor = true;
            this.Enabled = false;
            try
            {
                using (var form = new AddVendor_Form())
                {
                    int vendor_id;
                    if (form.ShowDialog(Context, _accountsPayableApi, this.Handle, out vendor_id) == DialogResult.OK)
                    {
                        //  The displayed vendor won't have all required information
                        //  until it's fetched again. So we are going
                        //  to perform a search, and retrieve the exact vendor that was added.
                        Context.Logger.LogInformation($"Getting vendor summary by id: {vendor_id}");
                        var vendor = _accountsPayableApi.GetVendorAsync(vendor_id).GetAwaiter().GetResult();
                        var response = _accountsPayableApi.ListVendorsAsync(null, 1, vendor.VendorName, null, vendor.UiDefinedId).GetAwaiter().GetResult();
                        if (response.Count > 0)
                            AppendSearchResultAndSelect(response.Value[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                Context.Logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                this.UseWaitCursor = false;
                this.Enabled = true;
            }
        }   
    }
}
