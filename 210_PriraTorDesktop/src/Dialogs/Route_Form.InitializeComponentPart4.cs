using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    partial class Route_Form
    {
        void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Route_Form));
            //
            //RouteCount_Label
            //
            RouteCount_Label.Text = "Routed:";

            //
            //RouteCountValue_Label
            //
            RouteCountValue_Label.Anchor = AnchorStyles.Left;
            RouteCountValue_Label.AutoSize = true;
            RouteCountValue_Label.Location = new System.Drawing.Point(77, 0);
            RouteCountValue_Label.Margin = new Padding(4, 0, 4, 0);
            RouteCountValue_Label.Name = "RouteCountValue_Label";
            RouteCountValue_Label.Size = new System.Drawing.Size(20, 22);
            RouteCountValue_Label.TabIndex = 1;
            RouteCountValue_Label.Text = "  ";
            //
            //MatchedByRule_TableLayoutPanel
            //
            MatchedByRule_TableLayoutPanel.AutoSize = true;
            MatchedByRule_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            MatchedByRule_TableLayoutPanel.ColumnCount = 2;
            ProcessingHistory_TableLayoutPanel.SetColumnSpan(MatchedByRule_TableLayoutPanel,2);
            MatchedByRule_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            MatchedByRule_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            MatchedByRule_TableLayoutPanel.Controls.Add(RuleMatch_Label, 0, 0);
            MatchedByRule_TableLayoutPanel.Controls.Add(RuleMatchValue_Label, 1, 0);
            MatchedByRule_TableLayoutPanel.Dock = DockStyle.Top;
            MatchedByRule_TableLayoutPanel.Location = new System.Drawing.Point(9, 127);
            MatchedByRule_TableLayoutPanel.Margin = new Padding(0);
            MatchedByRule_TableLayoutPanel.Name = "MatchedByRule_TableLayoutPanel";
            MatchedByRule_TableLayoutPanel.RowCount = 1;
            MatchedByRule_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            MatchedByRule_TableLayoutPanel.Size = new System.Drawing.Size(568, 22);
            MatchedByRule_TableLayoutPanel.TabIndex = 1;
            //
            //RuleMatch_Label
            //
            RuleMatch_Label.Anchor = AnchorStyles.Left;
            RuleMatch_Label.AutoSize = true;
            RuleMatch_Label.Location = new System.Drawing.Point(4, 0);
            RuleMatch_Label.Margin = new Padding(4, 0, 4, 0);
            RuleMatch_Label.Name = "RuleMatch_Label";
            RuleMatch_Label.Size = new System.Drawing.Size(149, 22);
            RuleMatch_Label.TabIndex = 0;
            RuleMatch_Label.Text = "Matched by Rule:";
            //
            //RuleMatchValue_Label
            //
            RuleMatchValue_Label.Anchor = AnchorStyles.Left;
            RuleMatchValue_Label.AutoSize = true;
            RuleMatchValue_Label.Location = new System.Drawing.Point(161, 0);
            RuleMatchValue_Label.Margin = new Padding(4, 0, 4, 0);
            RuleMatchValue_Label.Name = "RuleMatchValue_Label";
            RuleMatchValue_Label.Size = new System.Drawing.Size(20, 22);
            RuleMatchValue_Label.TabIndex = 1;
            RuleMatchValue_Label.Text = "  ";

            //
            //Since_TableLayoutPanel
            //
            Since_TableLayoutPanel.Anchor=AnchorStyles.Left | AnchorStyles.Right;
            Since_TableLayoutPanel.AutoSize=true;
            Since_TableLayoutPanel.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            Since_TableLayoutPanel.ColumnCount=2;
            Since_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Since_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Since_TableLayoutPanel.Controls.Add(StartDateTime_Label, 0, 0);
            Since_TableLayoutPanel.Controls.Add(StartDateTimeValue_Label, 1, 0);
            Since_TableLayoutPanel.Location=new System.Drawing.Point(207, 9);
            Since_TableLayoutPanel.Margin=new Padding(0);
            Since_TableLayoutPanel.Name="Since_TableLayoutPanel";
            Since_TableLayoutPanel.RowCount=1;
            Since_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Since_TableLayoutPanel.Size=new System.Drawing.Size(370, 22);
            Since_TableLayoutPanel.TabIndex=8;
            //
            //StartDateTime_Label
            //
            StartDateTime_Label.Anchor=AnchorStyles.Left;
            StartDateTime_Label.AutoSize=true;
            StartDateTime_Label.Location=new System.Drawing.Point(4, 0);
            StartDateTime_Label.Margin=new Padding(4, 0, 4, 0);
            StartDateTime_Label.Name="StartDateTime_Label";
            StartDateTime_Label.Size=new System.Drawing.Size(60, 22);
            StartDateTime_Label.TabIndex=0;
            StartDateTime_Label.Text="Since:";
            //
            //StartDateTimeValue_Label
            //
            StartDateTimeValue_Label.Anchor=AnchorStyles.Left;
            StartDateTimeValue_Label.AutoSize=true;
            StartDateTimeValue_Label.Location=new System.Drawing.Point(72, 0);
            StartDateTimeValue_Label.Margin=new Padding(4, 0, 4, 0);
            StartDateTimeValue_Label.Name="StartDateTimeValue_Label";
            StartDateTimeValue_Label.Size=new System.Drawing.Size(20, 22);
            StartDateTimeValue_Label.TabIndex=1;
            StartDateTimeValue_Label.Text="  ";

            //
            //FileName_TextBox
            //
            FileName_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            ProcessingHistory_TableLayoutPanel.SetColumnSpan(FileName_TextBox,2);
            FileName_TextBox.Location=new System.Drawing.Point(13, 35);
            FileName_TextBox.Margin=new Padding(4);
            FileName_TextBox.MinimumSize=new System.Drawing.Size(4, 88);
            FileName_TextBox.Multiline=true;
            FileName_TextBox.Name="FileName_TextBox";
            FileName_TextBox.ReadOnly=true;
            FileName_TextBox.Size = new System.Drawing.Size(560, 88);
            FileName_TextBox.TabIndex=0;
            FileName_TextBox.Text="  ";
            //
            //ScheduleInformation_Label
            //
            ScheduleInformation_Label.AutoSize=true;
            ProcessingHistory_TableLayoutPanel.SetColumnSpan(ScheduleInformation_Label,2);
            ScheduleInformation_Label.Dock=DockStyle.Fill;
            ScheduleInformation_Label.Location=new System.Drawing.Point(12, 149);
            ScheduleInformation_Label.Name="ScheduleInformation_Label";
            ScheduleInformation_Label.Size=new System.Drawing.Size(562, 22);
            ScheduleInformation_Label.TabIndex=9;

            //
            //PicImage_ImageXView
            //
            PicImage_ImageXView.BackColor = System.Drawing.SystemColors.Control;
            PicImage_ImageXView.Dock = DockStyle.Fill;
            PicImage_ImageXView.Location = new System.Drawing.Point(606, 4);
            PicImage_ImageXView.Margin = new Padding(4);
            PicImage_ImageXView.Name = "PicImage_ImageXView";
            ProcessingDisplay_TableLayoutPanel.SetRowSpan(PicImage_ImageXView,2);
            PicImage_ImageXView.Size = new System.Drawing.Size(594, 669);
            PicImage_ImageXView.TabIndex = 2;
            //
            //Schedule_TabPage
            //
            Schedule_TabPage.Controls.Add(Schedule_Frame);
            Schedule_TabPage.Location=new System.Drawing.Point(4, 22);
            Schedule_TabPage.Margin=new Padding(4);
            Schedule_TabPage.Name="Schedule_TabPage";
            Schedule_TabPage.Size=new System.Drawing.Size(1220, 714);
            Schedule_TabPage.TabIndex=9;
            Schedule_TabPage.Text="Scheduling";
            Schedule_TabPage.UseVisualStyleBackColor=true;
            //
            //Schedule_Frame
            //
            Schedule_Frame.Controls.Add(Schedule_Layout);
            Schedule_Frame.Dock=DockStyle.Fill;
            Schedule_Frame.Location=new System.Drawing.Point(0, 0);
            Schedule_Frame.Margin=new Padding(4);
            Schedule_Frame.Name="Schedule_Frame";
            Schedule_Frame.Padding=new Padding(4);
            Schedule_Frame.Size=new System.Drawing.Size(1220, 714);
            Schedule_Frame.TabIndex=0;
            Schedule_Frame.TabStop=false;
            Schedule_Frame.Text="Route Scheduling";
            //
            //Schedule_Layout
            //
            Schedule_Layout.ColumnCount=2;
            Schedule_Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Schedule_Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Schedule_Layout.Controls.Add(Schedule_Label, 0, 0);
            Schedule_Layout.Controls.Add(ScheduleAnytime_Radio, 0, 1);
            Schedule_Layout.Controls.Add(ScheduleInclude_Radio, 0, 2);
            Schedule_Layout.Controls.Add(ScheduleExclude_Radio, 0, 3);
            Schedule_Layout.Controls.Add(Schedule_Grid, 0, 4);
            Schedule_Layout.Controls.Add(ScheduleButtons_Layout, 0, 5);
            Schedule_Layout.Dock=DockStyle.Fill;
            Schedule_Layout.Location=new System.Drawing.Point(4, 25);
            Schedule_Layout.Margin=new Padding(4);
            Schedule_Layout.Name="Schedule_Layout";
            Schedule_Layout.RowCount=6;
            Schedule_Layout.RowStyles.Add(new RowStyle());
            Schedule_Layout.RowStyles.Add(new RowStyle());
            Schedule_Layout.RowStyles.Add(new RowStyle());
            Schedule_Layout.RowStyles.Add(new RowStyle());
            Schedule_Layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Schedule_Layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 90F));
            Schedule_Layout.Size=new System.Drawing.Size(1212, 685);
            Schedule_Layout.TabIndex=0;
            //
            //Schedule_Label
            //
            Schedule_Label.AutoSize=true;
            Schedule_Label.Location=new System.Drawing.Point(4, 12);
            Schedule_Label.Margin=new Padding(4, 12, 4, 12);
            Schedule_Label.Name="Schedule_Label";
            Schedule_Label.Size=new System.Drawing.Size(235, 22);
            Schedule_Label.TabIndex=0;
            Schedule_Label.Text="When should this route run?";
            //
            //ScheduleAnytime_Radio
            //
            ScheduleAnytime_Radio.AutoSize=true;
            ScheduleAnytime_Radio.Location=new System.Drawing.Point(30, 50);
            ScheduleAnytime_Radio.Margin=new Padding(30, 4, 4, 4);
            ScheduleAnytime_Radio.Name="ScheduleAnytime_Radio";
            ScheduleAnytime_Radio.Size=new System.Drawing.Size(124, 26);
            ScheduleAnytime_Radio.TabIndex=1;
            ScheduleAnytime_Radio.TabStop=true;
            ScheduleAnytime_Radio.Text="At any time";
            ScheduleAnytime_Radio.UseVisualStyleBackColor=true;
            ScheduleAnytime_Radio.CheckedChanged+=ScheduleRadio_CheckedChanged;
            //
            //ScheduleInclude_Radio
            //
            ScheduleInclude_Radio.AutoSize=true;
            ScheduleInclude_Radio.Location=new System.Drawing.Point(30, 84);
            ScheduleInclude_Radio.Margin=new Padding(30, 4, 4, 4);
            ScheduleInclude_Radio.Name="ScheduleInclude_Radio";
            ScheduleInclude_Radio.Size=new System.Drawing.Size(188, 26);
            ScheduleInclude_Radio.TabIndex=2;
            ScheduleInclude_Radio.TabStop=true;
            ScheduleInclude_Radio.Text="Only at these times";
            ScheduleInclude_Radio.UseVisualStyleBackColor=true;
            ScheduleInclude_Radio.CheckedChanged+=ScheduleRadio_CheckedChanged;
            //
            //ScheduleExclude_Radio
            //
            ScheduleExclude_Radio.AutoSize=true;
            ScheduleExclude_Radio.Location=new System.Drawing.Point(30, 118);
            ScheduleExclude_Radio.Margin=new Padding(30, 4, 4, 4);
            ScheduleExclude_Radio.Name="ScheduleExclude_Radio";
            ScheduleExclude_Radio.Size=new System.Drawing.Size(278, 26);
            ScheduleExclude_Radio.TabIndex=3;
            ScheduleExclude_Radio.TabStop=true;
            ScheduleExclude_Radio.Text="At any time except these times";
            ScheduleExclude_Radio.UseVisualStyleBackColor=true;
            ScheduleExclude_Radio.CheckedChanged+=ScheduleRadio_CheckedChanged;
            //
            //Schedule_Grid
            //
            Schedule_Grid.ClearCurrentCellOnDisable=true;
            Schedule_Grid.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Schedule_Layout.SetColumnSpan(Schedule_Grid, 2);
            Schedule_Grid.DisabledStyle=null;
            Schedule_Grid.Dock=DockStyle.Fill;
            Schedule_Grid.EnabledStyle=null;
            Schedule_Grid.Location=new System.Drawing.Point(30, 166);
            Schedule_Grid.Margin=new Padding(30, 18, 30, 6);
            Schedule_Grid.Name="Schedule_Grid";
            Schedule_Grid.RowHeadersWidth=62;
            Schedule_Grid.Size=new System.Drawing.Size(1152, 423);
            Schedule_Grid.TabIndex=4;
            Schedule_Grid.CellEndEdit+=Schedule_Grid_CellEndEdit;
            //
            //ScheduleButtons_Layout
            //
            ScheduleButtons_Layout.AutoSize=true;
            ScheduleButtons_Layout.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            ScheduleButtons_Layout.Controls.Add(AddSchedule_Button);
            ScheduleButtons_Layout.Controls.Add(RemoveSchedule_Button);
            ScheduleButtons_Layout.Dock=DockStyle.Fill;
            ScheduleButtons_Layout.Location=new System.Drawing.Point(24, 599);
            ScheduleButtons_Layout.Margin=new Padding(24, 4, 4, 4);
            ScheduleButtons_Layout.Name="ScheduleButtons_Layout";
            ScheduleButtons_Layout.Size=new System.Drawing.Size(578, 82);
            ScheduleButtons_Layout.TabIndex=5;
            //
            //AddSchedule_Button
            //
            AddSchedule_Button.Icon=(System.Drawing.Icon) resources.GetObject("AddSchedule_Button.Icon");
            AddSchedule_Button.IconAlignment=System.Drawing.ContentAlignment.MiddleCenter;
            AddSchedule_Button.IconMargin=5;
            AddSchedule_Button.IconSize=16;
            AddSchedule_Button.Location=new System.Drawing.Point(4, 4);
            AddSchedule_Button.Margin=new Padding(4);
            AddSchedule_Button.Name="AddSchedule_Button";
            AddSchedule_Button.Size=new System.Drawing.Size(45, 45);
            AddSchedule_Button.TabIndex=0;
            Main_ToolTip.SetToolTip(AddSchedule_Button, "Add a new schedule to this route");
            AddSchedule_Button.UseVisualStyleBackColor=true;
            AddSchedule_Button.Click+=AddSchedule_Button_Click;
            //
            //RemoveSchedule_Button
            //
            RemoveSchedule_Button.Icon=(System.Drawing.Icon) resources.GetObject("RemoveSchedule_Button.Icon");
            RemoveSchedule_Button.IconAlignment=System.Drawing.ContentAlignment.MiddleCenter;
            RemoveSchedule_Button.IconMargin=5;
            RemoveSchedule_Button.IconSize=16;
            RemoveSchedule_Button.Location=new System.Drawing.Point(57, 4);
            RemoveSchedule_Button.Margin=new Padding(4);
            RemoveSchedule_Button.Name="RemoveSchedule_Button";
            RemoveSchedule_Button.Size=new System.Drawing.Size(45, 45);
            RemoveSchedule_Button.TabIndex=1;
            Main_ToolTip.SetToolTip(RemoveSchedule_Button, "Remove the currently-selected schedule");
            RemoveSchedule_Button.UseVisualStyleBackColor=true;
            RemoveSchedule_Button.Click+=RemoveSchedule_Button_Click;
            //
            //Identifiers_TabPage
            //
            Identifiers_TabPage.Controls.Add(DocumentIds_TableLayoutPanel);
            Identifiers_TabPage.Location=new System.Drawing.Point(4, 22);
            Identifiers_TabPage.Margin=new Padding(4);
            Identifiers_TabPage.Name="Identifiers_TabPage";
            Identifiers_TabPage.Padding=new Padding(4);
            Identifiers_TabPage.Size=new System.Drawing.Size(1220, 714);
            Identifiers_TabPage.TabIndex=10;
            Identifiers_TabPage.Text="Identifiers";
            Identifiers_TabPage.UseVisualStyleBackColor=true;
            //
            //DocumentIds_TableLayoutPanel
            //
            DocumentIds_TableLayoutPanel.AutoSize=true;
            DocumentIds_TableLayoutPanel.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            DocumentIds_TableLayoutPanel.ColumnCount=5;
            DocumentIds_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            DocumentIds_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DocumentIds_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DocumentIds_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DocumentIds_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            DocumentIds_TableLayoutPanel.Controls.Add(BatchPrefix_TextBox, 2, 2);
            DocumentIds_TableLayoutPanel.Controls.Add(Prefix_Label, 1, 2);
            DocumentIds_TableLayoutPanel.Controls.Add(LastBatchDocID_Box, 2, 3);
            DocumentIds_TableLayoutPanel.Controls.Add(LastBatchDocID_Label, 1, 3);
            DocumentIds_TableLayoutPanel.Controls.Add(IncrementingSuffix_Label, 3, 2);
            DocumentIds_TableLayoutPanel.Controls.Add(IncrementingSuffix_TextBox, 4, 2);
            DocumentIds_TableLayoutPanel.Controls.Add(StartBatchDocIDAt_Box, 4, 3);
            DocumentIds_TableLayoutPanel.Controls.Add(StartBatchDocIDAt_Label, 3, 3);
            DocumentIds_TableLayoutPanel.Controls.Add(NoBatchIDs_Radio, 0, 0);
            DocumentIds_TableLayoutPanel.Controls.Add(LocalBatchIDs_Radio, 0, 1);
            DocumentIds_TableLayoutPanel.Controls.Add(ServerBatchIDs_Radio, 0, 5);
            DocumentIds_TableLayoutPanel.Controls.Add(ServerBatchIDCounter_Combo, 2, 6);
            DocumentIds_TableLayoutPanel.Controls.Add(ServerDocIDCounter_Combo, 2, 7);
            DocumentIds_TableLayoutPanel.Controls.Add(ServerBatchIDCounter_Label, 1, 6);
            DocumentIds_TableLayoutPanel.Controls.Add(ServerDocIDCounter_Label, 1, 7);
            DocumentIds_TableLayoutPanel.Controls.Add(ServerIDCounterMessage_Label, 2, 8);
            DocumentIds_TableLayoutPanel.Dock=DockStyle.Fill;
            DocumentIds_TableLayoutPanel.Location=new System.Drawing.Point(4, 4);
            DocumentIds_TableLayoutPanel.Margin=new Padding(30, 0, 0, 0);
            DocumentIds_TableLayoutPanel.Name="DocumentIds_TableLayoutPanel";
            DocumentIds_TableLayoutPanel.RowCount=10;
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle());
            DocumentIds_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            DocumentIds_TableLayoutPanel.Size=new System.Drawing.Size(1212, 706);
            DocumentIds_TableLayoutPanel.TabIndex=25;
            //
            //BatchPrefix_TextBox
            //
            BatchPrefix_TextBox.Anchor=AnchorStyles.Left;
            BatchPrefix_TextBox.Enabled=false;
            BatchPrefix_TextBox.Location=new System.Drawing.Point(191, 84);
            BatchPrefix_TextBox.Margin=new Padding(4);
            BatchPrefix_TextBox.MinimumSize=new System.Drawing.Size(223, 4);
            BatchPrefix_TextBox.Name="BatchPrefix_TextBox";
            BatchPrefix_TextBox.Size=new System.Drawing.Size(223, 28);
            BatchPrefix_TextBox.TabIndex=21;
            Main_ToolTip.SetToolTip(BatchPrefix_TextBox, "Enter a batch prefix alphanumeric value (this is a fixed value)");
            //
            //Prefix_Label
            //
            Prefix_Label.Anchor=AnchorStyles.Right;
            Prefix_Label.AutoSize=true;
            Prefix_Label.Enabled=false;
            Prefix_Label.ImeMode=ImeMode.NoControl;
            Prefix_Label.Location=new System.Drawing.Point(78, 87);
            Prefix_Label.Margin=new Padding(45, 0, 4, 0);
            Prefix_Label.Name="Prefix_Label";
            Prefix_Label.Size=new System.Drawing.Size(105, 22);
            Prefix_Label.TabIndex=20;
            Prefix_Label.Text="Batch prefix";
            //
            //LastBatchDocID_Box
            //
            LastBatchDocID_Box.Anchor=AnchorStyles.Left;
            LastBatchDocID_Box.Location=new System.Drawing.Point(191, 120);
            LastBatchDocID_Box.Margin=new Padding(4);
            LastBatchDocID_Box.MinimumSize=new System.Drawing.Size(223, 4);
            LastBatchDocID_Box.Name="LastBatchDocID_Box";
            LastBatchDocID_Box.Size=new System.Drawing.Size(223, 28);
            LastBatchDocID_Box.TabIndex=17;
            Main_ToolTip.SetToolTip(LastBatchDocID_Box, "During batch processing the next batch document ID used will be (e.g. 0002)");
            //
            //LastBatchDocID_Label
            //
            LastBatchDocID_Label.Anchor=AnchorStyles.Right;
            LastBatchDocID_Label.AutoSize=true;
            LastBatchDocID_Label.Location=new System.Drawing.Point(34, 123);
            LastBatchDocID_Label.Margin=new Padding(4);
            LastBatchDocID_Label.Name="LastBatchDocID_Label";
            LastBatchDocID_Label.Size=new System.Drawing.Size(149, 22);
            LastBatchDocID_Label.TabIndex=4;
            LastBatchDocID_Label.Text="Next document Id";
            //
            //IncrementingSuffix_Label
            //
            IncrementingSuffix_Label.Anchor=AnchorStyles.Right;
            IncrementingSuffix_Label.AutoSize=true;
            IncrementingSuffix_Label.Enabled=false;
            IncrementingSuffix_Label.ImeMode=ImeMode.NoControl;
            IncrementingSuffix_Label.Location=new System.Drawing.Point(453, 87);
            IncrementingSuffix_Label.Margin=new Padding(4, 0, 4, 0);
            IncrementingSuffix_Label.Name="IncrementingSuffix_Label";
            IncrementingSuffix_Label.Size=new System.Drawing.Size(159, 22);
            IncrementingSuffix_Label.TabIndex=22;
            IncrementingSuffix_Label.Text="Incrementing suffix";
            //
            //IncrementingSuffix_TextBox
            //
            IncrementingSuffix_TextBox.Anchor=AnchorStyles.Left;
            IncrementingSuffix_TextBox.Enabled=false;
            IncrementingSuffix_TextBox.Location=new System.Drawing.Point(620, 84);
            IncrementingSuffix_TextBox.Margin=new Padding(4);
            IncrementingSuffix_TextBox.MinimumSize=new System.Drawing.Size(223, 4);
            IncrementingSuffix_TextBox.Name="IncrementingSuffix_TextBox";
            IncrementingSuffix_TextBox.Size=new System.Drawing.Size(223, 28);
            IncrementingSuffix_TextBox.TabIndex=23;
            Main_ToolTip.SetToolTip(IncrementingSuffix_TextBox, "Enter a batch suffix numeric value (this will self increment by 1 as batches are processed)");
            //
            //StartBatchDocIDAt_Box
            //
            StartBatchDocIDAt_Box.Anchor=AnchorStyles.Left;
            StartBatchDocIDAt_Box.Location=new System.Drawing.Point(620, 120);
            StartBatchDocIDAt_Box.Margin=new Padding(4);
            StartBatchDocIDAt_Box.MinimumSize=new System.Drawing.Size(223, 4);
            StartBatchDocIDAt_Box.Name="StartBatchDocIDAt_Box";
            StartBatchDocIDAt_Box.Size=new System.Drawing.Size(223, 28);
            StartBatchDocIDAt_Box.TabIndex=18;
            Main_ToolTip.SetToolTip(StartBatchDocIDAt_Box, "When starting a new batch restart the batch document ID at this number (e.g. 0000 or 0001)");
            //
            //StartBatchDocIDAt_Label
            //
            StartBatchDocIDAt_Label.Anchor=AnchorStyles.Right;
            StartBatchDocIDAt_Label.AutoSize=true;
            StartBatchDocIDAt_Label.Location=new System.Drawing.Point(422, 123);
            StartBatchDocIDAt_Label.Margin=new Padding(4);
            StartBatchDocIDAt_Label.Name="StartBatchDocIDAt_Label";
            StartBatchDocIDAt_Label.Size=new System.Drawing.Size(190, 22);
            StartBatchDocIDAt_Label.TabIndex=3;
            StartBatchDocIDAt_Label.Text="Restart document Id at";
            //
            //NoBatchIDs_Radio
            //
            NoBatchIDs_Radio.AutoSize=true;
            DocumentIds_TableLayoutPanel.SetColumnSpan(NoBatchIDs_Radio, 4);
            NoBatchIDs_Radio.Location=new System.Drawing.Point(4, 4);
            NoBatchIDs_Radio.Margin=new Padding(4);
            NoBatchIDs_Radio.Name="NoBatchIDs_Radio";
            NoBatchIDs_Radio.Size=new System.Drawing.Size(413, 26);
            NoBatchIDs_Radio.TabIndex=24;
            NoBatchIDs_Radio.TabStop=true;
            NoBatchIDs_Radio.Text="Do not generate batch and document identifiers";
            NoBatchIDs_Radio.UseVisualStyleBackColor=true;
            NoBatchIDs_Radio.CheckedChanged+=BatchID_Radio_CheckedChanged;
            //
            //LocalBatchIDs_Radio
            //
            LocalBatchIDs_Radio.AutoSize=true;
            DocumentIds_TableLayoutPanel.SetColumnSpan(LocalBatchIDs_Radio, 4);
            LocalBatchIDs_Radio.Location=new System.Drawing.Point(4, 38);
            LocalBatchIDs_Radio.Margin=new Padding(4);
            LocalBatchIDs_Radio.Name="LocalBatchIDs_Radio";
            LocalBatchIDs_Radio.Padding=new Padding(0, 12, 0, 0);
            LocalBatchIDs_Radio.Size=new System.Drawing.Size(513, 38);
            LocalBatchIDs_Radio.TabIndex=25;
            LocalBatchIDs_Radio.TabStop=true;
            LocalBatchIDs_Radio.Text="Generate batch and document identifiers on this workstation";
            LocalBatchIDs_Radio.UseVisualStyleBackColor=true;
            LocalBatchIDs_Radio.CheckedChanged+=BatchID_Radio_CheckedChanged;
            //
            //ServerBatchIDs_Radio
            //
            ServerBatchIDs_Radio.AutoSize=true;
            DocumentIds_TableLayoutPanel.SetColumnSpan(ServerBatchIDs_Radio, 5);
            ServerBatchIDs_Radio.Location=new System.Drawing.Point(4, 156);
            ServerBatchIDs_Radio.Margin=new Padding(4);
            ServerBatchIDs_Radio.Name="ServerBatchIDs_Radio";
            ServerBatchIDs_Radio.Padding=new Padding(0, 12, 0, 0);
            ServerBatchIDs_Radio.Size=new System.Drawing.Size(458, 38);
            ServerBatchIDs_Radio.TabIndex=26;
            ServerBatchIDs_Radio.TabStop=true;
            ServerBatchIDs_Radio.Text="Use server-generated batch and document identifiers";
            ServerBatchIDs_Radio.UseVisualStyleBackColor=true;
            ServerBatchIDs_Radio.CheckedChanged+=BatchID_Radio_CheckedChanged;
            //
            //ServerBatchIDCounter_Combo
            //
            DocumentIds_TableLayoutPanel.SetColumnSpan(ServerBatchIDCounter_Combo, 2);
            ServerBatchIDCounter_Combo.DropDownStyle=ComboBoxStyle.DropDownList;
            ServerBatchIDCounter_Combo.FormattingEnabled=true;
            ServerBatchIDCounter_Combo.Location=new System.Drawing.Point(191, 202);
            ServerBatchIDCounter_Combo.Margin=new Padding(4);
            ServerBatchIDCounter_Combo.Name="ServerBatchIDCounter_Combo";
            ServerBatchIDCounter_Combo.Size=new System.Drawing.Size(331, 30);
            ServerBatchIDCounter_Combo.TabIndex=27;
            //
            //ServerDocIDCounter_Combo
            //
            DocumentIds_TableLayoutPanel.SetColumnSpan(ServerDocIDCounter_Combo, 2);
            ServerDocIDCounter_Combo.DropDownStyle=ComboBoxStyle.DropDownList;
            ServerDocIDCounter_Combo.FormattingEnabled=true;
            ServerDocIDCounter_Combo.Location=new System.Drawing.Point(191, 240);
            ServerDocIDCounter_Combo.Margin=new Padding(4);
            ServerDocIDCounter_Combo.Name="ServerDocIDCounter_Combo";
            ServerDocIDCounter_Combo.Size=new System.Drawing.Size(331, 30);
            ServerDocIDCounter_Combo.TabIndex=28;
            //
            //ServerBatchIDCounter_Label
            //
            ServerBatchIDCounter_Label.Anchor=AnchorStyles.Right;
            ServerBatchIDCounter_Label.AutoSize=true;
            ServerBatchIDCounter_Label.Location=new System.Drawing.Point(105, 206);
            ServerBatchIDCounter_Label.Margin=new Padding(4, 0, 4, 0);
            ServerBatchIDCounter_Label.Name="ServerBatchIDCounter_Label";
            ServerBatchIDCounter_Label.Size=new System.Drawing.Size(78, 22);
            ServerBatchIDCounter_Label.TabIndex=29;
            ServerBatchIDCounter_Label.Text="Batch ID";
            //
            //ServerDocIDCounter_Label
            //
            ServerDocIDCounter_Label.Anchor=AnchorStyles.Right;
            ServerDocIDCounter_Label.AutoSize=true;
            ServerDocIDCounter_Label.Location=new System.Drawing.Point(70, 244);
            ServerDocIDCounter_Label.Margin=new Padding(4, 0, 4, 0);
            ServerDocIDCounter_Label.Name="ServerDocIDCounter_Label";
            ServerDocIDCounter_Label.Size=new System.Drawing.Size(113, 22);
            ServerDocIDCounter_Label.TabIndex=30;
            ServerDocIDCounter_Label.Text="Document ID";
            //
            //ServerIDCounterMessage_Label
            //
            ServerIDCounterMessage_Label.Anchor=AnchorStyles.Left;
            ServerIDCounterMessage_Label.AutoSize=true;
            DocumentIds_TableLayoutPanel.SetColumnSpan(ServerIDCounterMessage_Label, 3);
            ServerIDCounterMessage_Label.Location=new System.Drawing.Point(191, 283);
            ServerIDCounterMessage_Label.Margin=new Padding(4, 9, 4, 0);
            ServerIDCounterMessage_Label.Name="ServerIDCounterMessage_Label";
            ServerIDCounterMessage_Label.Size=new System.Drawing.Size(190, 22);
            ServerIDCounterMessage_Label.TabIndex=31;
            ServerIDCounterMessage_Label.Text="(ID counter messages)";
            //
            //JobStatus_TableLayoutPanel
            //
            JobStatus_TableLayoutPanel.AutoSize=true;
            JobStatus_TableLayoutPanel.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            JobStatus_TableLayoutPanel.ColumnCount=2;
            JobStatus_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            JobStatus_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            JobStatus_TableLayoutPanel.Controls.Add(JobStatus_Label, 0, 0);
            JobStatus_TableLayoutPanel.Controls.Add(JobStatus_TextBox, 1, 0);
            JobStatus_TableLayoutPanel.Dock=DockStyle.Top;
            JobStatus_TableLayoutPanel.Location=new System.Drawing.Point(0, 831);
            JobStatus_TableLayoutPanel.Margin=new Padding(0);
            JobStatus_TableLayoutPanel.Name="JobStatus_TableLayoutPanel";
            JobStatus_TableLayoutPanel.RowCount=1;
            JobStatus_TableLayoutPanel.RowStyles.Add(new RowStyle());
            JobStatus_TableLayoutPanel.Size=new System.Drawing.Size(1236, 36);
            JobStatus_TableLayoutPanel.TabIndex=2;
            //
            //JobStatus_Label
            //
            JobStatus_Label.Anchor=AnchorStyles.Left;
            JobStatus_Label.AutoSize=true;
            JobStatus_Label.Location=new System.Drawing.Point(4, 7);
            JobStatus_Label.Margin=new Padding(4, 0, 4, 0);
            JobStatus_Label.Name="JobStatus_Label";
            JobStatus_Label.Size=new System.Drawing.Size(92, 22);
            JobStatus_Label.TabIndex=0;
            JobStatus_Label.Text="Job status";
            //
            //JobStatus_TextBox
            //
            JobStatus_TextBox.Anchor=AnchorStyles.Left|AnchorStyles.Right;
            JobStatus_TextBox.Location=new System.Drawing.Point(104, 4);
            JobStatus_TextBox.Margin=new Padding(4);
            JobStatus_TextBox.Name="JobStatus_TextBox";
            JobStatus_TextBox.ReadOnly=true;
            JobStatus_TextBox.Size=new System.Drawing.Size(1128, 28);
            JobStatus_TextBox.TabIndex=1;
            //
            //TopButtons_TableLayoutPanel
            //
            TopButtons_TableLayoutPanel.AutoSize=true;
            TopButtons_TableLayoutPanel.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            TopButtons_TableLayoutPanel.ColumnCount=6;
            TopButtons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            TopButtons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TopButtons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TopButtons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TopButtons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TopButtons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            TopButtons_TableLayoutPanel.Controls.Add(RouteName_ComboBox, 0, 0);
            TopButtons_TableLayoutPanel.Controls.Add(NewRoute_Button, 1, 0);
            TopButtons_TableLayoutPanel.Controls.Add(CopyRoute_Button, 2, 0);
            TopButtons_TableLayoutPanel.Controls.Add(RenameRoute_Button, 3, 0);
            TopButtons_TableLayoutPanel.Controls.Add(DeleteRoute_Button, 4, 0);
            TopButtons_TableLayoutPanel.Controls.Add(EditNotes_Button, 5, 0);
            TopButtons_TableLayoutPanel.Dock=DockStyle.Top;
            TopButtons_TableLayoutPanel.Location=new System.Drawing.Point(0, 0);
            TopButtons_TableLayoutPanel.Margin=new Padding(0);
            TopButtons_TableLayoutPanel.Name="TopButtons_TableLayoutPanel";
            TopButtons_TableLayoutPanel.RowCount=1;
            TopButtons_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TopButtons_TableLayoutPanel.Size=new System.Drawing.Size(1236, 50);
            TopButtons_TableLayoutPanel.TabIndex=0;
            //
            //RouteName_ComboBox
            //
            RouteName_ComboBox.Anchor=AnchorStyles.Left | AnchorStyles.Right;
            RouteName_ComboBox.DropDownStyle=ComboBoxStyle.DropDownList;
            RouteName_ComboBox.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            RouteName_ComboBox.FormattingEnabled=true;
            RouteName_ComboBox.Location=new System.Drawing.Point(4, 10);
            RouteName_ComboBox.Margin=new Padding(4);
            RouteName_ComboBox.MinimumSize=new System.Drawing.Size(373, 0);
            RouteName_ComboBox.Name="RouteName_ComboBox";
            RouteName_ComboBox.Size=new System.Drawing.Size(673, 30);
            RouteName_ComboBox.TabIndex=0;
            RouteName_ComboBox.SelectedIndexChanged+=RouteName_ComboBox_SelectedIndexChanged;
            RouteName_ComboBox.TextChanged+=RouteName_ComboBox_TextChanged;
            //
            //NewRoute_Button
            //
            NewRoute_Button.Anchor=AnchorStyles.None;
            NewRoute_Button.AutoSize=true;
            NewRoute_Button.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            NewRoute_Button.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            NewRoute_Button.Icon=(System.Drawing.Icon) resources.GetObject("NewRoute_Button.Icon");
            NewRoute_Button.IconAlignment=System.Drawing.ContentAlignment.MiddleLeft;
            NewRoute_Button.IconMargin=6;
            NewRoute_Button.IconSize=16;
            NewRoute_Button.Location=new System.Drawing.Point(685, 4);
            NewRoute_Button.Margin=new Padding(4);
            NewRoute_Button.MinimumSize=new System.Drawing.Size(117, 42);
            NewRoute_Button.Name="NewRoute_Button";
            NewRoute_Button.Padding=new Padding(30, 0, 0, 0);
            NewRoute_Button.Size=new System.Drawing.Size(117, 42);
            NewRoute_Button.TabIndex=1;
            NewRoute_Button.Text="New";
            NewRoute_Button.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            NewRoute_Button.UseVisualStyleBackColor=true;
            NewRoute_Button.Click+=NewRoute_Button_Click;
            //
            //CopyRoute_Button
            //
            CopyRoute_Button.Anchor=AnchorStyles.None;
            CopyRoute_Button.AutoSize=true;
            CopyRoute_Button.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            CopyRoute_Button.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            CopyRoute_Button.Icon=(System.Drawing.Icon) resources.GetObject("CopyRoute_Button.Icon");
            CopyRoute_Button.IconAlignment=System.Drawing.ContentAlignment.MiddleLeft;
            CopyRoute_Button.IconMargin=6;
            CopyRoute_Button.IconSize=16;
            CopyRoute_Button.Location=new System.Drawing.Point(810, 4);
            CopyRoute_Button.Margin=new Padding(4);
            CopyRoute_Button.MinimumSize=new System.Drawing.Size(117, 42);
            CopyRoute_Button.Name="CopyRoute_Button";
            CopyRoute_Button.Padding=new Padding(30, 0, 0, 0);
            CopyRoute_Button.Size=new System.Drawing.Size(117, 42);
            CopyRoute_Button.TabIndex=2;
            CopyRoute_Button.Text="Copy";
            CopyRoute_Button.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            CopyRoute_Button.UseVisualStyleBackColor=true;
            CopyRoute_Button.Click+=CopyRoute_Button_Click;
            //
            //RenameRoute_Button
            //
            RenameRoute_Button.Anchor=AnchorStyles.None;
            RenameRoute_Button.AutoSize=true;
            RenameRoute_Button.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            RenameRoute_Button.Enabled=false;
            RenameRoute_Button.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            RenameRoute_Button.Icon=(System.Drawing.Icon) resources.GetObject("RenameRoute_Button.Icon");
            RenameRoute_Button.IconAlignment=System.Drawing.ContentAlignment.MiddleLeft;
            RenameRoute_Button.IconMargin=6;
            RenameRoute_Button.IconSize=16;
            RenameRoute_Button.Location=new System.Drawing.Point(935, 4);
            RenameRoute_Button.Margin=new Padding(4);
            RenameRoute_Button.MinimumSize=new System.Drawing.Size(117, 42);
            RenameRoute_Button.Name="RenameRoute_Button";
            RenameRoute_Button.Padding=new Padding(30, 0, 0, 0);
            RenameRoute_Button.Size=new System.Drawing.Size(117, 42);
            RenameRoute_Button.TabIndex=3;
            RenameRoute_Button.Text="Rename";
            RenameRoute_Button.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            RenameRoute_Button.UseVisualStyleBackColor=true;
            RenameRoute_Button.Click+=RenameRoute_Button_Click;
            //
            //DeleteRoute_Button
            //
            DeleteRoute_Button.Anchor=AnchorStyles.None;
            DeleteRoute_Button.AutoSize=true;
            DeleteRoute_Button.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            DeleteRoute_Button.Enabled=false;
            DeleteRoute_Button.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            DeleteRoute_Button.Icon=(System.Drawing.Icon) resources.GetObject("DeleteRoute_Button.Icon");
            DeleteRoute_Button.IconAlignment=System.Drawing.ContentAlignment.MiddleLeft;
            DeleteRoute_Button.IconMargin=6;
            DeleteRoute_Button.IconSize=16;
            DeleteRoute_Button.Location=new System.Drawing.Point(1060, 4);
            DeleteRoute_Button.Margin=new Padding(4);
            DeleteRoute_Button.MinimumSize=new System.Drawing.Size(117, 42);
            DeleteRoute_Button.Name="DeleteRoute_Button";
            DeleteRoute_Button.Padding=new Padding(30, 0, 0, 0);
            DeleteRoute_Button.Size=new System.Drawing.Size(117, 42);
            DeleteRoute_Button.TabIndex=4;
            DeleteRoute_Button.Text="Delete";
            DeleteRoute_Button.TextAlign=System.Drawing.ContentAlignment.MiddleLeft;
            DeleteRoute_Button.UseVisualStyleBackColor=true;
            DeleteRoute_Button.Click+=DeleteRoute_Button_Click;
            //
            //EditNotes_Button
            //
            EditNotes_Button.AutoSize=true;
            EditNotes_Button.AutoSizeMode=AutoSizeMode.GrowAndShrink;
            EditNotes_Button.Image=Properties.Resources.EditNotes;
            EditNotes_Button.ImageAlign=System.Drawing.ContentAlignment.MiddleLeft;
            EditNotes_Button.Location=new System.Drawing.Point(1190, 4);
            EditNotes_Button.Margin=new Padding(9, 4, 4, 4);
            EditNotes_Button.MinimumSize=new System.Drawing.Size(42, 42);
            EditNotes_Button.Name="EditNotes_Button";
            EditNotes_Button.Size=new System.Drawing.Size(42, 42);
            EditNotes_Button.TabIndex=5;
            Main_ToolTip.SetToolTip(EditNotes_Button, "Edit Notes");
            EditNotes_Button.UseVisualStyleBackColor=true;
            EditNotes_Button.Click+=EditNotes_Button_Click;
            //
            //Server_FlowLayoutPanel
            //
            Server_FlowLayoutPanel.Controls.Add(ServerNameCaption_Label);
            Server_FlowLayoutPanel.Controls.Add(ServerNameValue_Label);
            Server_FlowLayoutPanel.Controls.Add(ServerDescriptionCaption_Label);
            Server_FlowLayoutPanel.Controls.Add(ServerDescriptionValue_Label);
            Server_FlowLayoutPanel.Controls.Add(ServerInstanceCaption_Label);
            Server_FlowLayoutPanel.Controls.Add(ServerInstanceValue_Label);
            Server_FlowLayoutPanel.Dock=DockStyle.Fill;
            Server_FlowLayoutPanel.Location=new System.Drawing.Point(3, 801);
            Server_FlowLayoutPanel.Name="Server_FlowLayoutPanel";
            Server_FlowLayoutPanel.Size=new System.Drawing.Size(1230, 27);
            Server_FlowLayoutPanel.TabIndex=3;
            //
            //ServerNameCaption_Label
            //
            ServerNameCaption_Label.AutoSize=true;
            ServerNameCaption_Label.Location=new System.Drawing.Point(3, 4);
            ServerNameCaption_Label.Margin=new Padding(3, 4, 0, 4);
            ServerNameCaption_Label.Name="ServerNameCaption_Label";
            ServerNameCaption_Label.Size=new System.Drawing.Size(120, 22);
            ServerNameCaption_Label.TabIndex=0;
            ServerNameCaption_Label.Text="Server Name:";
            //
            //ServerNameValue_Label
            //
            ServerNameValue_Label.AutoSize=true;
            ServerNameValue_Label.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            ServerNameValue_Label.Location=new System.Drawing.Point(123, 4);
            ServerNameValue_Label.Margin=new Padding(0, 4, 3, 4);
            ServerNameValue_Label.Name="ServerNameValue_Label";
            ServerNameValue_Label.Size=new System.Drawing.Size(72, 22);
            ServerNameValue_Label.TabIndex=1;
            ServerNameValue_Label.Text="(name)";
            //
            //ServerDescriptionCaption_Label
            //
            ServerDescriptionCaption_Label.AutoSize=true;
            ServerDescriptionCaption_Label.Location=new System.Drawing.Point(207, 4);
            ServerDescriptionCaption_Label.Margin=new Padding(9, 4, 0, 4);
            ServerDescriptionCaption_Label.Name="ServerDescriptionCaption_Label";
            ServerDescriptionCaption_Label.Size=new System.Drawing.Size(105, 22);
            ServerDescriptionCaption_Label.TabIndex=2;
            ServerDescriptionCaption_Label.Text="Description:";
            //
            //ServerDescriptionValue_Label
            //
            ServerDescriptionValue_Label.AutoSize=true;
            ServerDescriptionValue_Label.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            ServerDescriptionValue_Label.Location=new System.Drawing.Point(312, 4);
            ServerDescriptionValue_Label.Margin=new Padding(0, 4, 3, 4);
            ServerDescriptionValue_Label.Name="ServerDescriptionValue_Label";
            ServerDescriptionValue_Label.Size=new System.Drawing.Size(122, 22);
            ServerDescriptionValue_Label.TabIndex=3;
            ServerDescriptionValue_Label.Text="(description)";
            //
            //ServerInstanceCaption_Label
            //
            ServerInstanceCaption_Label.AutoSize=true;
            ServerInstanceCaption_Label.Location =new System.Drawing.Point(446, 4);
            ServerInstanceCaption_Label.Margin=new Padding(9, 4, 0, 4);
            ServerInstanceCaption_Label.Name="ServerInstanceCaption_Label";
            ServerInstanceCaption_Label.Size=new System.Drawing.Size(82, 22);
            ServerInstanceCaption_Label.TabIndex=4;
            ServerInstanceCaption_Label.Text="Instance:";
            //
            //ServerInstanceValue_Label
            //
            ServerInstanceValue_Label.AutoSize=true;
            ServerInstanceValue_Label.Font=new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            ServerInstanceValue_Label.Location=new System.Drawing.Point(528, 4);
            ServerInstanceValue_Label.Margin=new Padding(0, 4, 3, 4);
            ServerInstanceValue_Label.Name="ServerInstanceValue_Label";
            ServerInstanceValue_Label.Size=new System.Drawing.Size(21, 22);
            ServerInstanceValue_Label.TabIndex=5;
            ServerInstanceValue_Label.Text="1";
            //
            //Route_Form
            //
            AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(1252, 1012);
            Controls.Add(Form_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(1186, 863);
            Name = "Route_Form";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Routing Server Admin";
            Shown += Route_Form_Shown;
            Form_TableLayoutPanel.ResumeLayout(false);
            Form_TableLayoutPanel.PerformLayout();
            Buttons_TableLayoutPanel.ResumeLayout(false);
            Buttons_TableLayoutPanel.PerformLayout();
            SelectModifyRouteType_GroupBox.ResumeLayout(false);
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Main_TabControl.ResumeLayout(false);
            Mode_TabPage.ResumeLayout(false);
            RoutingMode_GroupBox.ResumeLayout(false);
            RoutingMode_GroupBox.PerformLayout();
            RoutingMode_TableLayoutPanel.ResumeLayout(false);
            RoutingMode_TableLayoutPanel.PerformLayout();
            RouteUsing_TableLayoutPanel.ResumeLayout(false);
            RouteUsing_TableLayoutPanel.PerformLayout();
            RouteModes_TabControl.ResumeLayout(false);
            Mode2_TabPage.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            Mode4_TabPage.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            Mode5_TabPage.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            Mode6_TabPage.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            Mode7_TabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(PdfRoutingActions_DataGridView)).EndInit();
            Overrides_GroupBox.ResumeLayout(false);
            Overrides_GroupBox.PerformLayout();
            Overrides_FlowLayoutPanel.ResumeLayout(false);
            Overrides_FlowLayoutPanel.PerformLayout();
            Import_TabPage.ResumeLayout(false);
            ImportSettings_GroupBox.ResumeLayout(false);
            InboundImportSettings_TableLayoutPanel.ResumeLayout(false);
            InboundImportSettings_TableLayoutPanel.PerformLayout();
            PollingInterval_FlowLayoutPanel.ResumeLayout(false);
            PollingInterval_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(ImportFileCacheLimit_NumericUpDown)).EndInit();
            Subfolders_FlowLayoutPanel.ResumeLayout(false);
            Subfolders_FlowLayoutPanel.PerformLayout();
            Indexes_FlowLayoutPanel.ResumeLayout(false);
            Indexes_FlowLayoutPanel.PerformLayout();
            ImportEmail_TableLayoutPanel.ResumeLayout(false);
            Import_StackPanel.ResumeLayout(false);
            ImportPropertyGrid_TabPage.ResumeLayout(false);
            ImportConnectorProfile_TabPage.ResumeLayout(false);
            MoveLargeDocuments_TabPage.ResumeLayout(false);
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            FileSize_FlowLayoutPanel.ResumeLayout(false);
            FileSize_FlowLayoutPanel.PerformLayout();
            PageCount_FlowLayoutPanel.ResumeLayout(false);
            PageCount_FlowLayoutPanel.PerformLayout();
            MoveLargeFilesTarget_FlowLayoutPanel.ResumeLayout(false);
            MoveLargeFilesTarget_FlowLayoutPanel.PerformLayout();
            Enhancement_TabPage.ResumeLayout(false);
            Enhancement_TableLayoutPanel.ResumeLayout(false);
            Enhancement_TableLayoutPanel.PerformLayout();
            OutputEnhancementOptions_GroupBox.ResumeLayout(false);
            InputEnhancementOptions_GroupBox.ResumeLayout(false);
            Profiling_TabPage.ResumeLayout(false);
            Profiling_TabPage.PerformLayout();
            DocumentSeparatorMethods_GroupBox.ResumeLayout(false);
            DocumentSeparatorMethods_GroupBox.PerformLayout();
            DocumentSeparatorMethods_TableLayoutPanel.ResumeLayout(false);
            DocumentSeparatorMethods_TableLayoutPanel.PerformLayout();
            SeparatorPages_FlowLayoutPanel.ResumeLayout(false);
            SeparatorPages_FlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(SeparatorWhitePercent_NumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(SeparatorPageSearchPercent_NumericUpDown)).EndInit();
            Rules_TabPage.ResumeLayout(false);
            Rules_TableLayoutPanel.ResumeLayout(false);
            Rules_TableLayoutPanel.PerformLayout();
            RuleName_TableLayoutPanel.ResumeLayout(false);
            RuleName_TableLayoutPanel.PerformLayout();
            RuleSettings_StackPanel.ResumeLayout(false);
            RuleKeywords_TabPage.ResumeLayout(false);
            RuleKeywords_TableLayoutPanel.ResumeLayout(false);
            KeywordExclusionList_GroupBox.ResumeLayout(false);
            KeywordExclusionList_TableLayoutPanel.ResumeLayout(false);
            KeywordExclusionList_TableLayoutPanel.PerformLayout();
            MatchThreshold_TableLayoutPanel.ResumeLayout(false);
            MatchThreshold_TableLayoutPanel.PerformLayout();
            KeywordMatchList_GroupBox.ResumeLayout(false);
            KeywordMatchList_TableLayoutPanel.ResumeLayout(false);
            KeywordMatchList_TableLayoutPanel.PerformLayout();
            RulesMatchThreshold_TableLayoutPanel.ResumeLayout(false);
            RulesMatchThreshold_TableLayoutPanel.PerformLayout();
            RulePropertyGrid_TabPage.ResumeLayout(false);
            OutputConnectorProfile_TabPage.ResumeLayout(false);
            Ocr_TabPage.ResumeLayout(false);
            Ocr_TabPage.PerformLayout();
            OcrOptions_GroupBox.ResumeLayout(false);
            OcrOptions_GroupBox.PerformLayout();
            OcrOptions_TableLayoutPanel.ResumeLayout(false);
            OcrOptions_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(OCRConfidenceThreshold_UpDown)).EndInit();
            flowLayoutPanel17.ResumeLayout(false);
            flowLayoutPanel17.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(QuestionablePagePercentage_UpDown)).EndInit();
            Logging_TabPage.ResumeLayout(false);
            LoggingSettings_GroupBox.ResumeLayout(false);
            LoggingSettings_GroupBox.PerformLayout();
            LoggingSettings_TableLayoutPanel.ResumeLayout(false);
            LoggingSettings_TableLayoutPanel.PerformLayout();
            Folders_TableLayoutPanel.ResumeLayout(false);
            Folders_TableLayoutPanel.PerformLayout();
            ExceptionRules_TableLayoutPanel.ResumeLayout(false);
            ExceptionRules_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(DisableAfterConsecutiveErrorCount_OINumericUpDown)).EndInit();
            ErrorFileNaming_FlowLayoutPanel.ResumeLayout(false);
            ErrorFileNaming_FlowLayoutPanel.PerformLayout();
            Cascading_TabPage.ResumeLayout(false);
            CascadeRoute_GroupBox.ResumeLayout(false);
            CascadeRoute_GroupBox.PerformLayout();
            CascadeRoute_TableLayoutPanel.ResumeLayout(false);
            CascadeRoute_TableLayoutPanel.PerformLayout();
            DoxLimit_TableLayoutPanel.ResumeLayout(false);
            DoxLimit_TableLayoutPanel.PerformLayout();
            Processing_TabPage.ResumeLayout(false);
            ProcessingDisplay_GroupBox.ResumeLayout(false);
            ProcessingDisplay_TableLayoutPanel.ResumeLayout(false);
            ProcessingDisplay_TableLayoutPanel.PerformLayout();
            ProcessedHistory_GroupBox.ResumeLayout(false);
            ProcessedHistory_GroupBox.PerformLayout();
            ProcessingHistory_TableLayoutPanel.ResumeLayout(false);
            ProcessingHistory_TableLayoutPanel.PerformLayout();
            Routed_TableLayoutPanel.ResumeLayout(false);
            Routed_TableLayoutPanel.PerformLayout();
            MatchedByRule_TableLayoutPanel.ResumeLayout(false);
            MatchedByRule_TableLayoutPanel.PerformLayout();
            Since_TableLayoutPanel.ResumeLayout(false);
            Since_TableLayoutPanel.PerformLayout();
            Schedule_TabPage.ResumeLayout(false);
            Schedule_Frame.ResumeLayout(false);
            Schedule_Layout.ResumeLayout(false);
            Schedule_Layout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(Schedule_Grid)).EndInit();
            ScheduleButtons_Layout.ResumeLayout(false);
            Identifiers_TabPage.ResumeLayout(false);
            Identifiers_TabPage.PerformLayout();
            DocumentIds_TableLayoutPanel.ResumeLayout(false);
            DocumentIds_TableLayoutPanel.PerformLayout();
            JobStatus_TableLayoutPanel.ResumeLayout(false);
            JobStatus_TableLayoutPanel.PerformLayout();
            TopButtons_TableLayoutPanel.ResumeLayout(false);
            TopButtons_TableLayoutPanel.PerformLayout();
            Server_FlowLayoutPanel.ResumeLayout(false);
            Server_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
