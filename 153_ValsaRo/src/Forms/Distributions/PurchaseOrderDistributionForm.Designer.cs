namespace ValsaRo.Forms.Distributions
{
    partial class PurchaseOrderDistributionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvPurchaseOrders = new System.Windows.Forms.DataGridView();
            this.PONumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Account = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnitCost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GstCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BackCharges = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ETSCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ETSAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreditReqAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPurchaseOrders)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvPurchaseOrders
            // 
            this.dgvPurchaseOrders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPurchaseOrders.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PONumber,
            this.TP,
            this.Description,
            this.Account,
            this.UnitCost,
            this.GstCode,
            this.BackCharges,
            this.ETSCode,
            this.ETSAmount,
            this.CreditReqAmount});
            this.dgvPurchaseOrders.Location = new System.Drawing.Point(12, 208);
            this.dgvPurchaseOrders.Name = "dgvPurchaseOrders";
            this.dgvPurchaseOrders.RowTemplate.Height = 24;
            this.dgvPurchaseOrders.Size = new System.Drawing.Size(684, 229);
            this.dgvPurchaseOrders.TabIndex = 0;
            this.dgvPurchaseOrders.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvPurchaseOrders_CellValidating);
            // 
            // PONumber
            // 
            this.PONumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.PONumber.HeaderText = "P/O #";
            this.PONumber.MaxInputLength = 15;
            this.PONumber.Name = "PONumber";
            this.PONumber.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.PONumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.PONumber.ToolTipText = "Purchase Order Number";
            // 
            // TP
            // 
            this.TP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.TP.HeaderText = "TP";
            this.TP.MaxInputLength = 1;
            this.TP.Name = "TP";
            this.TP.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.TP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.TP.ToolTipText = "Cost Type";
            this.TP.Width = 30;
            // 
            // Description
            // 
            this.Description.HeaderText = "Description";
            this.Description.MaxInputLength = 30;
            this.Description.Name = "Description";
            this.Description.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Description.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Description.ToolTipText = "Description";
            // 
            // Account
            // 
            this.Account.HeaderText = "Account";
            this.Account.MaxInputLength = 15;
            this.Account.Name = "Account";
            this.Account.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Account.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Account.ToolTipText = "Expense Account";
            // 
            // UnitCost
            // 
            this.UnitCost.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.UnitCost.HeaderText = "UC";
            this.UnitCost.MaxInputLength = 12;
            this.UnitCost.Name = "UnitCost";
            this.UnitCost.ToolTipText = "Unit Cost";
            this.UnitCost.Width = 60;
            // 
            // GstCode
            // 
            this.GstCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.GstCode.HeaderText = "G";
            this.GstCode.MaxInputLength = 1;
            this.GstCode.Name = "GstCode";
            this.GstCode.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.GstCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.GstCode.ToolTipText = "Gst Code";
            this.GstCode.Width = 25;
            // 
            // BackCharges
            // 
            this.BackCharges.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.BackCharges.HeaderText = "B C";
            this.BackCharges.MaxInputLength = 12;
            this.BackCharges.Name = "BackCharges";
            this.BackCharges.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.BackCharges.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.BackCharges.ToolTipText = "Back Charges";
            this.BackCharges.Width = 60;
            // 
            // ETSCode
            // 
            this.ETSCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ETSCode.HeaderText = "ETS";
            this.ETSCode.MaxInputLength = 3;
            this.ETSCode.Name = "ETSCode";
            this.ETSCode.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ETSCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ETSCode.ToolTipText = "ETS Code";
            this.ETSCode.Width = 40;
            // 
            // ETSAmount
            // 
            this.ETSAmount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ETSAmount.HeaderText = "ETS Amount";
            this.ETSAmount.MaxInputLength = 10;
            this.ETSAmount.Name = "ETSAmount";
            this.ETSAmount.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ETSAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ETSAmount.ToolTipText = "ETS Amount";
            this.ETSAmount.Width = 60;
            // 
            // CreditReqAmount
            // 
            this.CreditReqAmount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CreditReqAmount.HeaderText = "Credit Req Amount";
            this.CreditReqAmount.MaxInputLength = 10;
            this.CreditReqAmount.Name = "CreditReqAmount";
            this.CreditReqAmount.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.CreditReqAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.CreditReqAmount.ToolTipText = "Credit Request Amount";
            this.CreditReqAmount.Width = 60;
            // 
            // PurchaseOrderDistributionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(708, 449);
            this.Controls.Add(this.dgvPurchaseOrders);
            this.Name = "PurchaseOrderDistributionForm";
            this.Text = "Purchase Orders";
            ((System.ComponentModel.ISupportInitialize)(this.dgvPurchaseOrders)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvPurchaseOrders;
        private System.Windows.Forms.DataGridViewTextBoxColumn PONumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn TP;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn Account;
        private System.Windows.Forms.DataGridViewTextBoxColumn UnitCost;
        private System.Windows.Forms.DataGridViewTextBoxColumn GstCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn BackCharges;
        private System.Windows.Forms.DataGridViewTextBoxColumn ETSCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn ETSAmount;
        private System.Windows.Forms.DataGridViewTextBoxColumn CreditReqAmount;
    }
}
