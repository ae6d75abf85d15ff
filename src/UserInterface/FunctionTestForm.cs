/*
 * Shows a beacon function test report as HTML in an embedded browser, either by running a new test
 * through a step dialog or by loading a saved report file. The constructor subscribes to the
 * result object's change event and starts a timer, and the first tick starts the work so it runs
 * after construction. Every result change renders fresh HTML through the Page setter. That setter
 * shares the page, webbrowserBusy and webbrowserUpdate fields with the DocumentCompleted handler,
 * so a page set while the browser is loading is kept and loaded once loading completes. Closing
 * unsubscribes from the result, disposes the browser and deletes preview files that exist.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using log4net;
using System.Reflection;
using System.Threading;
using TaldaLia.Auxiliary;
using TaldaLia.Control;
using TaldaLia.Device;

namespace TaldaLia.UserInterface
{
    public class FunctionTestForm : Form
    {
        #region variable declaration
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private MeltafenControl meltafenControl;
		private StartOptions startOption;
        private BeaconFunctionTestResult beaconFunctionTestResult;
        private BeaconFunctionTestResult.ChangedDelegate beaconFunctionTestResultChangedDelegate;
        private IContainer components;
		private WebBrowser reportPreview;
        private Panel panelButtons;
		private System.Windows.Forms.Timer timerStartTest;
		private Panel panelReportPreview;
		private Panel panelToolbar;
		private ToolStrip toolStrip;
		private ToolStripButton toolStripButtonOpen;
		private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonPrint;
        private ToolStripButton toolStripButtonPrintDialog;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButtonShowValues;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonHelp;
		private Button buttonCancel;
		private string tempHtmlFile = "";
        private string page;
        /// <summary>
        /// Starts true so that no page is pushed into the browser before the initial about:blank
        /// navigation completes; the first DocumentCompleted clears it.
        /// </summary>
        private Boolean webbrowserBusy = true;
        /// <summary>
        /// Set when page holds text that has not yet been loaded because the browser was busy; the
        /// DocumentCompleted handler consumes it.
        /// </summary>
        private Boolean webbrowserUpdate = true;
        #endregion

        #region constructors
		public FunctionTestForm(MeltafenControl actMeltafenControl, StartOptions option)
        {
			// The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
			meltafenControl = actMeltafenControl;
			startOption = option;
            beaconFunctionTestResult = new BeaconFunctionTestResult(meltafenControl.ActiveDongle, meltafenControl.ActiveTester);
            beaconFunctionTestResultChangedDelegate = new BeaconFunctionTestResult.ChangedDelegate(OnChangedHandler);
            beaconFunctionTestResult.ChangedEvent += beaconFunctionTestResultChangedDelegate;
            // The show-values toggle can only be used when the dongle licence allows it, and its
            // checked state becomes the result's initial ShowValue.
            if (meltafenControl.ActiveDongle.LicenceCheckShowValueInFunctionTest)
            {
                toolStripButtonShowValues.Checked = true;
                toolStripButtonShowValues.Enabled = true;

            }
            else
            {
                toolStripButtonShowValues.Checked = false;
                toolStripButtonShowValues.Enabled = false;
            }
            beaconFunctionTestResult.ShowValue = toolStripButtonShowValues.Checked;
            // Work is deferred to the timer so it runs from the message loop after the constructor
            // returns; the tick handler stops the timer, so it fires once.
            timerStartTest.Enabled = true;
            timerStartTest.Start();
        }
        #endregion

        #region properties
        /// <summary>
        /// When the browser is idle, it is marked busy and the HTML is loaded at once as UTF-16
        /// bytes read from position 0. Otherwise only the text is stored and flagged, so if two
        /// changes arrive during one load, only the second page is loaded after completion.
        /// </summary>
        private string Page
        {
            set
            {
                page = value;
                if (webbrowserBusy == false)
                {
                    webbrowserBusy = true;
                    reportPreview.DocumentStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(page)) { Position = 0 };
                }
                else
                {
                    webbrowserUpdate = true;
                }
            }
        }
        #endregion

        #region button handlers
        /// <summary>
        /// Reads the chosen .btr file into the shared result and renders it; an invalid file shows
        /// an error and closes the form.
        /// </summary>
        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Setup.TestReportFolderPath;
            openFileDialog.DefaultExt = "btr";
            openFileDialog.Filter = MultiLang.ml.ml_string(204,"Barryvox test report files") + " (*.btr)|*.btr";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                beaconFunctionTestResult.FileFullName = openFileDialog.FileName;
                if(beaconFunctionTestResult.ReadTestReportFile())
                {
                    Page = beaconFunctionTestResult.CreateHTMLCode();
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(804,"Test report file is invalid."), MultiLang.ml.ml_string(128,"Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
            }
            else
            {
                // Cancelling closes the form only when it was opened just to load a report,
                // because then there is nothing to show.
                if (startOption == StartOptions.AutoLoad)
                {
                    Close();
                }

            }
            // Reset so that later cancels from the toolbar leave the form open.
            startOption = StartOptions.Normal;
        }

        /// <summary>
        /// CheckOnClick has already toggled Checked when Click fires, so the new state is read
        /// here.
        /// </summary>
        private void toolStripButtonShowValues_Click(object sender, EventArgs e)
        {
            beaconFunctionTestResult.ShowValue = toolStripButtonShowValues.Checked;
            Page = beaconFunctionTestResult.CreateHTMLCode();
        }

        private void toolStripButtonPrintDialog_Click(object sender, EventArgs e)
        {
            // Printer settings are prepared before each print; FunctionTestForm_Closing restores
            // them.
            PrintHelper.SaveAndPrepareExplorerSettings("");
            reportPreview.ShowPrintDialog();
        }

        private void toolStripButtonPrint_Click(object sender, EventArgs e)
        {
            PrintHelper.SaveAndPrepareExplorerSettings("");
            reportPreview.Print();
        }

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            // For example, ISO 639-3 code "deu" gives "./help/MeltafenTestKonfigHelp_deu.chm", resolved
            // against the working directory.
            Help.ShowHelp(this, "./help/MeltafenTestKonfigHelp_xxx.chm".Replace("xxx", Setup.Configuration.LanguageIso639_3));
        }
        #endregion

        #region callback methods
        /// <summary>
        /// Runs once after the form starts, then either opens a report file or runs a new test.
        /// </summary>
        private void timerStartTest_Tick(object sender, EventArgs e)
        {
            timerStartTest.Stop();
            timerStartTest.Enabled = false;
            // The handler is attached before the blank navigation so that its completion clears
            // webbrowserBusy and lets later pages load.
            reportPreview.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(reportPreview_DocumentCompleted);
            reportPreview.Navigate("about:blank");
            if (startOption == StartOptions.AutoLoad)
            {
                toolStripButtonOpen_Click(this, EventArgs.Empty);
                return;
            }

            // The step dialog type depends on whether the active dongle is a USB stick; the
            // golden-device start option is passed on as a flag.
            if (meltafenControl.ActiveDongle.IsUSBStickDongle == false)
            {
                FunctionTestStepFormMELTAFEN functionTestStepForm = new FunctionTestStepFormMELTAFEN(meltafenControl, beaconFunctionTestResult, startOption == StartOptions.GoldenDevice);
                FormManager.Instance.Add(functionTestStepForm, "FunctionTestStepFormMELTAFEN", false, true, false);
                // Blocks until the step dialog closes; result changes raised meanwhile reach
                // OnChangedHandler and refresh the preview.
                functionTestStepForm.ShowDialog();
            }
            else
            {
                FunctionTestStepFormBNG functionTestStepForm = new FunctionTestStepFormBNG(meltafenControl, beaconFunctionTestResult, startOption == StartOptions.GoldenDevice);
                FormManager.Instance.Add(functionTestStepForm, "FunctionTestStepFormBNG", false, true, false);
                functionTestStepForm.ShowDialog();
            }
        }

		/// <summary>
		/// Unsubscribes before disposing the browser, and sets reportPreview to null so that
		/// OnChangedHandler skips rendering for change callbacks already queued.
		/// </summary>
		private void FunctionTestForm_Closing(object sender, CancelEventArgs e)
		{
            PrintHelper.RestoreExplorerSettings();
            beaconFunctionTestResult.ChangedEvent -= beaconFunctionTestResultChangedDelegate;
            reportPreview.Dispose();
            reportPreview = null;
            if (File.Exists(tempHtmlFile))
			{
				File.Delete(tempHtmlFile);
			}
            if (File.Exists(beaconFunctionTestResult.TemporaryPreviewFileName))
            {
                File.Delete(beaconFunctionTestResult.TemporaryPreviewFileName);
            }
        }

        #endregion

        #region overriden methods
        /// <summary>
        /// Disposes the designer-created components, such as the start timer, when disposing
        /// managed resources.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionTestForm));
			this.timerStartTest = new System.Windows.Forms.Timer(this.components);
			this.panelReportPreview = new System.Windows.Forms.Panel();
			this.reportPreview = new System.Windows.Forms.WebBrowser();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelToolbar = new System.Windows.Forms.Panel();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonPrintDialog = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonShowValues = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
			this.panelReportPreview.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.panelToolbar.SuspendLayout();
			this.toolStrip.SuspendLayout();
            this.SuspendLayout();
			// 
			// timerStartTest
			// 
			this.timerStartTest.Tick += new System.EventHandler(this.timerStartTest_Tick);
			// 
			// panelReportPreview
			// 
			this.panelReportPreview.Controls.Add(this.reportPreview);
			resources.ApplyResources(this.panelReportPreview, "panelReportPreview");
			this.panelReportPreview.Name = "panelReportPreview";
			// 
			// reportPreview
			// 
			resources.ApplyResources(this.reportPreview, "reportPreview");
			this.reportPreview.IsWebBrowserContextMenuEnabled = false;
			this.reportPreview.MinimumSize = new System.Drawing.Size(20, 20);
			this.reportPreview.Name = "reportPreview";
			this.reportPreview.ScriptErrorsSuppressed = true;
			this.reportPreview.WebBrowserShortcutsEnabled = false;
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.panelButtons.BackgroundImage = global::TaldaLia.Properties.Resources.background;
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Name = "panelButtons";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			// 
			// panelToolbar
			// 
			this.panelToolbar.Controls.Add(this.toolStrip);
			resources.ApplyResources(this.panelToolbar, "panelToolbar");
			this.panelToolbar.Name = "panelToolbar";
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonOpen,
            this.toolStripSeparator1,
            this.toolStripButtonPrint,
            this.toolStripButtonPrintDialog,
            this.toolStripSeparator2,
            this.toolStripButtonShowValues,
            this.toolStripSeparator3,
            this.toolStripButtonHelp});
			this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.ShowItemToolTips = false;
			// 
			// toolStripButtonOpen
			// 
			this.toolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonOpen.Image = global::TaldaLia.Properties.Resources.openfolderHS;
			resources.ApplyResources(this.toolStripButtonOpen, "toolStripButtonOpen");
			this.toolStripButtonOpen.Name = "toolStripButtonOpen";
			this.toolStripButtonOpen.Click += new System.EventHandler(this.toolStripButtonOpen_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripButtonPrint
			// 
			this.toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonPrint.Image = global::TaldaLia.Properties.Resources.PrintHS;
			resources.ApplyResources(this.toolStripButtonPrint, "toolStripButtonPrint");
			this.toolStripButtonPrint.Name = "toolStripButtonPrint";
			this.toolStripButtonPrint.Click += new System.EventHandler(this.toolStripButtonPrint_Click);
			// 
			// toolStripButtonPrintDialog
			// 
			this.toolStripButtonPrintDialog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonPrintDialog, "toolStripButtonPrintDialog");
			this.toolStripButtonPrintDialog.Name = "toolStripButtonPrintDialog";
			this.toolStripButtonPrintDialog.Click += new System.EventHandler(this.toolStripButtonPrintDialog_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// toolStripButtonShowValues
			// 
			this.toolStripButtonShowValues.CheckOnClick = true;
			this.toolStripButtonShowValues.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripButtonShowValues, "toolStripButtonShowValues");
			this.toolStripButtonShowValues.Name = "toolStripButtonShowValues";
			this.toolStripButtonShowValues.Click += new System.EventHandler(this.toolStripButtonShowValues_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// toolStripButtonHelp
			// 
			this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonHelp.Image = global::TaldaLia.Properties.Resources.Help;
			resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
			this.toolStripButtonHelp.Name = "toolStripButtonHelp";
			this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
			// 
			// FunctionTestForm
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.Controls.Add(this.panelReportPreview);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelToolbar);
			this.Name = "FunctionTestForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FunctionTestForm_Closing);
			this.panelReportPreview.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.panelToolbar.ResumeLayout(false);
			this.panelToolbar.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
		}
        #endregion

        /// <summary>
        /// Normal runs a new test, AutoLoad opens a report file at start, and GoldenDevice runs a
        /// test with the golden-device flag set.
        /// </summary>
        public enum StartOptions { Normal, AutoLoad, GoldenDevice };

        private delegate void OnChangedHandlerInvoker();

        /// <summary>
        /// The change event may be raised off the UI thread, so the call is re-posted to the UI
        /// thread with BeginInvoke. Rendering happens under the same lock as the DocumentCompleted
        /// handler.
        /// </summary>
        private void OnChangedHandler()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new OnChangedHandlerInvoker(OnChangedHandler));
                return;
            }
            lock (this)
            {
                if (reportPreview != null)
                {
                    Page = beaconFunctionTestResult.CreateHTMLCode();
                }
            }
        }

        /// <summary>
        /// Acts only while the browser is marked busy: it clears the mark and, if a page was stored
        /// meanwhile, loads that latest text. Exceptions from that load are ignored.
        /// </summary>
        private void reportPreview_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<WebBrowserDocumentCompletedEventArgs>(reportPreview_DocumentCompleted), new object[] { sender, e });
                return;
            }
            lock (this)
            {
                if (webbrowserBusy == true)
                {
                    webbrowserBusy = false;
                    if (webbrowserUpdate == true)
                    {
                        webbrowserUpdate = false;
                        try
                        {
                            reportPreview.DocumentStream = new MemoryStream(UnicodeEncoding.Unicode.GetBytes(page)) { Position = 0 };
                        }
                        catch (Exception)
                        { }
                    }
                }
            }
       }

    }
}
