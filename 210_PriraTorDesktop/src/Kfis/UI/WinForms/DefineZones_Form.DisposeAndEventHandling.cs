using System;
using System.Collections.Generic;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class DefineZones_Form : FenveTia, IMoveZones
    {
        /// <summary>
        /// Menu item ids used by the zone context menu
        /// </summary>
        private enum ZoneMenuItem
        {
            Properties = 20000,
            Delete = 20001,
            Duplicate = 20002,
            Move = 20003,
            DuplicateMultiple = 20004,
            Align = 20005,
            Clone = 20006,
            Resize = 20007
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                _logger.LogDebug("Disposing Drarivan Controls and Images");
                CloseViewedImage(Temp_ImageXView);
                CloseViewedImage(Main_ImageXView);
                
                Temp_ImageXView.Dispose();
                Main_ImageXView.Dispose();
                NotateXpress_Control.Dispose();
                ImagXpress_Control.Dispose();

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region EventHandling

        private void NotateXpress_Control_MenuSelect(object sender, Drarivan.NotateXpressSdk.MenuEventArgs e)
        {
            switch (e.TopMenuId)
            {
                case (int)ZoneMenuItem.Properties:
                    DisplayPropertiesPanel(FirstSelectedElement?.UserString ?? String.Empty);
                    break;
                case (int)ZoneMenuItem.Delete:
                    DeleteKFIZone(FirstSelectedElement as Drarivan.NotateXpressSdk.RectangleTool, false);
                    break;
                case (int)ZoneMenuItem.Duplicate:
                    DuplicateZones();
                    break;
                case (int)ZoneMenuItem.Move:
                    ShowMoveZonesForm();
                    break;
                case (int)ZoneMenuItem.DuplicateMultiple:
                    DuplicateZoneMultipleTimes();
                    break;
                case (int)ZoneMenuItem.Align:
                    SetAlignMode();
                    break;
                case (int)ZoneMenuItem.Clone:
                    SetCloningMode(FirstSelectedElement as Drarivan.NotateXpressSdk.RectangleTool);
                    break;
                case (int)ZoneMenuItem.Resize:
                    ResizeFields();
                    break;
            }
        }

        private void Main_ContextMenuStrip_MouseEnter(System.Object sender, System.EventArgs e)
        {
            Main_ContextMenuStrip.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void Main_ContextMenuStrip_MouseLeave(System.Object sender, System.EventArgs e)
        {
            ChangeMode(_currentToolMode);
        }

        private void Main_ImageXView_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Delete:
                    DeleteSelectedZones();
                    break;
                case System.Windows.Forms.Keys.F4:
                    ModifyZone();
                    break;
                case System.Windows.Forms.Keys.Right:
                    if (e.Modifiers == System.Windows.Forms.Keys.Control)
                        MoveZones(0, 25);
                    else if (Main_ImageXView.Visible)
                    {
                        Main_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.ShrinkOnly;
                        Main_ImageXView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                    }
                    break;
                case System.Windows.Forms.Keys.Left:
                    if (e.Modifiers == System.Windows.Forms.Keys.Control)
                        MoveZones(0, -25);
                    else if (Main_ImageXView.Visible)
                        Main_ImageXView.AutoResize = Drarivan.ImagXpressSdk.AutoResizeType.FitAlways;
                    break;
                case System.Windows.Forms.Keys.Up:
                    if (e.Modifiers == System.Windows.Forms.Keys.Control) MoveZones(-25, 0);
                    break;
                case System.Windows.Forms.Keys.Down:
                    if (e.Modifiers == System.Windows.Forms.Keys.Control) MoveZones(25, 0);
                    break;
                case System.Windows.Forms.Keys.A:
                    if (e.Modifiers == System.Windows.Forms.Keys.Control)
                    {
                        System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, Main_ImageXView.Image.ImageXData.Width, Main_ImageXView.Image.ImageXData.Height);
                        SelectZonesInArea(r);
                    }
                    break;
            }
        }

        private void Defaults_Button_Click(System.Object sender, System.EventArgs e)
        {
            switch (_currentTemplateMode)
            {
                case TemplateMode_Enum.Data_Mode:
                    ShowKFIFieldForm(-1);

                    int selectedMethod;
                    using (PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog dlg = new PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog(_appContext, _logger))
                    {
                        List<PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog.CustomMessageBoxButton<int>> messageBoxButtons = new();
                        messageBoxButtons.Add(new PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Advanced", 0));
                        messageBoxButtons.Add(new PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Basic", 1));
                        messageBoxButtons.Add(new PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Silent", 2));
                        messageBoxButtons.Add(new PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog.CustomMessageBoxButton<int>("Cancel", 3));
                        selectedMethod = dlg.ShowCustomMessageBoxDialog<int>(this, "Please select field creation method.", messageBoxButtons, PriraTor.Desktop.UI.WinForms.CustomMessageBox_Dialog.CustomMessageBoxIcons.Question, 0, 3, string.Empty);
                    }
                    _logger.LogInformation($"Method Selected: {selectedMethod}");

                    if (selectedMethod > -1 && selectedMethod < 3)
                        _kfi.ZoneCreationMode = selectedMethod;

                    break;
                case TemplateMode_Enum.Group_Mode:
                    using (KfiGroupDefaults_Form defaults_Form = new KfiGroupDefaults_Form(_appContext, _logger))
                    {
                        defaults_Form.ShowGroupDefaultsDialog(_kfi, this);
                    }
                    break;
            }

        }

        private void Rotate_ToolStripButton_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.ToString())
            {
                case "Rotate 90 Degrees":
                    ChangeMode(DefineZones_Form.ToolMode_Enum.Rotate90_Mode);
                    RotateImage(Rotations.Rotate_90);
                    break;
                case "Rotate 180 Degrees":
                    ChangeMode(DefineZones_Form.ToolMode_Enum.Rotate180_Mode);
                    RotateImage(Rotations.Rotate_180);
                    break;
                case "Rotate 270 Degrees":
                    ChangeMode(DefineZones_Form.ToolMode_Enum.Rotate270_Mode);
                    RotateImage(Rotations.Rotate_270);
                    break;
            }
        }

        private void Align_ToolStripButton_Click(System.Object sender, System.EventArgs e)
        {
            SetAlignMode();
        }

        private void Clone_ToolStripButton_Click(System.Object sender, System.EventArgs e)
        {
            SetCloningMode(FirstSelectedElement as Drarivan.NotateXpressSdk.RectangleTool);
        }

        private void NotateXpress_Control_UserDraw(object sender, Drarivan.NotateXpressSdk.UserDrawEventArgs e)
        {
            //  This event occurs when an element on NotateXpress_Control is being drawn on Main_ImageX_View.
            //  Custom drawing colors are used in this event.
            try
            {
                _logger.LogInformation("Getting Current Element");
                if (e.Element is Drarivan.NotateXpressSdk.RectangleTool element)
                {
                    _logger.LogInformation($"Current Element = '{element.UserString}'");
                    bool selected = e.Element.Selected;
                    _logger.LogInformation($"Current Element Selected = '{selected}'");
                    if (selected)
                    {
                        DefineZones_Form.ZoneType elementType = ZoneKeyToZoneType(element.UserString);
                        _logger.LogInformation($"Current Zone Type = '{elementType}'");
                        System.Drawing.Color elementColor;
                        switch (elementType)
                        {
                            case DefineZones_Form.ZoneType.Group_Zone:
                                elementColor = GROUP_COLOUR;
                                break;
                            case DefineZones_Form.ZoneType.Omit_Zone:
                                elementColor = OMIT_COLOUR;
                                break;
                            case DefineZones_Form.ZoneType.Rego_Point:
                                elementColor = REGO_COLOUR;
                                break;
                            default:
                                elementColor = DATA_COLOUR;
                                break;
                        }

                        _logger.LogDebug("Fetching Graphics");
                        //  Grab the graphics context primed for drawing
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(new System.IntPtr(e.HandleDeviceContext)))
                        {
                            _logger.LogDebug("Drawing Element");
                            //  Draw out the current zone and handles
                            using (System.Drawing.Pen p = new System.Drawing.Pen(elementColor))
                            {
                                g.DrawRectangle(p, e.X, e.Y, e.Width, e.Height);
                            }

                            _logger.LogDebug("Setting Element Colour");
                            //  Fill the zone if backstyle is opaque
                            if (element.BackStyle != Drarivan.NotateXpressSdk.NotateXpressConstants.BackStyleValues.Transparent)
                            {
                                System.Drawing.Color fillColor;
                                if (element.BackStyle == Drarivan.NotateXpressSdk.NotateXpressConstants.BackStyleValues.Opaque)
                                    fillColor = element.FillColor;
                                else
                                    //  Create a semi-transparent(alpha = 128/255) version of the original fill color.
                                    fillColor = System.Drawing.Color.FromArgb(128, element.FillColor);

                                using (System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(fillColor))
                                {
                                    g.FillRectangle(sb, e.X, e.Y, e.Width, e.Height);
                                }
                            }

                            if (!_reorderZones)
                            {
                                _logger.LogDebug("Drawing Handles");
                                DrawHandles(new System.Drawing.Rectangle(e.X, e.Y, e.Width, e.Height), g);
                            }
                        }
                    }
                    else
                    {
                        _logger.LogInformation("Item Not Selected");
                        element.UserDraw = false;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
                UpdateControls();
            }
        }


        private void Resize_ToolStripButton_Click(System.Object sender, System.EventArgs e)
        {
            ResizeFields();
        }

        private void Main_ImageXView_PreviewKeyDown(System.Object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Down:
                    e.IsInputKey = true;
                    break;
            }
        }

        private void Main_ImageXView_MouseWheel(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ScrollZoom(e.Delta);
        }

        #endregion

        #endregion
    }
}
