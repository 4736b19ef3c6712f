/*
 * Lists AccountRight jobs in a search grid and shows their hierarchy. Each row's job number is
 * indented by the job's level, and header jobs are shown in bold and cannot be selected. The level
 * is the length of the job number after its trailing zeros are removed.
 */
using PriraTor.Connectors.MyobAccountRight.Library;

using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.MyobAccountRight.Forms
{
    internal partial class JobSearch_Form : BaseSearch_Form
    {
        private const string NAME_FIELD = "Name";
        private const string NUMBER_FIELD = "Number";
        private const string CONTACT_FIELD = "Contact";
        private const string DESCRIPTION_FIELD = "Description";

        public JobSearch_Form()
        {
            InitializeComponent();
        }

        public override string[] DisplayMembers
        {
            get
            {
                return new string[] { NUMBER_FIELD, NAME_FIELD, CONTACT_FIELD, DESCRIPTION_FIELD };
            }
        }

        private static int GetJobLevel(Job job)
        {
            if (job == null)
            {
                return 0;
            }
            // For example, number "1200" trims to "12", which gives level 2.
            var result = job.Number.ToString().TrimEnd('0').Length;
            return result;
        }

        private static bool IsJobHeader(Job job)
        {
            if (job == null)
            {
                return false;
            }
            return job.IsHeader.GetValueOrDefault(false);
        }

        protected override void ItemAddedToGrid(object item, DataGridViewRow row)
        {
            // The cast assumes every item the base form adds to the grid is a Job.
            var job_item = item as Job;
            if (job_item.ParentJob != null)
            {
                // A level-2 job gets (2-1)*4 = 4 spaces, and a level-1 child gets none; only the
                // displayed cell text changes.
                var indent = new string(' ', (GetJobLevel(job_item) - 1) * 4);
                row.Cells[NUMBER_FIELD].Value = indent + job_item.Number;
            }
            if (IsJobHeader(job_item))
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Each cell gets a bold copy of the row's inherited font, so the whole header
                    // row appears in bold.
                    cell.Style.Font = new System.Drawing.Font(row.InheritedStyle.Font, System.Drawing.FontStyle.Bold);
                }
            }
        }

        protected override bool CanSelectItem(object item)
        {
            // Only non-header jobs can be selected, because headers group other jobs.
            return IsJobHeader((Job)item) == false;
        }
    }
}
