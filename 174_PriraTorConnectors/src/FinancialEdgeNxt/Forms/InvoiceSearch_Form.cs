/*
 * Sets up the base search form for accounts-payable invoices, with one string criterion on vendor
 * name and result columns taken from a caller-chosen list or, when none is set, a fixed default
 * set. Two static methods return the full column catalogue and the default subset, so a caller can
 * offer choices from the first and assign them to CustomDisplayMembers. The form also owns a
 * component container that it creates at construction and releases on dispose.
 */
using Blackbaud.SkyApi.AccountsPayable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
    internal class InvoiceSearch_Form : BaseSearch_Form
    {
        private System.ComponentModel.IContainer components;
        protected override IList<SearchField> SearchFields => new List<SearchField>() { new SearchField("VendorName", "Vendor Name", FieldDataTypes.String) };

        /// <summary>
        /// Read on each access, so assigning CustomDisplayMembers later changes the columns from
        /// then on. A null value falls back to the five defaults, while an empty list is used as it
        /// is.
        /// </summary>
        protected override IList<DisplayMember> DisplayMembers => CustomDisplayMembers ?? GetDefaultDisplayMembers();

        /// <summary>
        /// Null until set; a non-null list replaces the default columns entirely.
        /// </summary>
        public IList<DisplayMember> CustomDisplayMembers { get; set; }

        /// <summary>
        /// Returns a new array on each call, covering all sixteen invoice properties. Because it is
        /// an array, Add or Remove on the returned IList throws NotSupportedException, so copy it
        /// into a List before editing it.
        /// </summary>
        public static IList<DisplayMember> GetAvailableDisplayMembers()
        {
            return new DisplayMember[]
            {
                new DisplayMember("Age", "Age"),
                new DisplayMember("Amount", "Amount"),
                new DisplayMember("AmountDue", "Amount Due"),
                new DisplayMember("Balance", "Balance"),
                new DisplayMember("Description", "Description"),
                new DisplayMember("InvoiceDate", "Invoice Date"),
                new DisplayMember("InvoiceNumber", "Invoice Number"),
                new DisplayMember("InvoiceId", "Invoice ID"),
                new DisplayMember("IsPastDue", "Is Past Due"),
                new DisplayMember("PaymentMethod", "Payment Method"),
                new DisplayMember("PostStatus", "Post Status"),
                new DisplayMember("PurchaseOrderNumber", "Purchase Order Number"),
                new DisplayMember("Status", "Status"),
                new DisplayMember("VendorId", "Vendor ID"),
                new DisplayMember("VendorName", "Vendor Name"),
                new DisplayMember("VendorStatus", "Vendor Status"),
            };
        }
        /// <summary>
        /// Returns a new five-entry array on each call, with property names and headings identical
        /// to the matching entries in the available list.
        /// </summary>
        public static IList<DisplayMember> GetDefaultDisplayMembers()
        {
            return new DisplayMember[]
            {
                new DisplayMember("InvoiceId", "Invoice ID"),
                new DisplayMember("InvoiceNumber", "Invoice Number"),
                new DisplayMember("VendorId", "Vendor ID"),
                new DisplayMember("VendorName", "Vendor Name"),
                new DisplayMember("Description", "Description"),
            };
        }


        public InvoiceSearch_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the container only on explicit disposal, not during finalization, and then runs
        /// the base form's cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "SupplierSearch_Form";
        }
    }
}
