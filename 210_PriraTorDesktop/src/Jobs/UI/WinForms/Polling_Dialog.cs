/*
 * Shows a modal countdown while a job waits to poll its input folder, and reports how the wait
 * ended. ShowPollingDialog sets the title and hands SetupForm to the base class's ShowOIDialog.
 * SetupForm fills the read-only boxes and starts Polling_Timer. Each tick counts down one second
 * until the form closes itself; StopPolling_Button closes it early. Three fields set by these
 * handlers become the returned PollingPeriodResult.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.UI.WinForms;

internal class Polling_Dialog : FenveTia
{
  /// <summary>
  /// Shared with the caller; SetupForm writes the clamped interval back into this object.
  /// </summary>
  private readonly JobConfiguration _job;
  private readonly string _folderPath;

  /// <summary>
  /// Starts true, and only a tick reaching zero clears it. Any other close, such as the stop button
  /// or the window's close box, is therefore reported as a user cancel.
  /// </summary>
  private bool _cancelPolling = true;
  private int _secondsRemaining;
  /// <summary>
  /// Set only by SetupForm, after the timer has started. If setup never runs or throws, the result
  /// reports failure.
  /// </summary>
  private bool _setupSucceeded = false;

  /// <summary>Initializes a new instance of the <see cref="Polling_Dialog"/> class.</summary>
  /// <param name="app_context">The application context.</param>
  /// <param name="job">The job</param>
  /// <param name="folder_path">The folder path.</param>
  /// <param name="logger">The logger.</param>
  public Polling_Dialog(PriraTor.Core.Common.AppContext app_context, JobConfiguration job, string folder_path, ILogger logger) : base(app_context, logger)
  {
    _job = job;
    _folderPath = folder_path;

    this.InitializeComponent();
  }

  /// <summary>Shows the polling dialog.</summary>
  /// <param name="owner">The owner window.</param>
  /// <returns></returns>
  public PollingPeriodResult ShowPollingDialog(IWin32Window owner)
  {
    // Set window title
    this.Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Searching For Files To Process";
    this.ShowOIDialog(owner, SetupForm);
    // Stops the countdown once the dialog has returned, so no more ticks run against the closed
    // form.
    Polling_Timer.Stop();
    if (_setupSucceeded == true)
    {
      if (_cancelPolling)
      {
        _logger.LogInformation("Polling stopped by user");
      }
      else
      {
        _logger.LogInformation("Polling timer ran out");
      }
    }
    else
    {
      _logger.LogWarning("Polling stopped by error");

    }
    // On a setup failure UserCancelled keeps its initial true. Callers should check Success first.
    return new PollingPeriodResult
    {
      Success = _setupSucceeded,
      UserCancelled = _cancelPolling
    };
  }

  #region private methods
  //-------------------------------------------------------------------------
  //  PRIVATE
  /// <summary>Sets up the form.</summary>
  /// <returns></returns>
  private bool SetupForm()
  {
    try
    {
      JobType_TextBox.Text = _job.Name;
      // The box is filled before the clamp below. A configured 1500 shows 1500 until the first
      // tick, which shows 998.
      PollingInterval_TextBox.Text = _job.PollingInterval.ToString();
      InputDirectory_TextBox.Text = _folderPath;
      if (_job.PollingInterval > 999)
      {
        _job.PollingInterval = 999; //Limit:: 3 digits in text box
      }

      // A zero or negative interval closes the form on the first tick. For example, 0 becomes -1,
      // skips the text update and closes.
      _secondsRemaining = _job.PollingInterval;
      _logger.LogInformation($"Start polling timer at {_secondsRemaining} seconds");
      Polling_Timer.Stop();
      Polling_Timer.Start(); //polling setup
      _setupSucceeded = true;
      return true;
    }
    catch (Exception ex)
    {
      _logger.LogError("{ex}", ex);
      return false;
    }
  }
  #endregion
  #region private methods
  //-------------------------------------------------------------------------
  //  PRIVATE
  /// <summary>Handles the Click event of the 'StopPolling_Button' control.</summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
  private void StopPolling_Button_Click(object sender, EventArgs e)
  {
    Polling_Timer.Stop();
    _cancelPolling = true;
    this.Close();
  }

  /// <summary>Handles the Tick event of the 'Polling_Timer' control.</summary>
  /// <param name="sender">The source of the event.</param>
  /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
  private void Polling_Timer_Tick(object sender, EventArgs e)
  {
    try
    {
      // The timer is paused while the tick is handled and restarted in the finally block. The
      // restart happens even after Close or an exception.
      Polling_Timer.Stop();

      _secondsRemaining -= 1;
      // Keeps negative counts off the screen.
      if (_secondsRemaining >= 0)
      {
        PollingInterval_TextBox.Text = _secondsRemaining.ToString();
      }

      if (_secondsRemaining <= 0)
      {
        _cancelPolling = false;
        // Ticks after zero come every 3 seconds. Each one decrements again and calls Close again
        // if the form is still open.
        Polling_Timer.Interval = 3000; //At polling complete has 3 seconds or less to close form.
        _logger.LogDebug("Polling timer closing");
        this.Close();
      }
    }
    catch (Exception ex)
    {
      _logger!.LogError("{ex}", ex);
    }
    finally
    {
      Polling_Timer.Start();
    }
  }

  #endregion

  #region Windows Form Designer generated code
  /// <summary>Clean up any resources being used.</summary>
  /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
  protected override void Dispose(bool disposing)
  {
    // components owns Polling_Timer, so disposing it also disposes the timer.
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>Required method for Designer support - do not modify
  /// the contents of this method with the code editor.</summary>
  private void InitializeComponent()
  {
    components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Polling_Dialog));
    Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
    StopPolling_Button = new System.Windows.Forms.Button();
    JobType_Label = new System.Windows.Forms.Label();
    JobType_TextBox = new System.Windows.Forms.TextBox();
    PollingInterval_Label = new System.Windows.Forms.Label();
    PollingInterval_TextBox = new System.Windows.Forms.TextBox();
    InputDirectory_Label = new System.Windows.Forms.Label();
    InputDirectory_TextBox = new System.Windows.Forms.TextBox();
    Polling_Timer = new System.Windows.Forms.Timer(components);
    Main_TableLayoutPanel.SuspendLayout();
    SuspendLayout();
    // 
    // Main_TableLayoutPanel
    // 
    Main_TableLayoutPanel.AutoSize = true;
    Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    Main_TableLayoutPanel.ColumnCount = 5;
    Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
    Main_TableLayoutPanel.Controls.Add(StopPolling_Button, 4, 0);
    Main_TableLayoutPanel.Controls.Add(JobType_Label, 0, 0);
    Main_TableLayoutPanel.Controls.Add(JobType_TextBox, 1, 0);
    Main_TableLayoutPanel.Controls.Add(PollingInterval_TextBox, 3, 0);
    Main_TableLayoutPanel.Controls.Add(InputDirectory_Label, 0, 1);
    Main_TableLayoutPanel.Controls.Add(InputDirectory_TextBox, 1, 1);
    Main_TableLayoutPanel.Controls.Add(PollingInterval_Label, 2, 0);
    Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
    Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
    Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
    Main_TableLayoutPanel.RowCount = 2;
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
    Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
    Main_TableLayoutPanel.Size = new System.Drawing.Size(630, 78);
    Main_TableLayoutPanel.TabIndex = 0;
    // 
    // StopPolling_Button
    // 
    StopPolling_Button.AutoSize = true;
    StopPolling_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    StopPolling_Button.Dock = System.Windows.Forms.DockStyle.Fill;
    StopPolling_Button.Image = Properties.Resources.Stop;
    StopPolling_Button.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
    StopPolling_Button.Location = new System.Drawing.Point(525, 3);
    StopPolling_Button.Name = "StopPolling_Button";
    Main_TableLayoutPanel.SetRowSpan(StopPolling_Button, 2);
    StopPolling_Button.Size = new System.Drawing.Size(102, 73);
    StopPolling_Button.TabIndex = 0;
    StopPolling_Button.Text = "&Stop polling";
    StopPolling_Button.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
    StopPolling_Button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
    StopPolling_Button.UseVisualStyleBackColor = true;
    StopPolling_Button.Click += StopPolling_Button_Click;
    // 
    // JobType_Label
    // 
    JobType_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
    JobType_Label.AutoSize = true;
    JobType_Label.Location = new System.Drawing.Point(3, 6);
    JobType_Label.Name = "JobType_Label";
    JobType_Label.Size = new System.Drawing.Size(62, 15);
    JobType_Label.TabIndex = 1;
    JobType_Label.Text = "Job name";
    // 
    // JobType_TextBox
    // 
    JobType_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
    JobType_TextBox.BackColor = System.Drawing.SystemColors.Window;
    JobType_TextBox.Location = new System.Drawing.Point(92, 3);
    JobType_TextBox.Name = "JobType_TextBox";
    JobType_TextBox.ReadOnly = true;
    JobType_TextBox.Size = new System.Drawing.Size(234, 21);
    JobType_TextBox.TabIndex = 2;
    // 
    // PollingInterval_Label
    // 
    PollingInterval_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
    PollingInterval_Label.AutoSize = true;
    PollingInterval_Label.Location = new System.Drawing.Point(332, 6);
    PollingInterval_Label.Name = "PollingInterval_Label";
    PollingInterval_Label.Size = new System.Drawing.Size(144, 15);
    PollingInterval_Label.TabIndex = 3;
    PollingInterval_Label.Text = "Polling interval (seconds)";
    // 
    // PollingInterval_TextBox
    // 
    PollingInterval_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
    PollingInterval_TextBox.BackColor = System.Drawing.SystemColors.Window;
    PollingInterval_TextBox.Location = new System.Drawing.Point(482, 3);
    PollingInterval_TextBox.Name = "PollingInterval_TextBox";
    PollingInterval_TextBox.ReadOnly = true;
    PollingInterval_TextBox.Size = new System.Drawing.Size(34, 21);
    PollingInterval_TextBox.TabIndex = 4;
    // 
    // InputDirectory_Label
    // 
    InputDirectory_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
    InputDirectory_Label.AutoSize = true;
    InputDirectory_Label.Location = new System.Drawing.Point(3, 45);
    InputDirectory_Label.Name = "InputDirectory_Label";
    InputDirectory_Label.Size = new System.Drawing.Size(83, 15);
    InputDirectory_Label.TabIndex = 5;
    InputDirectory_Label.Text = "Input directory";
    // 
    // InputDirectory_TextBox
    // 
    InputDirectory_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
    InputDirectory_TextBox.BackColor = System.Drawing.SystemColors.Window;
    Main_TableLayoutPanel.SetColumnSpan(InputDirectory_TextBox, 3);
    InputDirectory_TextBox.Location = new System.Drawing.Point(92, 42);
    InputDirectory_TextBox.Name = "InputDirectory_TextBox";
    InputDirectory_TextBox.ReadOnly = true;
    InputDirectory_TextBox.Size = new System.Drawing.Size(427, 21);
    InputDirectory_TextBox.TabIndex = 6;
    // 
    // Polling_Timer
    // 
    Polling_Timer.Interval = 1000;
    Polling_Timer.Tick += Polling_Timer_Tick;
    // 
    // Polling_Dialog
    // 
    AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    AutoSize = true;
    AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    ClientSize = new System.Drawing.Size(630, 78);
    Controls.Add(Main_TableLayoutPanel);
    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
    Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
    MaximizeBox = false;
    Name = "Polling_Dialog";
    Text = "PriraTor - Directory Import, waiting for work";
    Main_TableLayoutPanel.ResumeLayout(false);
    Main_TableLayoutPanel.PerformLayout();
    ResumeLayout(false);
    PerformLayout();

  }

  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
  private System.Windows.Forms.Button StopPolling_Button;
  private System.Windows.Forms.Label JobType_Label;
  private System.Windows.Forms.TextBox JobType_TextBox;
  private System.Windows.Forms.Label PollingInterval_Label;
  private System.Windows.Forms.TextBox PollingInterval_TextBox;
  private System.Windows.Forms.Label InputDirectory_Label;
  private System.Windows.Forms.TextBox InputDirectory_TextBox;
  private System.Windows.Forms.Timer Polling_Timer;

  /// <summary>
  /// Snapshot of the dialog's outcome, built once when ShowPollingDialog returns.
  /// </summary>
  internal class PollingPeriodResult
  {
    public bool UserCancelled { get; init; }
    public bool Success { get; init; }
  }

  #endregion

}
