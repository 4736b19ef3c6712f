/*
 * A dialog for building a field value: it lists the entries GetClassProperties returns for a type,
 * and double-clicking one appends it, wrapped in the begin and end markers, to the value box.
 * Every edit re-highlights each question mark in red, and Save returns the text through
 * ReturnString with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Leap.Common;

namespace PriraTor.Connectors.Leap.UI.Forms;

public class ChoosePropertyItemsForm : Form
{
    private readonly string beginProperty;
    private readonly string endProperty;
    private readonly List<string> listItems;
    /// <summary>
    /// Set while ChangeTextcolor rewrites the box, so the TextChanged events it raises return at
    /// once instead of recursing.
    /// </summary>
    private bool isRecolouring;
    private System.ComponentModel.IContainer components = null;
    private ListBox lbxItems;
    private Label lblFieldValue;
    private Button btnSave;
    private Button btnCancel;
    private RichTextBox tbxFieldValue;

    public string ReturnString { get; set; }
    public string FormName { get; set; }

    public ChoosePropertyItemsForm(Type type, string beginProperty, string endProperty, string initialText)
    {
        InitializeComponent();
        Name = FormName;
        this.beginProperty = beginProperty;
        this.endProperty = endProperty;
        listItems = CommonFunctions.GetClassProperties(type, true);
        lbxItems.DataSource = listItems;
        tbxFieldValue.Text = initialText;
    }

    #region Event handlers

    private void btnCancel_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        ReturnString = tbxFieldValue.Text;
        DialogResult = DialogResult.OK;
        Close();
    }

    private void lbxItems_DoubleClick(object sender, EventArgs e)
    {
        if (lbxItems.SelectedItem != null)
        {
            // The SelectedItem check covers an empty list; text is always appended at the end, not
            // at the caret.
            tbxFieldValue.Text += beginProperty + lbxItems.SelectedValue?.ToString() + endProperty;
        }
    }

    private void tbxFieldValue_TextChanged(object sender, EventArgs e)
    {
        if (isRecolouring)
        {
            return;
        }

        isRecolouring = true;
        try
        {
            ChangeTextcolor("?", tbxFieldValue);
        }
        finally
        {
            isRecolouring = false;
        }
    }
    #endregion

    #region Utilities
    private void ChangeTextcolor(string textToMark, RichTextBox rtb)
    {
        try
        {
            var last_pos = rtb.TextLength;

            // The caret position is kept only when the box has focus; otherwise it moves to the
            // end after recolouring.
            if (tbxFieldValue.Focused)
            {
                last_pos = tbxFieldValue.SelectionStart;
            }

            if (rtb.Text != string.Empty)
            {
                var position = 0;
                var text = rtb.Text;
                // Clearing and restoring the text drops the old highlighting before the loop marks
                // matches again.
                rtb.Text = "";
                rtb.Text = text;

                // Each pass selects and colours one match, then moves position just past it; for
                // "a?b?", LastIndexOf gives 3 so the bound is 4, and position goes 0, 2, 4 and
                // stops, while text without a mark gives a bound of 0 and no passes.
                while (position < rtb.Text.LastIndexOf(textToMark) + 1)
                {
                    rtb.Find(textToMark, position, rtb.TextLength, RichTextBoxFinds.None);
                    rtb.SelectionBackColor = Color.Red;
                    position = rtb.Text.IndexOf(textToMark, position) + 1;
                }

                rtb.SelectionStart = last_pos;
                rtb.SelectionLength = 0;
            }
        }
        catch
        {
            //ignore exception
        }
    }
    #endregion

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
        this.lbxItems = new System.Windows.Forms.ListBox();
        this.lblFieldValue = new System.Windows.Forms.Label();
        this.btnSave = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.tbxFieldValue = new System.Windows.Forms.RichTextBox();
        this.SuspendLayout();
        // 
        // lbxItems
        // 
        this.lbxItems.Font = new System.Drawing.Font("Consolas", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.lbxItems.FormattingEnabled = true;
        this.lbxItems.ItemHeight = 15;
        this.lbxItems.Location = new System.Drawing.Point(9, 6);
        this.lbxItems.Name = "lbxItems";
        this.lbxItems.Size = new System.Drawing.Size(504, 139);
        this.lbxItems.TabIndex = 0;
        this.lbxItems.DoubleClick += new System.EventHandler( lbxItems_DoubleClick );
        // 
        // lblFieldValue
        // 
        this.lblFieldValue.Anchor = ((System.Windows.Forms.AnchorStyles) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
        this.lblFieldValue.AutoSize = true;
        this.lblFieldValue.Location = new System.Drawing.Point(9, 179);
        this.lblFieldValue.Name = "lblFieldValue";
        this.lblFieldValue.Size = new System.Drawing.Size(78, 17);
        this.lblFieldValue.TabIndex = 2;
        this.lblFieldValue.Text = "Field Value";
        // 
        // btnSave
        // 
        this.btnSave.Location = new System.Drawing.Point(625, 66);
        this.btnSave.Name = "btnSave";
        this.btnSave.Size = new System.Drawing.Size(92, 30);
        this.btnSave.TabIndex = 3;
        this.btnSave.Text = "Save";
        this.btnSave.UseVisualStyleBackColor = true;
        this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.Location = new System.Drawing.Point(625, 12);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(92, 30);
        this.btnCancel.TabIndex = 4;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // tbxFieldValue
        // 
        this.tbxFieldValue.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
        this.tbxFieldValue.Font = new System.Drawing.Font("Consolas", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.tbxFieldValue.Location = new System.Drawing.Point(9, 199);
        this.tbxFieldValue.Multiline = false;
        this.tbxFieldValue.Name = "tbxFieldValue";
        this.tbxFieldValue.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Horizontal;
        this.tbxFieldValue.Size = new System.Drawing.Size(708, 24);
        this.tbxFieldValue.TabIndex = 5;
        this.tbxFieldValue.Text = "";
        this.tbxFieldValue.WordWrap = false;
        this.tbxFieldValue.TextChanged += new System.EventHandler( tbxFieldValue_TextChanged );
        // 
        // ChoosePropertyItemsForm
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        this.ClientSize = new System.Drawing.Size(728, 236);
        this.Controls.Add(this.tbxFieldValue);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnSave);
        this.Controls.Add(this.lblFieldValue);
        this.Controls.Add(this.lbxItems);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(506, 283);
        this.Name = "ChoosePropertyItemsForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "ChoosePropertyItemsForm";
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
