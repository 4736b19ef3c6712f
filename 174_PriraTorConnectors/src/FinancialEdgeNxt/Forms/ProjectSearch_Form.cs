/*
 * Sets up the base search form for projects with one string criterion on project ID and six result
 * columns. It also manages a component container that the constructor creates and Dispose
 * releases.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
    internal class ProjectSearch_Form : BaseSearch_Form
    {
        private System.ComponentModel.IContainer components;

        protected override IList<SearchField> SearchFields => new List<SearchField>() { new SearchField("ProjectId", "Project ID", FieldDataTypes.String) };

        /// <summary>
        /// Built anew on every read; each entry pairs a result property name with its column
        /// heading.
        /// </summary>
        protected override IList<DisplayMember> DisplayMembers => new List<DisplayMember>() 
                            { 
                                new DisplayMember("ProjectId", "Project ID"),
                                new DisplayMember("Description", "Description"), 
                                new DisplayMember("UiDefinedId", "UI Project ID"),
                                new DisplayMember("Department", "Department"),
                                new DisplayMember("Location", "Location"),
                                new DisplayMember("Status", "Status"),
                                };

        
        public ProjectSearch_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Releases the container only when disposing is true, then lets the base form free its own
        /// resources.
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
