namespace ValsaRo.Forms.Distributions
{
    partial class DistributionsForm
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
            this.btnJobs = new System.Windows.Forms.Button();
            this.lblInvAmount = new System.Windows.Forms.Label();
            this.lblAmountRemaining = new System.Windows.Forms.Label();
            this.tbxInvAmount = new System.Windows.Forms.TextBox();
            this.tbxAmountRemaining = new System.Windows.Forms.TextBox();
            this.btnExpenses = new System.Windows.Forms.Button();
            this.btnPurchOrders = new System.Windows.Forms.Button();
            this.tbxJobCosting = new System.Windows.Forms.TextBox();
            this.lblJobCosting = new System.Windows.Forms.Label();
            this.tbxPurchOrder = new System.Windows.Forms.TextBox();
            this.lblPurchOrder = new System.Windows.Forms.Label();
            this.tbxGLExpense = new System.Windows.Forms.TextBox();
            this.lblGLExpense = new System.Windows.Forms.Label();
            this.btnSaveClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnJobs
            // 
            this.btnJobs.Location = new System.Drawing.Point(168, 181);
            this.btnJobs.Name = "btnJobs";
            this.btnJobs.Size = new System.Drawing.Size(129, 30);
            this.btnJobs.TabIndex = 0;
            this.btnJobs.Text = "Jobs";
            this.btnJobs.UseVisualStyleBackColor = true;
            this.btnJobs.Click += new System.EventHandler(this.btnJobs_Click);
            // 
            // lblInvAmount
            // 
            this.lblInvAmount.AutoSize = true;
            this.lblInvAmount.Location = new System.Drawing.Point(103, 9);
            this.lblInvAmount.Name = "lblInvAmount";
            this.lblInvAmount.Size = new System.Drawing.Size(108, 17);
            this.lblInvAmount.TabIndex = 1;
            this.lblInvAmount.Text = "Invoice Amount:";
            // 
            // lblAmountRemaining
            // 
            this.lblAmountRemaining.AutoSize = true;
            this.lblAmountRemaining.Location = new System.Drawing.Point(80, 39);
            this.lblAmountRemaining.Name = "lblAmountRemaining";
            this.lblAmountRemaining.Size = new System.Drawing.Size(131, 17);
            this.lblAmountRemaining.TabIndex = 2;
            this.lblAmountRemaining.Text = "Amount Remaining:";
            // 
            // tbxInvAmount
            // 
            this.tbxInvAmount.Location = new System.Drawing.Point(220, 6);
            this.tbxInvAmount.Name = "tbxInvAmount";
            this.tbxInvAmount.ReadOnly = true;
            this.tbxInvAmount.Size = new System.Drawing.Size(87, 22);
            this.tbxInvAmount.TabIndex = 4;
            this.tbxInvAmount.WordWrap = false;
            // 
            // tbxAmountRemaining
            // 
            this.tbxAmountRemaining.Location = new System.Drawing.Point(220, 36);
            this.tbxAmountRemaining.Name = "tbxAmountRemaining";
            this.tbxAmountRemaining.ReadOnly = true;
            this.tbxAmountRemaining.Size = new System.Drawing.Size(87, 22);
            this.tbxAmountRemaining.TabIndex = 5;
            this.tbxAmountRemaining.WordWrap = false;
            // 
            // btnExpenses
            // 
            this.btnExpenses.Location = new System.Drawing.Point(12, 181);
            this.btnExpenses.Name = "btnExpenses";
            this.btnExpenses.Size = new System.Drawing.Size(129, 30);
            this.btnExpenses.TabIndex = 6;
            this.btnExpenses.Text = "Expenses";
            this.btnExpenses.UseVisualStyleBackColor = true;
            this.btnExpenses.Click += new System.EventHandler(this.btnExpenses_Click);
            // 
            // btnPurchOrders
            // 
            this.btnPurchOrders.Location = new System.Drawing.Point(328, 181);
            this.btnPurchOrders.Name = "btnPurchOrders";
            this.btnPurchOrders.Size = new System.Drawing.Size(129, 30);
            this.btnPurchOrders.TabIndex = 7;
            this.btnPurchOrders.Text = "Purchase Orders";
            this.btnPurchOrders.UseVisualStyleBackColor = true;
            this.btnPurchOrders.Click += new System.EventHandler(this.btnPurchOrders_Click);
            // 
            // tbxJobCosting
            // 
            this.tbxJobCosting.Location = new System.Drawing.Point(220, 98);
            this.tbxJobCosting.Name = "tbxJobCosting";
            this.tbxJobCosting.ReadOnly = true;
            this.tbxJobCosting.Size = new System.Drawing.Size(87, 22);
            this.tbxJobCosting.TabIndex = 9;
            this.tbxJobCosting.WordWrap = false;
            // 
            // lblJobCosting
            // 
            this.lblJobCosting.AutoSize = true;
            this.lblJobCosting.Location = new System.Drawing.Point(125, 101);
            this.lblJobCosting.Name = "lblJobCosting";
            this.lblJobCosting.Size = new System.Drawing.Size(86, 17);
            this.lblJobCosting.TabIndex = 8;
            this.lblJobCosting.Text = "Job Costing:";
            // 
            // tbxPurchOrder
            // 
            this.tbxPurchOrder.Location = new System.Drawing.Point(220, 128);
            this.tbxPurchOrder.Name = "tbxPurchOrder";
            this.tbxPurchOrder.ReadOnly = true;
            this.tbxPurchOrder.Size = new System.Drawing.Size(87, 22);
            this.tbxPurchOrder.TabIndex = 11;
            this.tbxPurchOrder.WordWrap = false;
            // 
            // lblPurchOrder
            // 
            this.lblPurchOrder.AutoSize = true;
            this.lblPurchOrder.Location = new System.Drawing.Point(98, 131);
            this.lblPurchOrder.Name = "lblPurchOrder";
            this.lblPurchOrder.Size = new System.Drawing.Size(113, 17);
            this.lblPurchOrder.TabIndex = 10;
            this.lblPurchOrder.Text = "Purchase Order:";
            // 
            // tbxGLExpense
            // 
            this.tbxGLExpense.Location = new System.Drawing.Point(220, 67);
            this.tbxGLExpense.Name = "tbxGLExpense";
            this.tbxGLExpense.ReadOnly = true;
            this.tbxGLExpense.Size = new System.Drawing.Size(87, 22);
            this.tbxGLExpense.TabIndex = 13;
            this.tbxGLExpense.WordWrap = false;
            // 
            // lblGLExpense
            // 
            this.lblGLExpense.AutoSize = true;
            this.lblGLExpense.Location = new System.Drawing.Point(118, 70);
            this.lblGLExpense.Name = "lblGLExpense";
            this.lblGLExpense.Size = new System.Drawing.Size(93, 17);
            this.lblGLExpense.TabIndex = 12;
            this.lblGLExpense.Text = "G/L Expense:";
            // 
            // btnSaveClose
            // 
            this.btnSaveClose.Location = new System.Drawing.Point(492, 181);
            this.btnSaveClose.Name = "btnSaveClose";
            this.btnSaveClose.Size = new System.Drawing.Size(129, 30);
            this.btnSaveClose.TabIndex = 14;
            this.btnSaveClose.Text = "Save && Close";
            this.btnSaveClose.UseVisualStyleBackColor = true;
            // 
            // DistributionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(633, 224);
            this.Controls.Add(this.btnSaveClose);
            this.Controls.Add(this.tbxGLExpense);
            this.Controls.Add(this.lblGLExpense);
            this.Controls.Add(this.tbxPurchOrder);
            this.Controls.Add(this.lblPurchOrder);
            this.Controls.Add(this.tbxJobCosting);
            this.Controls.Add(this.lblJobCosting);
            this.Controls.Add(this.btnPurchOrders);
            this.Controls.Add(this.btnExpenses);
            this.Controls.Add(this.tbxAmountRemaining);
            this.Controls.Add(this.tbxInvAmount);
            this.Controls.Add(this.lblAmountRemaining);
            this.Controls.Add(this.lblInvAmount);
            this.Controls.Add(this.btnJobs);
            this.Name = "DistributionsForm";
            this.Text = "Distributions";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnJobs;
        private System.Windows.Forms.Label lblInvAmount;
        private System.Windows.Forms.Label lblAmountRemaining;
        private System.Windows.Forms.TextBox tbxInvAmount;
        private System.Windows.Forms.TextBox tbxAmountRemaining;
        private System.Windows.Forms.Button btnExpenses;
        private System.Windows.Forms.Button btnPurchOrders;
        private System.Windows.Forms.TextBox tbxJobCosting;
        private System.Windows.Forms.Label lblJobCosting;
        private System.Windows.Forms.TextBox tbxPurchOrder;
        private System.Windows.Forms.Label lblPurchOrder;
        private System.Windows.Forms.TextBox tbxGLExpense;
        private System.Windows.Forms.Label lblGLExpense;
        private System.Windows.Forms.Button btnSaveClose;
    }
}
