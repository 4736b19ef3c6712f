/*
 * Shows a modal review of the OCR words on one page image whose confidence is below a threshold
 * and whose box has a positive size, and lets the operator accept, retype or blank each one.
 * ShowForm finds the first such word and opens the dialog with SetupForm as its setup step. The
 * Shown handler then scrolls the image to that word, outlines it and puts its text in the edit
 * box. The button handlers move _currentWordIndex through the shared _ocrWords array and write
 * CorrectedText on accept or discard. Each handler closes with a DialogResult plus an
 * OcrCorrectionsAction, which ShowForm hands back through its ref parameters, while _zoomFactor
 * tracks the operator's zoom between words.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Recognition.Text;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Recognition.Text.UI.WinForms
{
    /// <summary>
    /// OCR Corrections form, used to collect corrected OCR words 
    /// </summary>
    internal class OcrCorrections_Form : FenveTia
    {
        /// <summary>
        /// Words of the page under review. This is the array the caller passed to ShowForm, which
        /// the handlers index by _currentWordIndex and edit in place.
        /// </summary>
        private RecognitionWord[] _ocrWords = [];
        /// <summary>
        /// Outcome reported back through ShowForm's ref parameter. The skip and cancel buttons set
        /// their own value; every other path leaves None.
        /// </summary>
        private OcrCorrectionsAction _dialogAction;
        /// <summary>
        /// Index into _ocrWords of the word on screen. ShowForm sets it to the first questionable
        /// word, or to -1 when there is none.
        /// </summary>
        private int _currentWordIndex;
        /// <summary>
        /// Only words with Confidence strictly below this value count as questionable, so a word
        /// whose confidence equals it is not offered.
        /// </summary>
        private int _ocrConfidenceThreshold;
        private string _filePath = string.Empty;
        private int _pageNumber;
        /// <summary>
        /// View scale used by NavigateToWord. SetupForm resets it to 0.5, and the view's
        /// ZoomFactorChanged event updates it.
        /// </summary>
        private double _zoomFactor;

        /// <summary>
        /// Initialises a new instance of the OcrCorrections_Form class
        /// </summary>
        /// <param name="app_context">Current application context</param>
        /// /// <param name="logger">Logger instance</param>
        public OcrCorrections_Form( AppContext app_context, ILogger logger )
            : base( app_context, logger )
        {
            InitializeComponent();

            // Must run after InitializeComponent, because that is where ImagXpress_Control is
            // created; before that call the field is null.
            UnlockControls();
        }

        /// <summary>
        /// Unlock controls
        /// </summary>
        private void UnlockControls()
        {
            ( (IImagXpressLicensing)ExternalLicensingProxy.Instance ).Unlock( ImagXpress_Control );
        }

        /// <summary>
        /// Set the form up
        /// </summary>
        /// <returns></returns>
        private bool SetupForm()
        {
            try
            {
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - OCR Corrections";

                // Loads only the requested page of the file into the viewer. Any failure here
                // falls into the catch, and SetupForm returns false.
                ImageXView_Control.Image = ImageX.FromFile( ImagXpress_Control, _filePath, _pageNumber );

                // Binding the annotation control to the viewer's window handle is what lets the
                // highlight rectangle appear over the image.
                NotateXpress_Control.ClientWindow = ImageXView_Control.Handle;

                // Clearing the layers and adding exactly one gives NavigateToWord a Layers[0] to
                // draw into.
                NotateXpress_Control.Layers.Clear();

                var layer1 = new Layer();
                NotateXpress_Control.Layers.Add( layer1 );

                // Each setup starts at half scale, dropping any zoom the operator chose on an
                // earlier showing of this form.
                _zoomFactor = 0.5f;

                // Leaves 75 pixels at the bottom for the text box panel. Fixing Panel2 keeps that
                // height when the form is resized, so the image panel takes up the change.
                Main_SplitContainer.SplitterDistance = Main_SplitContainer.Height - 75;
                Main_SplitContainer.FixedPanel = FixedPanel.Panel2;

                return true;
            }
            catch ( Exception ex )
            {
                _logger.LogError( "{ex}", ex );

                return false;
            }
        }

        /// <summary>
        /// Show the form
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="file_path"></param>
        /// <param name="page_number"></param>
        /// <param name="ocr_confidence_threshold"></param>
        /// <param name="ocr_words"></param>
        /// <param name="dialog_action"></param>
        /// <returns></returns>
        internal DialogResult ShowForm( IWin32Window owner, string file_path, int page_number, int ocr_confidence_threshold, ref RecognitionWord[] ocr_words, ref OcrCorrectionsAction dialog_action )
        {
            try
            {
                _ocrWords = ocr_words;
                // Reset so that an action stored during an earlier showing of the same form cannot
                // carry into this one.
                _dialogAction = OcrCorrectionsAction.None;
                _ocrConfidenceThreshold = ocr_confidence_threshold;
                // Passing -1 makes the forward search start at index 0.
                _currentWordIndex = GetNextQuestionableWordIndex( -1 );

                _filePath = file_path;
                _pageNumber = page_number;

                // When no word qualifies, the dialog is never shown. The method then returns the
                // form's unset DialogResult, which WinForms starts at None.
                if ( _currentWordIndex != -1 )
                {
                    _logger.LogInformation( "Found questionable word at index " + _currentWordIndex );

                    // An Abort result from the dialog helper becomes Cancel, replacing any action
                    // a button stored.
                    if ( ShowOIDialog( owner, SetupForm ) == DialogResult.Abort )
                        _dialogAction = OcrCorrectionsAction.Cancel;
                }
                else
                {
                    _logger.LogInformation( "No questionable words found - not showing OCR Corrections Form" );

                    _dialogAction = OcrCorrectionsAction.None;
                }

                // _ocrWords is only ever assigned from ocr_words, so this returns the caller's own
                // array, now holding CorrectedText on each word that was accepted or discarded.
                ocr_words = _ocrWords;
                dialog_action = _dialogAction;

                return DialogResult;
            }
            catch ( Exception ex )
            {
                // If the exception happens before the write-back, both ref arguments stay as the
                // caller passed them.
                _logger.LogError( "{ex}", ex );

                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Update an OCR word definition
        /// </summary>
        /// <param name="word_index"></param>
        /// <param name="new_text"></param>
        private void UpdateOcrWord( int word_index, string new_text )
        {
            // An index at or past the end of the array is ignored, and nothing is logged for it.
            if ( _ocrWords != null && word_index < _ocrWords.Length )
            {
                _logger.LogDebug( $"Updating word {word_index} with text '{new_text}'" );

                // TrimEnd drops trailing spaces and line breaks typed into the multiline box, so
                // "word \r\n" is stored as "word". Leading spaces are kept.
                _ocrWords[word_index].CorrectedText = new_text.TrimEnd();
            }
        }

        /// <summary>
        /// Get the index of the next questionable word 
        /// </summary>
        /// <param name="start_index"></param>
        /// <returns></returns>
        private int GetNextQuestionableWordIndex( int start_index )
        {
            // Find the next word that has OCR confidence below the profile-defined threshold
            if ( _ocrWords != null && _ocrWords.Length > 0 )
            {
                // With confidences 90, 40, 95, 30 and a threshold of 50, a start of -1 returns 1,
                // a start of 1 returns 3, and a start of 3 returns -1.
                for ( int x = start_index + 1; x < _ocrWords.Length; x++ )
                {
                    // A low-confidence word with zero width or zero height fails this test, so the
                    // questionable-word search never reaches it.
                    if ( _ocrWords[x].Confidence < _ocrConfidenceThreshold &&
                         _ocrWords[x].Height > 0 &&
                         _ocrWords[x].Width > 0
                    )
                    {
                        _logger.LogDebug( $"Next questionable word index is {x}" );
                        return x;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Get the index of the previous questionable word 
        /// </summary>
        /// <param name="start_index"></param>
        /// <returns></returns>
        private int GetPreviousQuestionableWordIndex( int start_index )
        {
            // Find the previous word that has OCR confidence below the profile-defined threshold
            if ( _ocrWords != null && _ocrWords.Length > 0 )
            {
                // Mirrors the forward search, starting one before start_index. A start of 0 or
                // less returns -1 without entering the loop.
                for ( int x = start_index - 1; x >= 0; x-- )
                {
                    if ( _ocrWords[x].Confidence < _ocrConfidenceThreshold &&
                         _ocrWords[x].Height > 0 &&
                         _ocrWords[x].Width > 0
                    )
                    {
                        _logger.LogDebug( $"Previous questionable word index is {x}" );
                        return x;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Navigate to the indicated word
        /// </summary>
        /// <param name="word_index"></param>
        private void NavigateToWord( int word_index )
        {
            try
            {
                // An out-of-range index, such as -1, throws here and is caught below. The earlier
                // highlight and text then stay on screen.
                RecognitionWord ocr_word = _ocrWords[word_index];

                // Move to the centre of the word
                double xdplacement = ( ocr_word.Left - ocr_word.Width ) * _zoomFactor / 1.1;
                // The results are truncated to int below. Both offsets are scaled by the current
                // zoom factor, so they are in view pixels; at the starting zoom of 0.5 the x offset
                // is ( Left - Width ) / 2.2, as before.
                double ydplacement = ( ocr_word.Top - ocr_word.Height ) * _zoomFactor;

                // Worked example at zoom 0.5: for a word with Left 1000, Width 200, Top 500 and
                // Height 40, the offsets are 800*0.5/1.1 and 460*0.5, which truncate to a scroll
                // position of (363, 230).
                ImageXView_Control.SuspendLayout();

                ImageXView_Control.Antialias = true;
                // Automatic resizing is turned off so the view keeps the zoom factor set below
                // instead of refitting the image.
                ImageXView_Control.AutoResize = AutoResizeType.DisableAll;
                ImageXView_Control.ScrollBars = ScrollBars.Both;
                // The stored zoom is applied before the scroll position, so the view is at the
                // same scale the offsets were computed with.
                ImageXView_Control.ZoomFactor = _zoomFactor;
                // The scroll position is worked out from word coordinates scaled by _zoomFactor.
                ImageXView_Control.ScrollPosition = new Point( (int)xdplacement, (int)ydplacement );

                ImageXView_Control.ResumeLayout();

                // Draw a Rectangle around the text for the user to see where they are
                var rect_tool = new RectangleTool
                {
                    BoundingRectangle = new Rectangle( ocr_word.Left, ocr_word.Top, ocr_word.Width, ocr_word.Height ),
                    PenWidth = 10,
                    PenColor = Color.Yellow,
                    FillColor = Color.Yellow,
                    BackStyle = BackStyle.TransparentSolid
                };

                // Clearing the layer first leaves only the current word outlined. The rectangle
                // uses the word's image coordinates unscaled, unlike the scroll offsets above.
                NotateXpress_Control.Layers[0].Elements.Clear();
                NotateXpress_Control.Layers[0].Elements.Add( rect_tool );

                // Shows the OCR's original Text, not any CorrectedText already stored, so
                // returning to a word shows the recognised value again.
                OcrText_TextBox.Text = ocr_word.Text;

                // Called after the caller has set _currentWordIndex, because every button state is
                // derived from it.
                EnableNavigationControls();

                // Putting focus on Accept lets the Enter key confirm the word without using the
                // mouse.
                Accept_Button.Focus();
            }
            catch ( Exception ex )
            {
                _logger.LogError( "{ex}", ex );
            }
        }

        /// <summary>
        /// Enable/disable various navigation controls depending on document/page information
        /// </summary>
        private void EnableNavigationControls()
        {
            FirstWord_Button.Enabled = _ocrWords != null;
            // GetLowerBound(0) is 0 for a C# array, so Previous is disabled on the first word.
            // With an empty array, Next and Last compare against an upper bound of -1 and stay
            // disabled.
            PreviousWord_Button.Enabled = _ocrWords != null && _currentWordIndex > _ocrWords.GetLowerBound( 0 );
            // These two lines each run a full search, so every navigation also writes the search
            // methods' debug log lines.
            PreviousQuestionableWord_Button.Enabled = _ocrWords != null && GetPreviousQuestionableWordIndex( _currentWordIndex ) != -1;
            NextQuestionableWord_Button.Enabled = _ocrWords != null && GetNextQuestionableWordIndex( _currentWordIndex ) != -1;
            NextWord_Button.Enabled = _ocrWords != null && _currentWordIndex < _ocrWords.GetUpperBound( 0 );
            // Last uses the same test as Next, so it is disabled once the last word is on screen.
            LastWord_Button.Enabled = _ocrWords != null && _currentWordIndex < _ocrWords.GetUpperBound( 0 );
        }

        /// <summary>
        /// Skip all OCR for the current page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SkipPageOcr_Button_Click( object sender, EventArgs e )
        {
            // The skip paths close with Cancel and carry their meaning in _dialogAction.
            // CorrectedText already written for earlier words stays in the array.
            _dialogAction = OcrCorrectionsAction.SkipPage;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Skip OCR for all files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SkipAllOcr_Button_Click( object sender, EventArgs e )
        {
            // Reports SkipDocument, which ShowForm hands back for the skip-all button.
            _dialogAction = OcrCorrectionsAction.SkipDocument;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Cancel OCR operation and return to operator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Button_Click( object sender, EventArgs e )
        {
            // Differs from the two skip buttons only in the action value; all three return
            // DialogResult.Cancel.
            _dialogAction = OcrCorrectionsAction.Cancel;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Accept this text, and accept all remaining suspect text as is
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AcceptAll_Button_Click( object sender, EventArgs e )
        {
            // Update the current word to the current value, in case operator manually changed it
            UpdateOcrWord( _currentWordIndex, OcrText_TextBox.Text );

            // The remaining questionable words keep whatever CorrectedText they already had;
            // nothing more is written to them.
            _dialogAction = OcrCorrectionsAction.None;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Accept this text, and move to the next questionable word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Accept_Button_Click( object sender, EventArgs e )
        {
            // Update the current word to the current value, in case operator manually changed it
            UpdateOcrWord( _currentWordIndex, OcrText_TextBox.Text );

            // The search runs forward only, so questionable words before the current one are not
            // offered again.
            int word_index = GetNextQuestionableWordIndex( _currentWordIndex );

            // Running out of questionable words ends the page with OK and None, the same outcome
            // as Accept All.
            if ( word_index == -1 )
            {
                _dialogAction = OcrCorrectionsAction.None;
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                _currentWordIndex = word_index;

                // Navigate the user to that word
                NavigateToWord( _currentWordIndex );
            }
        }

        /// <summary>
        /// Event which fires when the form is shown, extra setup necessary on post-show
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OCRCorrections_Form_Shown( object sender, EventArgs e )
        {
            // Navigate the user to the current word
            NavigateToWord( _currentWordIndex );
        }

        /// <summary>
        /// Allow the operator to manually re-type what the OCR thinks it sees
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Erase_Button_Click( object sender, EventArgs e )
        {
            // Only clears the box. Nothing is written to the word until Accept or Accept All reads
            // the text.
            OcrText_TextBox.Text = string.Empty;
            OcrText_TextBox.Focus();
        }

        /// <summary>
        /// Discard this text, move to the next questionable word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Discard_Button_Click( object sender, EventArgs e )
        {
            // Stores an empty CorrectedText, so the word is recorded as blank rather than keeping
            // its OCR text.
            UpdateOcrWord( _currentWordIndex, string.Empty );
            int word_index = GetNextQuestionableWordIndex( _currentWordIndex );

            if ( word_index == -1 )
            {
                _dialogAction = OcrCorrectionsAction.None;
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                _currentWordIndex = word_index;
                // Navigate the user to that word
                NavigateToWord( _currentWordIndex );
            }
        }

        /// <summary>
        /// Navigate the operator to the previous questionable word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviousQuestionableWord_Button_Click( object sender, EventArgs e )
        {
            // Relies on this button being enabled only when EnableNavigationControls found a
            // previous questionable word.
            _currentWordIndex = GetPreviousQuestionableWordIndex( _currentWordIndex );
            NavigateToWord( _currentWordIndex );
        }

        /// <summary>
        /// Navigate the operator to the previous word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviousWord_Button_Click( object sender, EventArgs e )
        {
            // There is no bound check here; the button is disabled on the first word, which keeps
            // the index at 0 or above.
            _currentWordIndex = _currentWordIndex - 1;
            NavigateToWord( _currentWordIndex );
        }

        /// <summary>
        /// Navigate the operator to the first word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FirstWord_Button_Click( object sender, EventArgs e )
        {
            // This is always 0 for a C# array.
            _currentWordIndex = _ocrWords.GetLowerBound( 0 );
            NavigateToWord( _currentWordIndex );
        }

        /// <summary>
        /// Navigate the operator to the next questionable word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextQuestionableWord_Button_Click( object sender, EventArgs e )
        {
            _currentWordIndex = GetNextQuestionableWordIndex( _currentWordIndex );
            NavigateToWord( _currentWordIndex );
        }

        /// <summary>
        /// Navigate the operator to the next word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextWord_Button_Click( object sender, EventArgs e )
        {
            // The button is disabled on the last word, which keeps the index within the array.
            _currentWordIndex = _currentWordIndex + 1;
            NavigateToWord( _currentWordIndex );
        }

        /// <summary>
        /// Navigate the operator to the last word
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LastWord_Button_Click( object sender, EventArgs e )
        {
            // GetUpperBound(0) is Length - 1 for this single-dimension array.
            _currentWordIndex = _ocrWords.GetUpperBound( 0 );
            NavigateToWord( _currentWordIndex );
        }
        /// <summary>
        /// Capture when the ImageView zoom factor changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageXView_Control_ZoomFactorChanged( object sender, ZoomFactorChangedEventArgs e )
        { 
            // Keeps the operator's zoom so that the next NavigateToWord reapplies it instead of
            // the 0.5 starting value.
            _zoomFactor = e.NewValue;
            
            _logger.LogDebug( $"Zoom factor changed from {e.OldValue} to {e.NewValue}" );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // components is the container passed to the ToolTip and the imaging components'
            // constructors in InitializeComponent.
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( OcrCorrections_Form ) );
            Main_TableLayoutPanel = new TableLayoutPanel();
            Buttons_TableLayoutPanel = new TableLayoutPanel();
            Cancel_Button = new Button();
            SkipAllOcr_Button = new Button();
            LastWord_Button = new Button();
            NextWord_Button = new Button();
            NextQuestionableWord_Button = new Button();
            FirstWord_Button = new Button();
            PreviousWord_Button = new Button();
            PreviousQuestionableWord_Button = new Button();
            SkipPageOcr_Button = new Button();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Accept_Button = new Button();
            Erase_Button = new Button();
            Discard_Button = new Button();
            AcceptAll_Button = new Button();
            Main_SplitContainer = new SplitContainer();
            ImageXView_Control = new ImageXView( components );
            OcrText_TextBox = new TextBox();
            ImagXpress_Control = new ImagXpress( components );
            Main_ToolTip = new ToolTip( components );
            NotateXpress_Control = new NotateXpress( components );
            Main_TableLayoutPanel.SuspendLayout();
            Buttons_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            ((ISupportInitialize)Main_SplitContainer).BeginInit();
            Main_SplitContainer.Panel1.SuspendLayout();
            Main_SplitContainer.Panel2.SuspendLayout();
            Main_SplitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Main_TableLayoutPanel.Controls.Add( Buttons_TableLayoutPanel, 0, 2 );
            Main_TableLayoutPanel.Controls.Add( Buttons_FlowLayoutPanel, 0, 1 );
            Main_TableLayoutPanel.Controls.Add( Main_SplitContainer, 0, 0 );
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point( 0, 0 );
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 100F ) );
            Main_TableLayoutPanel.RowStyles.Add( new RowStyle() );
            Main_TableLayoutPanel.RowStyles.Add( new RowStyle() );
            Main_TableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Absolute, 20F ) );
            Main_TableLayoutPanel.Size = new Size( 619, 430 );
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 10;
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 50F ) );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            Buttons_TableLayoutPanel.Controls.Add( Cancel_Button, 9, 0 );
            Buttons_TableLayoutPanel.Controls.Add( SkipAllOcr_Button, 8, 0 );
            Buttons_TableLayoutPanel.Controls.Add( LastWord_Button, 5, 0 );
            Buttons_TableLayoutPanel.Controls.Add( NextWord_Button, 4, 0 );
            Buttons_TableLayoutPanel.Controls.Add( NextQuestionableWord_Button, 3, 0 );
            Buttons_TableLayoutPanel.Controls.Add( PreviousWord_Button, 1, 0 );
            Buttons_TableLayoutPanel.Controls.Add( SkipPageOcr_Button, 7, 0 );
            Buttons_TableLayoutPanel.Controls.Add( PreviousQuestionableWord_Button, 2, 0 );
            Buttons_TableLayoutPanel.Controls.Add( FirstWord_Button, 0, 0 );
            Buttons_TableLayoutPanel.Dock = DockStyle.Fill;
            Buttons_TableLayoutPanel.Location = new Point( 0, 389 );
            Buttons_TableLayoutPanel.Margin = new Padding( 0 );
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 100F ) );
            Buttons_TableLayoutPanel.Size = new Size( 619, 41 );
            Buttons_TableLayoutPanel.TabIndex = 0;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.None;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.Font = new Font( "Segoe UI", 9F );
            Cancel_Button.Location = new Point( 521, 5 );
            Cancel_Button.MinimumSize = new Size( 95, 30 );
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size( 95, 30 );
            Cancel_Button.TabIndex = 8;
            Cancel_Button.Text = "Cancel";
            Main_ToolTip.SetToolTip( Cancel_Button, "Stop the OCR process, cancel profiling." );
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // SkipAllOcr_Button
            // 
            SkipAllOcr_Button.Anchor = AnchorStyles.None;
            SkipAllOcr_Button.AutoSize = true;
            SkipAllOcr_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SkipAllOcr_Button.Font = new Font( "Segoe UI", 9F );
            SkipAllOcr_Button.Location = new Point( 420, 5 );
            SkipAllOcr_Button.MinimumSize = new Size( 95, 30 );
            SkipAllOcr_Button.Name = "SkipAllOcr_Button";
            SkipAllOcr_Button.Size = new Size( 95, 30 );
            SkipAllOcr_Button.TabIndex = 7;
            SkipAllOcr_Button.Text = "Skip All OCR";
            Main_ToolTip.SetToolTip( SkipAllOcr_Button, "Stop OCR processing completely" );
            SkipAllOcr_Button.UseVisualStyleBackColor = true;
            SkipAllOcr_Button.Click += SkipAllOcr_Button_Click;
            // 
            // LastWord_Button
            // 
            LastWord_Button.Anchor = AnchorStyles.None;
            LastWord_Button.AutoSize = true;
            LastWord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            LastWord_Button.Font = new Font( "Segoe UI", 9F, FontStyle.Bold );
            LastWord_Button.Location = new Point( 208, 3 );
            LastWord_Button.MinimumSize = new Size( 35, 35 );
            LastWord_Button.Name = "LastWord_Button";
            LastWord_Button.Size = new Size( 35, 35 );
            LastWord_Button.TabIndex = 5;
            LastWord_Button.Text = ">>";
            Main_ToolTip.SetToolTip( LastWord_Button, "Move to the last word" );
            LastWord_Button.UseVisualStyleBackColor = true;
            LastWord_Button.Click += LastWord_Button_Click;
            // 
            // NextWord_Button
            // 
            NextWord_Button.Anchor = AnchorStyles.None;
            NextWord_Button.AutoSize = true;
            NextWord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            NextWord_Button.Font = new Font( "Segoe UI", 9F, FontStyle.Bold );
            NextWord_Button.Location = new Point( 167, 3 );
            NextWord_Button.MinimumSize = new Size( 35, 35 );
            NextWord_Button.Name = "NextWord_Button";
            NextWord_Button.Size = new Size( 35, 35 );
            NextWord_Button.TabIndex = 4;
            NextWord_Button.Text = ">";
            Main_ToolTip.SetToolTip( NextWord_Button, "Move to the next word" );
            NextWord_Button.UseVisualStyleBackColor = true;
            NextWord_Button.Click += NextWord_Button_Click;
            // 
            // NextQuestionableWord_Button
            // 
            NextQuestionableWord_Button.Anchor = AnchorStyles.None;
            NextQuestionableWord_Button.AutoSize = true;
            NextQuestionableWord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            NextQuestionableWord_Button.Font = new Font( "Segoe UI", 9F, FontStyle.Bold );
            NextQuestionableWord_Button.Location = new Point( 126, 3 );
            NextQuestionableWord_Button.MinimumSize = new Size( 35, 35 );
            NextQuestionableWord_Button.Name = "NextQuestionableWord_Button";
            NextQuestionableWord_Button.Size = new Size( 35, 35 );
            NextQuestionableWord_Button.TabIndex = 3;
            NextQuestionableWord_Button.Text = ">?";
            Main_ToolTip.SetToolTip( NextQuestionableWord_Button, "Move to the next questionable word" );
            NextQuestionableWord_Button.UseVisualStyleBackColor = true;
            NextQuestionableWord_Button.Click += NextQuestionableWord_Button_Click;
            // 
            // FirstWord_Button
            // 
            FirstWord_Button.Anchor = AnchorStyles.None;
            FirstWord_Button.AutoSize = true;
            FirstWord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FirstWord_Button.Font = new Font( "Segoe UI", 9F, FontStyle.Bold );
            FirstWord_Button.Location = new Point( 3, 3 );
            FirstWord_Button.MinimumSize = new Size( 35, 35 );
            FirstWord_Button.Name = "FirstWord_Button";
            FirstWord_Button.Size = new Size( 35, 35 );
            FirstWord_Button.TabIndex = 2;
            FirstWord_Button.Text = "<<";
            Main_ToolTip.SetToolTip( FirstWord_Button, "Move to the first word" );
            FirstWord_Button.UseVisualStyleBackColor = true;
            FirstWord_Button.Click += FirstWord_Button_Click;
            // 
            // PreviousWord_Button
            // 
            PreviousWord_Button.Anchor = AnchorStyles.None;
            PreviousWord_Button.AutoSize = true;
            PreviousWord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            PreviousWord_Button.Font = new Font( "Segoe UI", 9F, FontStyle.Bold );
            PreviousWord_Button.Location = new Point( 44, 3 );
            PreviousWord_Button.MinimumSize = new Size( 35, 35 );
            PreviousWord_Button.Name = "PreviousWord_Button";
            PreviousWord_Button.Size = new Size( 35, 35 );
            PreviousWord_Button.TabIndex = 1;
            PreviousWord_Button.Text = "<";
            Main_ToolTip.SetToolTip( PreviousWord_Button, "Move to the previous word" );
            PreviousWord_Button.UseVisualStyleBackColor = true;
            PreviousWord_Button.Click += PreviousWord_Button_Click;
            // 
            // PreviousQuestionableWord_Button
            // 
            PreviousQuestionableWord_Button.Anchor = AnchorStyles.None;
            PreviousQuestionableWord_Button.AutoSize = true;
            PreviousQuestionableWord_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            PreviousQuestionableWord_Button.Font = new Font( "Segoe UI", 9F, FontStyle.Bold );
            PreviousQuestionableWord_Button.Location = new Point( 85, 3 );
            PreviousQuestionableWord_Button.MinimumSize = new Size( 35, 35 );
            PreviousQuestionableWord_Button.Name = "PreviousQuestionableWord_Button";
            PreviousQuestionableWord_Button.Size = new Size( 35, 35 );
            PreviousQuestionableWord_Button.TabIndex = 0;
            PreviousQuestionableWord_Button.Text = "<?";
            Main_ToolTip.SetToolTip( PreviousQuestionableWord_Button, "Move to the previous questionable word" );
            PreviousQuestionableWord_Button.UseVisualStyleBackColor = true;
            PreviousQuestionableWord_Button.Click += PreviousQuestionableWord_Button_Click;
            // 
            // SkipPageOcr_Button
            // 
            SkipPageOcr_Button.Anchor = AnchorStyles.Right;
            SkipPageOcr_Button.AutoSize = true;
            SkipPageOcr_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SkipPageOcr_Button.Font = new Font( "Segoe UI", 9F );
            SkipPageOcr_Button.Location = new Point( 319, 5 );
            SkipPageOcr_Button.MinimumSize = new Size( 95, 30 );
            SkipPageOcr_Button.Name = "SkipPageOcr_Button";
            SkipPageOcr_Button.Size = new Size( 95, 30 );
            SkipPageOcr_Button.TabIndex = 6;
            SkipPageOcr_Button.Text = "Skip Page OCR";
            Main_ToolTip.SetToolTip( SkipPageOcr_Button, "Stop OCR processing on the current page" );
            SkipPageOcr_Button.UseVisualStyleBackColor = true;
            SkipPageOcr_Button.Click += SkipPageOcr_Button_Click;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add( Accept_Button );
            Buttons_FlowLayoutPanel.Controls.Add( Erase_Button );
            Buttons_FlowLayoutPanel.Controls.Add( Discard_Button );
            Buttons_FlowLayoutPanel.Controls.Add( AcceptAll_Button );
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.Location = new Point( 3, 350 );
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new Size( 613, 36 );
            Buttons_FlowLayoutPanel.TabIndex = 1;
            // 
            // Accept_Button
            // 
            Accept_Button.Anchor = AnchorStyles.None;
            Accept_Button.AutoSize = true;
            Accept_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Accept_Button.Font = new Font( "Segoe UI", 9F );
            Accept_Button.Location = new Point( 3, 3 );
            Accept_Button.MinimumSize = new Size( 95, 30 );
            Accept_Button.Name = "Accept_Button";
            Accept_Button.Size = new Size( 95, 30 );
            Accept_Button.TabIndex = 0;
            Accept_Button.Text = "Accept";
            Main_ToolTip.SetToolTip( Accept_Button, "Accept the text shown/entered, move to the next questionable word" );
            Accept_Button.UseVisualStyleBackColor = true;
            Accept_Button.Click += Accept_Button_Click;
            // 
            // Erase_Button
            // 
            Erase_Button.Anchor = AnchorStyles.None;
            Erase_Button.AutoSize = true;
            Erase_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Erase_Button.Font = new Font( "Segoe UI", 9F );
            Erase_Button.Location = new Point( 104, 3 );
            Erase_Button.MinimumSize = new Size( 95, 30 );
            Erase_Button.Name = "Erase_Button";
            Erase_Button.Size = new Size( 95, 30 );
            Erase_Button.TabIndex = 1;
            Erase_Button.Text = "Erase";
            Main_ToolTip.SetToolTip( Erase_Button, "Erase the text, enter new text" );
            Erase_Button.UseVisualStyleBackColor = true;
            Erase_Button.Click += Erase_Button_Click;
            // 
            // Discard_Button
            // 
            Discard_Button.Anchor = AnchorStyles.None;
            Discard_Button.AutoSize = true;
            Discard_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Discard_Button.Font = new Font( "Segoe UI", 9F );
            Discard_Button.Location = new Point( 205, 3 );
            Discard_Button.MinimumSize = new Size( 95, 30 );
            Discard_Button.Name = "Discard_Button";
            Discard_Button.Size = new Size( 95, 30 );
            Discard_Button.TabIndex = 2;
            Discard_Button.Text = "Discard";
            Main_ToolTip.SetToolTip( Discard_Button, "Discard the text and go to the next questionable word" );
            Discard_Button.UseVisualStyleBackColor = true;
            Discard_Button.Click += Discard_Button_Click;
            // 
            // AcceptAll_Button
            // 
            AcceptAll_Button.Anchor = AnchorStyles.Left;
            AcceptAll_Button.AutoSize = true;
            AcceptAll_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AcceptAll_Button.Font = new Font( "Segoe UI", 9F );
            AcceptAll_Button.Location = new Point( 306, 3 );
            AcceptAll_Button.MinimumSize = new Size( 95, 30 );
            AcceptAll_Button.Name = "AcceptAll_Button";
            AcceptAll_Button.Size = new Size( 95, 30 );
            AcceptAll_Button.TabIndex = 3;
            AcceptAll_Button.Text = "Accept All";
            Main_ToolTip.SetToolTip( AcceptAll_Button, "Accept the text shown/entered, move to the next questionable word" );
            AcceptAll_Button.UseVisualStyleBackColor = true;
            AcceptAll_Button.Click += AcceptAll_Button_Click;
            // 
            // Main_SplitContainer
            // 
            Main_SplitContainer.Dock = DockStyle.Fill;
            Main_SplitContainer.Location = new Point( 3, 3 );
            Main_SplitContainer.Name = "Main_SplitContainer";
            Main_SplitContainer.Orientation = Orientation.Horizontal;
            // 
            // Main_SplitContainer.Panel1
            // 
            Main_SplitContainer.Panel1.Controls.Add( ImageXView_Control );
            // 
            // Main_SplitContainer.Panel2
            // 
            Main_SplitContainer.Panel2.Controls.Add( OcrText_TextBox );
            Main_SplitContainer.Size = new Size( 613, 341 );
            Main_SplitContainer.SplitterDistance = 283;
            Main_SplitContainer.TabIndex = 5;
            // 
            // ImageXView_Control
            // 
            ImageXView_Control.AutoSize = true;
            ImageXView_Control.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ImageXView_Control.Dock = DockStyle.Fill;
            ImageXView_Control.Location = new Point( 0, 0 );
            ImageXView_Control.Name = "ImageXView_Control";
            ImageXView_Control.Size = new Size( 613, 283 );
            ImageXView_Control.TabIndex = 0;
            ImageXView_Control.ZoomFactorChanged += ImageXView_Control_ZoomFactorChanged;
            // 
            // OcrText_TextBox
            // 
            OcrText_TextBox.Dock = DockStyle.Fill;
            OcrText_TextBox.Location = new Point( 0, 0 );
            OcrText_TextBox.Multiline = true;
            OcrText_TextBox.Name = "OcrText_TextBox";
            OcrText_TextBox.Size = new Size( 613, 54 );
            OcrText_TextBox.TabIndex = 0;
            // 
            // NotateXpress_Control
            // 
            NotateXpress_Control.AllowPaint = true;
            NotateXpress_Control.FontScaling = FontScaling.DocumentUnits;
            NotateXpress_Control.ImagXpressLoad = true;
            NotateXpress_Control.ImagXpressSave = true;
            NotateXpress_Control.InteractMode = AnnotationMode.Runtime;
            NotateXpress_Control.LineScaling = LineScaling.DocumentUnits;
            NotateXpress_Control.MultiLineEdit = false;
            NotateXpress_Control.RecalibrateXdpi = -1;
            NotateXpress_Control.RecalibrateYdpi = -1;
            NotateXpress_Control.ToolTipTimeEdit = 0;
            NotateXpress_Control.ToolTipTimeInteractive = 0;
            // 
            // OcrCorrections_Form
            // 
            AutoScaleDimensions = new SizeF( 96F, 96F );
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size( 619, 430 );
            Controls.Add( Main_TableLayoutPanel );
            Font = new Font( "Microsoft Sans Serif", 9F );
            Icon = (Icon)resources.GetObject( "$this.Icon" );
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size( 635, 468 );
            Name = "OcrCorrections_Form";
            Text = "OCRCorrections_Form";
            Shown += OCRCorrections_Form_Shown;
            Main_TableLayoutPanel.ResumeLayout( false );
            Main_TableLayoutPanel.PerformLayout();
            Buttons_TableLayoutPanel.ResumeLayout( false );
            Buttons_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout( false );
            Buttons_FlowLayoutPanel.PerformLayout();
            Main_SplitContainer.Panel1.ResumeLayout( false );
            Main_SplitContainer.Panel1.PerformLayout();
            Main_SplitContainer.Panel2.ResumeLayout( false );
            Main_SplitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)Main_SplitContainer).EndInit();
            Main_SplitContainer.ResumeLayout( false );
            ResumeLayout( false );
            PerformLayout();
        }

        #endregion

        private TableLayoutPanel Main_TableLayoutPanel;
        /// <summary>
        /// ImagXpress_Control and NotateXpress_Control are components and are not placed on the
        /// form. The first one is unlocked in the constructor and passed to ImageX.FromFile.
        /// </summary>
        private ImagXpress ImagXpress_Control;
        private Button AcceptAll_Button;
        private ToolTip Main_ToolTip;
        private Button Discard_Button;
        private Button Erase_Button;
        private Button Accept_Button;
        private TableLayoutPanel Buttons_TableLayoutPanel;
        private Button Cancel_Button;
        private Button SkipAllOcr_Button;
        private Button LastWord_Button;
        private Button NextWord_Button;
        private Button NextQuestionableWord_Button;
        private Button FirstWord_Button;
        private Button PreviousWord_Button;
        private Button PreviousQuestionableWord_Button;
        private Button SkipPageOcr_Button;
        private NotateXpress NotateXpress_Control;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private SplitContainer Main_SplitContainer;
        private ImageXView ImageXView_Control;
        private TextBox OcrText_TextBox;
    }
}
