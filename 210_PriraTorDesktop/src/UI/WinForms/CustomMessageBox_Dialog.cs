using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static System.Math;
using PriraTor.Desktop.Common;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
  /// <summary>
  /// Implementation of CustomMessageBox dialog
  /// this is an alternative to messagebox.show that allows more complex
  /// buttons than standard and also allows control over sizes
  /// </summary>
  internal class CustomMessageBox_Dialog : Form
  {
    /// <summary>
    /// A single choice: the caption shown, the value returned when it is clicked, an optional
    /// tooltip and whether it can be clicked.
    /// </summary>
    internal class CustomMessageBoxButton<T>
    {
      public CustomMessageBoxButton(string text, T value, string tooltip = "", bool enabled = true)
      {
        Text = text;
        Value = value;
        Tooltip = tooltip;
        Enabled = enabled;
      }

      public T Value { get; set; }

      public string Text { get; set; }

      public string Tooltip { get; set; }

      public bool Enabled { get; set; }

      /// <summary>
      /// A button that asks to be the default (Enter) choice; used when the dialog is shown with no default index.
      /// </summary>
      public CustomMessageBoxButton(string text, T value, string tooltip, bool isDefaultButton, bool enabled = true)
        : this(text, value, tooltip, enabled)
      {
        IsDefaultButton = isDefaultButton;
      }

      public bool IsDefaultButton { get; set; }
    }
    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    private int _buttonClicked;
    private Button _defaultButton;

    private IContainer components;
    private PictureBox Icon_PictureBox;
    private Label Message_Label;
    private FlowLayoutPanel CustomMessageBox2_FlowLayoutPanel;
    private Button ChoiceTemplate_Button;
    private TableLayoutPanel Main_TableLayoutPanel;
    private ToolTip MessageBox_ToolTip;

    /// <summary>
    /// values from system.windows.forms.messageboxicon
    /// </summary>
    internal enum CustomMessageBoxIcons
    {
      /// <summary>
      /// Values other than Default match the System.Windows.Forms.MessageBoxIcon numbers.
      /// </summary>
      Default = -1,
      Critical = 16,
      Question = 32,
      Exclamation = 48,
      Information = 64
    }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="app_context">application context holding the configuration file</param>
    /// <param name="logger">logger used to report errors</param>
    public CustomMessageBox_Dialog(AppContext app_context, ILogger logger)
    {
      _appContext = app_context;
      _logger = logger;
      InitializeComponent();
    }

    /// <summary>
    /// triggered when form is loaded
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CustomMessageBox_Dialog_Load(object sender, EventArgs e)
    {
      FormUtil.SetupPriraTorForm(this, null);
    }

    /// <summary>
    /// Builds a choice button styled from the template; Tag and TabIndex both hold button_index so
    /// tab order follows the order of the buttons passed in.
    /// </summary>
    private Button GenerateButton(int button_index, string text, string tooltip, bool enabled)
    {
      Button result = new Button
      {
        Name = "Choice" + button_index + "_Button",
        Margin = ChoiceTemplate_Button.Margin,
        MinimumSize = ChoiceTemplate_Button.MinimumSize,
        AutoSizeMode = AutoSizeMode.GrowAndShrink,
        Text = text,
        AutoSize = true,
        UseVisualStyleBackColor = true,
        Tag = button_index,
        TabIndex = button_index,
        Enabled = enabled
      };
      result.Click += Dialog_Button_Click;

      MessageBox_ToolTip.SetToolTip(result, tooltip);
      return result;
    }


    private void CustomMessageBox_Dialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Size and position are saved on every close, whichever button was clicked.
      FormUtil.SaveFormSettings(this, _appContext.ConfigFile, _logger, null);
    }

    /// <summary>
    /// show the dialog as a modal dialog, allowing the user to click one of the buttons
    /// on the message box
    /// </summary>
    /// <typeparam name="T">type of value being returned by buttons</typeparam>
    /// <param name="owner">form the dialog is attached to</param>
    /// <param name="message_text">text displayed above buttons</param>
    /// <param name="buttons">details of buttons to be displayed, including text, value</param>
    /// <param name="icon_image">icon to display, from CustomMessageBoxIcons</param>
    /// <param name="default_button">index of button that is "default" - corresponds to pressing enter, and which button has focus</param>
    /// <param name="cancel_button">index of cancel button, corresponds to pressing Esc, -1 if no button can be cancelled</param>
    /// <param name="dialog_caption">caption for dialog box</param>
    /// <returns>value of button pressed by the user, always returns a value</returns>
    public T ShowCustomMessageBoxDialog<T>(IWin32Window owner, string message_text, IEnumerable<CustomMessageBoxButton<T>> buttons, CustomMessageBoxIcons icon_image, int default_button, int cancel_button, string dialog_caption)
    {
      if (buttons == null)
      {
        throw new ArgumentNullException(nameof(buttons), "buttons is null");
      }

      if (!buttons.Any())
      {
        throw new ArgumentException("buttons is empty", nameof(buttons));
      }

      // Starts as the cancel index, or 0 when cancel_button is negative, so closing without a
      // click (for example by Esc) returns that button's value, and a box with no cancel returns
      // the first button's value.
      _buttonClicked = Max(0, cancel_button);
      if (LoadSettings(message_text, buttons, icon_image, default_button, cancel_button, dialog_caption))
      {
        FormUtil.PositionFormFromSettings(_appContext.ConfigFile, this, owner, _logger, FormStartPositions.CenterParent, null);

        // Text with its own line breaks gets no size limit; a single line is wrapped by capping
        // the label at 450 wide inside a form capped at 700 wide.
        if (message_text.Contains("\n"))
        {
          // use default setting for max size
          MaximumSize = new Size(0, 0);
          Message_Label.MaximumSize = new Size(0, 0);
        }
        else
        {
          // limit width when message text has no carriage returns.
          MaximumSize = new Size(700, 10000);
          Message_Label.MaximumSize = new Size(450, 10000);
        }

        FormUtil.ShowDialog(this, owner, _logger);
        // _buttonClicked is the Tag of the clicked button, which is its position in the sequence,
        // so the value is looked up by the same index used when the buttons were generated.
        return buttons.ElementAt(_buttonClicked).Value;
      }
      else
      {
        throw new InvalidOperationException("Failed to show message box due to an error during loading");
      }
    }

    /// <summary>
    /// As the full form, with no caption.
    /// </summary>
    public T ShowCustomMessageBoxDialog<T>(IWin32Window owner, string message_text, IEnumerable<CustomMessageBoxButton<T>> buttons, CustomMessageBoxIcons icon_image, int default_button, int cancel_button)
    {
      return ShowCustomMessageBoxDialog(owner, message_text, buttons, icon_image, default_button, cancel_button, string.Empty);
    }

    /// <summary>
    /// The form callers give by name: a negative default index takes the first button marked as default; a positive
    /// timeout closes the dialog after that many milliseconds (answering as Esc would, the first button's value as there
    /// is no cancel button).
    /// </summary>
    public T ShowCustomMessageBoxDialog<T>(IWin32Window owner, string message_text, IEnumerable<CustomMessageBoxButton<T>> buttons, CustomMessageBoxIcons icon_image,
      string messageBoxTitle = "", int messageBoxDefaultButton = -1, int messageBoxTimeoutMs = 0)
    {
      if (messageBoxDefaultButton < 0 && buttons != null)
      {
        messageBoxDefaultButton = Max(0, buttons.ToList().FindIndex(b => b.IsDefaultButton));
      }

      using var timeout_timer = new System.Windows.Forms.Timer();
      if (messageBoxTimeoutMs > 0)
      {
        timeout_timer.Interval = messageBoxTimeoutMs;
        timeout_timer.Tick += (_, _) =>
        {
          timeout_timer.Stop();
          Close();
        };
        timeout_timer.Start();
      }

      return ShowCustomMessageBoxDialog(owner, message_text, buttons, icon_image, messageBoxDefaultButton, -1, messageBoxTitle);
    }

    internal static T Show<T>(AppContext app_context, IWin32Window owner, string message_text, IEnumerable<CustomMessageBoxButton<T>> buttons, CustomMessageBoxIcons icon_image, int default_button, int cancel_button, string dialog_caption, ILogger logger)
    {
      // The dialog is disposed as soon as the value is returned.
      using (var dialog = new CustomMessageBox_Dialog(app_context, logger))
        return dialog.ShowCustomMessageBoxDialog(owner, message_text, buttons, icon_image, default_button, cancel_button, dialog_caption);
    }

    internal static int ShowBasic(AppContext app_context, IWin32Window owner, string message_text, string left_caption, string middle_caption, string right_caption,
      CustomMessageBoxIcons icon_image, int cancel_button, string dialog_caption, ILogger logger)
    {
      using (var dialog = new CustomMessageBox_Dialog(app_context, logger))
        return dialog.ShowBasicCustomMessageBoxDialog(owner, message_text, left_caption, middle_caption, right_caption, icon_image, cancel_button, dialog_caption);
    }

    /// <summary>
    /// show the dialog as a modal dialog, allowing the user to press one of the buttons in the dialog - this
    /// is the simple version that can pass almost all details as text, with a right, middle and left button
    /// </summary>
    /// <param name="owner">dialog that this is shown by</param>
    /// <param name="message_text">message text displayed above the buttons panel</param>
    /// <param name="left_caption">caption for button on left of panel, if empty will be hidden</param>
    /// <param name="middle_caption">caption for button in center of panel, if empty will be hidden</param>
    /// <param name="right_caption">caption for button on right of panel, if empty will be hidden</param>
    /// <param name="icon_image">enum value corresponding to an image displayed to left of message text</param>
    /// <param name="cancel_button">button index corresponding to pressing esc on the dialog, -1 if no button</param>
    /// <param name="dialog_caption">caption for dialog box</param>
    /// <returns>index of button pressed by user, left is 0, middle is 1, right is 2</returns>
    public int ShowBasicCustomMessageBoxDialog(IWin32Window owner, string message_text, string left_caption, string middle_caption, string right_caption,
      CustomMessageBoxIcons icon_image, int cancel_button, string dialog_caption)
    {
      List<CustomMessageBoxButton<int>> buttons = new List<CustomMessageBoxButton<int>>
      {
        // left
        new CustomMessageBoxButton<int>(left_caption, 0),

		// middle
		new CustomMessageBoxButton<int>(middle_caption, 1),

        // right
        new CustomMessageBoxButton<int>(right_caption, 2)
      };

      // Button 0, the left one, is always the default; the returned value is the button index 0, 1
      // or 2.
      return ShowCustomMessageBoxDialog(owner, message_text, buttons, icon_image, 0, cancel_button, dialog_caption);
    }

    /// <summary>
    /// update the control layout given a set of buttons with text captions. the buttons are
    /// added to the flow layout panel, with the default button and cancel button are also set
    /// </summary>
    private bool LoadSettings<T>(string message_text, IEnumerable<CustomMessageBoxButton<T>> buttons, CustomMessageBoxIcons icon_image, int default_button, int cancel_button, string dialog_caption)
    {
      FormUtil.SetDefaultCursor(this);
      try
      {
        // set caption
        if (string.IsNullOrEmpty(dialog_caption))
        {
          Text = ApplicationInstance.ApplicationInfo.ApplicationName;
        }
        else
        {
          Text = dialog_caption;
        }

        // prevent resize layout while the loop is adding buttons
        CustomMessageBox2_FlowLayoutPanel.SuspendLayout();
        try
        {
          // set default and cancel buttons
          CancelButton = null;
          // default_button and cancel_button are matched against the loop index; an index outside
          // 0..count-1 leaves no default focus or no Esc button.
          for (int count = 0; count < buttons.Count(); count++)
          {
            var button = buttons.ElementAt(count);

            var new_button = GenerateButton(count, button.Text, button.Tooltip, button.Enabled);
            CustomMessageBox2_FlowLayoutPanel.Controls.Add(new_button);
            // Each new button is moved to child index 0, and the panel flows right to left, so
            // buttons appear left to right in the order given and the last button added is the
            // first in the controls list.
            CustomMessageBox2_FlowLayoutPanel.Controls.SetChildIndex(new_button, 0);

            // ensure the button is hidden if there is no text caption
            if (string.IsNullOrEmpty(button.Text))
            {
              // A button without text stays in the panel and keeps its index, so hidden positions
              // still map to the right value.
              new_button.Visible = false;
            }

            // remember the default and cancel (escape button)
            if (count == default_button)
            {
              _defaultButton = new_button;
            }

            if (count == cancel_button)
            {
              CancelButton = new_button;
            }
          }
        }
        finally
        {
          CustomMessageBox2_FlowLayoutPanel.ResumeLayout(true);
        }

        // The template button only supplies margin and minimum size for generated buttons and is
        // never shown.
        ChoiceTemplate_Button.Visible = false;

        Message_Label.Text = message_text;

        // set icons
        switch (icon_image)
        {
          case CustomMessageBoxIcons.Critical:
            Icon_PictureBox.Image = Properties.Resources.Critical;
            break;
          case CustomMessageBoxIcons.Exclamation:
            Icon_PictureBox.Image = Properties.Resources.Exclamation;
            break;
          case CustomMessageBoxIcons.Information:
            Icon_PictureBox.Image = Properties.Resources.Information;
            break;
          // Default, Question and any other value all show the question image.
          default:
            Icon_PictureBox.Image = Properties.Resources.Question;
            break;
        }

        return true;

      }
      catch (Exception ex)
      {
        Cursor = Cursors.Default;
        _logger.LogError("{ex}", ex);
        return false;
      }
      finally
      {
        FormUtil.SetDefaultCursor(this);
      }
    }

    /// <summary>
    /// button clicked, get the button index of the sender and pass back, then close
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Dialog_Button_Click(object sender, EventArgs e)
    {
      // Tag always holds the int index set in GenerateButton, so the cast matches the buttons
      // built here.
      _buttonClicked = (int)(sender as Button).Tag;
      Close();
    }

    /// <summary>
    /// shown is triggered before form is rendered - need to use shown to set default focus control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CustomMessageBox_Dialog_Shown(object sender, EventArgs e)
    {
      try
      {
        // Focus is set in Shown, because earlier the button is not yet visible and cannot take
        // focus.
        _defaultButton?.Focus();
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
      Icon_PictureBox = new PictureBox();
      Message_Label = new Label();
      CustomMessageBox2_FlowLayoutPanel = new FlowLayoutPanel();
      ChoiceTemplate_Button = new Button();
      Main_TableLayoutPanel = new TableLayoutPanel();
      MessageBox_ToolTip = new ToolTip(components);
      ((ISupportInitialize)Icon_PictureBox).BeginInit();
      CustomMessageBox2_FlowLayoutPanel.SuspendLayout();
      Main_TableLayoutPanel.SuspendLayout();
      SuspendLayout();
      // 
      // Icon_PictureBox
      // 
      Icon_PictureBox.Anchor = AnchorStyles.Left;
      Icon_PictureBox.Image = Properties.Resources.Question;
      Icon_PictureBox.Location = new Point(3, 3);
      Icon_PictureBox.Name = "Icon_PictureBox";
      Icon_PictureBox.Size = new Size(51, 46);
      Icon_PictureBox.TabIndex = 0;
      Icon_PictureBox.TabStop = false;
      // 
      // Message_Label
      // 
      Message_Label.AutoSize = true;
      Message_Label.Dock = DockStyle.Fill;
      Message_Label.Location = new Point(60, 3);
      Message_Label.Margin = new Padding(3);
      Message_Label.MaximumSize = new Size(500, 0);
      Message_Label.Name = "Message_Label";
      Message_Label.Size = new Size(295, 46);
      Message_Label.TabIndex = 1;
      Message_Label.Text = "No Message";
      Message_Label.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // CustomMessageBox2_FlowLayoutPanel
      // 
      CustomMessageBox2_FlowLayoutPanel.AutoSize = true;
      CustomMessageBox2_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Main_TableLayoutPanel.SetColumnSpan(CustomMessageBox2_FlowLayoutPanel, 2);
      CustomMessageBox2_FlowLayoutPanel.Controls.Add(ChoiceTemplate_Button);
      CustomMessageBox2_FlowLayoutPanel.Dock = DockStyle.Fill;
      CustomMessageBox2_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
      CustomMessageBox2_FlowLayoutPanel.Location = new Point(3, 55);
      CustomMessageBox2_FlowLayoutPanel.Name = "CustomMessageBox2_FlowLayoutPanel";
      CustomMessageBox2_FlowLayoutPanel.Size = new Size(352, 44);
      CustomMessageBox2_FlowLayoutPanel.TabIndex = 1;
      CustomMessageBox2_FlowLayoutPanel.WrapContents = false;
      // 
      // ChoiceTemplate_Button
      // 
      ChoiceTemplate_Button.AutoSize = true;
      ChoiceTemplate_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ChoiceTemplate_Button.Location = new Point(254, 3);
      ChoiceTemplate_Button.MinimumSize = new Size(95, 30);
      ChoiceTemplate_Button.Name = "ChoiceTemplate_Button";
      ChoiceTemplate_Button.Size = new Size(95, 30);
      ChoiceTemplate_Button.TabIndex = 0;
      ChoiceTemplate_Button.Text = "&Cancel";
      ChoiceTemplate_Button.UseVisualStyleBackColor = true;
      ChoiceTemplate_Button.Visible = false;
      ChoiceTemplate_Button.Click += Dialog_Button_Click;
      // 
      // Main_TableLayoutPanel
      // 
      Main_TableLayoutPanel.AutoSize = true;
      Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Main_TableLayoutPanel.ColumnCount = 2;
      Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
      Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
      Main_TableLayoutPanel.Controls.Add(Message_Label, 1, 0);
      Main_TableLayoutPanel.Controls.Add(CustomMessageBox2_FlowLayoutPanel, 0, 1);
      Main_TableLayoutPanel.Controls.Add(Icon_PictureBox, 0, 0);
      Main_TableLayoutPanel.Dock = DockStyle.Fill;
      Main_TableLayoutPanel.Location = new Point(0, 0);
      Main_TableLayoutPanel.Margin = new Padding(3, 10, 3, 10);
      Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
      Main_TableLayoutPanel.RowCount = 2;
      Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
      Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
      Main_TableLayoutPanel.Size = new Size(358, 102);
      Main_TableLayoutPanel.TabIndex = 2;
      // 
      // CustomMessageBox_Dialog
      // 
      AutoScaleDimensions = new SizeF(96F, 96F);
      AutoScaleMode = AutoScaleMode.Dpi;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      ClientSize = new Size(358, 102);
      ControlBox = false;
      Controls.Add(Main_TableLayoutPanel);
      Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
      FormBorderStyle = FormBorderStyle.FixedSingle;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "CustomMessageBox_Dialog";
      Text = "Prirator";
      FormClosing += CustomMessageBox_Dialog_FormClosing;
      Load += CustomMessageBox_Dialog_Load;
      Shown += CustomMessageBox_Dialog_Shown;
      ((ISupportInitialize)Icon_PictureBox).EndInit();
      CustomMessageBox2_FlowLayoutPanel.ResumeLayout(false);
      CustomMessageBox2_FlowLayoutPanel.PerformLayout();
      Main_TableLayoutPanel.ResumeLayout(false);
      Main_TableLayoutPanel.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
