/*
 * Shows a trail of items as a row of labels: the first item is a home icon, later items are text,
 * and divider icons sit between them. Callers set DisplayMember before assigning Items, because
 * the property lookup happens when Items is assigned; each assignment rebuilds the labels.
 * Clicking an enabled label first lets BeforeNavigate subscribers cancel. If they don't, the list
 * is cut back to that item, the labels are rebuilt and AfterNavigate is raised. ResetToTop uses
 * the same path, while Clear empties the list and labels without raising events.
 */
using System.ComponentModel;

namespace PriraTor.Desktop.UI.WinForms.Controls;

internal sealed partial class BreadcrumbsControl : UserControl
{
    public BreadcrumbsControl()
    {
        InitializeComponent();
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IEnumerable<object>? Items
    {
        get => _items;
        set => SetItems(value);
    }
    
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string DisplayMember { get; set; } = string.Empty;

    public event BeforeNavigateDelegate? BeforeNavigate;

    internal delegate void BeforeNavigateDelegate(object target_item, ref bool cancel);

    public event AfterNavigateDelegate? AfterNavigate;

    internal delegate void AfterNavigateDelegate(object target_item);

    private List<object> _items = [];
    private System.Reflection.PropertyInfo? _displayMemberInfo = null;

    private void SetItems(IEnumerable<object>? items)
    {
        // ToList builds a new list, so the trimming in Navigate never changes the caller's
        // collection; a null value gives an empty trail.
        _items = items?.ToList() ?? [];
        _displayMemberInfo = null;
        if (_items.Count > 0)
        {
            // The property is looked up once, on the last item's type, and then used for every
            // item in GetItemText. If the last item is null or has no such property, the field
            // stays null and ToString is used instead.
            var root_item = _items.Last();
            if (!string.IsNullOrEmpty(DisplayMember))
            {
                _displayMemberInfo = root_item?.GetType().GetProperty(DisplayMember);
            }
        }

        RebuildBreadcrumbs();
    }

    private void Navigate(object breadcrumb_item)
    {
        // IndexOf matches by Equals and returns the first match, so duplicates cut the trail
        // early. For example, with [A, B, A, C], clicking the second A gives index 0 and leaves
        // only [A].
        var index = _items.IndexOf(breadcrumb_item);
        if (index > -1)
        {
            // give subscribers opportunity to cancel navigation
            var cancel = false;
            OnBeforeNavigate(breadcrumb_item, ref cancel);
                
            if (!cancel)
            {
                // remove all items after the clicked one, converting items result to list so breadcrumbs rebuild is not iterating over an item list update
                _items = _items.Take(index + 1).ToList();
                RebuildBreadcrumbs();
                    
                // notify subscribers of navigation action
                OnAfterNavigate(breadcrumb_item);
            }
        }
    }

    private void OnBeforeNavigate(object breadcrumb_item, ref bool cancel)
    {
        BeforeNavigate?.Invoke(breadcrumb_item, ref cancel);
    }

    private void OnAfterNavigate(object breadcrumb_item)
    {
        AfterNavigate?.Invoke(breadcrumb_item);
    }

    /// <summary>
    /// Layout is suspended on both the panel and the control so the labels are swapped with a
    /// single layout pass; the finally block resumes layout even if creating a label throws.
    /// </summary>
    private void RebuildBreadcrumbs()
    {
        Main_FlowLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        try
        {
            //clear the breadcrumb controls
            ClearControls();
        
            if (_items.Any())
            {
                for (int index = 0; index < _items.Count; index++)
                {
                    var breadcrumb_item = _items[index];
                    var is_last_item = index == _items.Count - 1;

                    // Index 0 always gets the home icon, not text, even when it is the only item.
                    if (index == 0)
                    {
                        var root_label = CreateRootLabel(is_last_item, breadcrumb_item);
                        Main_FlowLayoutPanel.Controls.Add(root_label);
                    }
                    else
                    {
                        var child_label = CreateChildLabel(is_last_item, breadcrumb_item);
                        Main_FlowLayoutPanel.Controls.Add(child_label);
                    }
                
                    // Dividers go only between items, so n items produce 2n − 1 labels.
                    if (!is_last_item)
                    {
                        var divider_label = CreateDividerLabel();
                        Main_FlowLayoutPanel.Controls.Add(divider_label);
                    }
                }
            }
        }
        finally
        {
            Main_FlowLayoutPanel.ResumeLayout(performLayout: false);
            Main_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(performLayout: false);
            this.PerformLayout();
        }
    }

    private void OnItemClick(object? sender, EventArgs e)
    {
        // Only root and child labels subscribe to Click, and both store their item in Tag, so the
        // cast and the Tag lookup hold here.
        Navigate(((Label)sender!).Tag!);
    }
    
    private void OnItemMouseLeave(object? sender, EventArgs e)
    {
        ((Label)sender!).BackColor = this.BackColor;
    }

    private void OnItemMouseEnter(object? sender, EventArgs e)
    {
        ((Label)sender!).BackColor = Color.LightBlue;
    }

    private string GetItemText(object? breadcrumb_item)
    {
        if (_displayMemberInfo is not null)
        {
            return _displayMemberInfo.GetValue(breadcrumb_item)?.ToString() ?? "";
        }
        return breadcrumb_item?.ToString() ?? "";
    }

    private Label CreateRootLabel(bool is_selected, object breadcrumb_item)
    {
        var label = new Label();
        label.Anchor = AnchorStyles.Left;
        label.AutoSize = false;
        label.Click += OnItemClick;
        // The last label is the current location, so it is disabled and gets no hover handlers;
        // this is what keeps it from being clicked or highlighted.
        label.Enabled = !is_selected;
        label.Font = this.Font;
        label.Image = Properties.Resources.BreadcrumbHome24;
        label.Margin = new Padding(all: 1);
        label.Padding = new Padding(all: 0);
        // With AutoSize off, taking the size from the image makes the label exactly fit the icon.
        label.Size = label.Image.Size;
        label.Tag = breadcrumb_item;
        if (!is_selected)
        {
            label.MouseEnter += OnItemMouseEnter;
            label.MouseLeave += OnItemMouseLeave;
        }
        return label;
    }
    
    private Label CreateChildLabel(bool is_selected, object breadcrumb_item)
    {
        var label = new Label();
        label.Anchor = AnchorStyles.Left;
        label.AutoSize = true;
        label.Click += OnItemClick;
        label.Enabled = !is_selected;
        label.Font = this.Font;
        label.ForeColor = this.ForeColor;
        label.Margin = new Padding(all: 1);
        label.Padding = new Padding(all: 0);
        label.Tag = breadcrumb_item;
        label.Text = GetItemText(breadcrumb_item);
        if (!is_selected)
        {
            label.MouseEnter += OnItemMouseEnter;
            label.MouseLeave += OnItemMouseLeave;
        }
        return label;
    }

    private Label CreateDividerLabel()
    {
        var label = new Label();
        label.Anchor = AnchorStyles.Left;
        label.AutoSize = false;
        label.Font = this.Font;
        label.ForeColor = Color.Black;
        label.Image = Properties.Resources.BreadcrumbDivider16;
        label.Margin = new Padding(all: 0);
        label.Padding = new Padding(all: 0);
        label.Size = label.Image.Size;
        return label;
    }

    public void ResetToTop()
    {
        if (_items.Any())
        {
            // This runs through BeforeNavigate, so subscribers can cancel it. With a single item
            // the list stays the same, but both events are still raised.
            Navigate(_items.First());
        }
    }

    public void Clear()
    {
        // The list and the display property are reset directly, so no navigation events fire.
        _items = [];
        _displayMemberInfo = null;
        Main_FlowLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        ClearControls();
        Main_FlowLayoutPanel.ResumeLayout(performLayout: false);
        Main_FlowLayoutPanel.PerformLayout();
        this.ResumeLayout(performLayout: false);
    }

    private void ClearControls()
    {
        // Disposing a control removes it from its parent's collection, so the controls are copied
        // out and removed first. On the first rebuild this also disposes the three labels created
        // by the designer.
        var existing_controls = Main_FlowLayoutPanel.Controls.Cast<IDisposable>().ToList();
        Main_FlowLayoutPanel.Controls.Clear();
        existing_controls.ForEach(control => control.Dispose());
    }
}
