/*
 * Shows the live state of one backup destination as a WinForms panel: its name and icon, an
 * encryption marker, pending and stored item counts, free space, a status line and a file-error
 * link. The GartelixMain constructor loads the status images, and Initialize binds a message sink
 * controller, subscribes four of its events and starts the update timer. Each tick of that timer
 * polls the controller through UpdateView and redraws. The event handlers only record state
 * (current file, progress, completion) that UpdateView or the finished timer later reads. Clicks
 * run pending user-intervention tasks or open the error log, and Dispose stops the timers and
 * unsubscribes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using Galvilix.Utility;
using Galvilix.DataClad;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.UI;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Utility;
using Galvilix.Utility.Win32;
using Microsoft.Samples.Runtime.Remoting.Channels.Pipe;
using System.Resources;
using System.Reflection;
using XMLSettings;
using Galvilix.Interop;
using Galvilix.BMU.Tools;

namespace Galvilix.BMU.Tools {
	/// <summary>
	/// Use the GartelixMain constructor and then call Initialize before the panel is shown. The
	/// parameterless constructor leaves mGartelixMain and the source images unset, and UpdateView
	/// reads the main form's Shell settings on every pass.
	/// </summary>
	public class BackupDestinationActivityPanel : System.Windows.Forms.UserControl {

		// Built-in strings, where overriding library strings
		private ResourceManager		resourcesFormStrings =	new ResourceManager(
													"Galvilix.BMU.Tools.FormStrings",
													Assembly.GetExecutingAssembly());

		/// <summary>
		/// Backing delegate for Notify. The synchronized add and remove accessors below serialize
		/// changes to it, and mFinishedTimer_Tick invokes it.
		/// </summary>
		private event ActivityEventHandler		mNotifyHandlers;					// holds the event
		
		/// <summary>
		/// Main form whose Shell supplies user settings, the out-of-space handlers, the engine
		/// controller and the error log dialog.
		/// </summary>
		private GartelixMain						mGartelixMain;
		/// <summary>
		/// Set by Initialize and null before that call. While it is null, UpdateView logs and
		/// returns without drawing.
		/// </summary>
		private Galvilix.DataClad.IMessageSinkController						mMessageSinkController;
		/// <summary>
		/// Checked by the status-changed handler. When it is false, completions are not tracked and
		/// Notify is never raised for them.
		/// </summary>
		private bool							mNotifyOnBackupFinished		= true;
		/// <summary>
		/// Last availability the destination icon reflects, so the availability handler loads an
		/// image only on a change. Because it starts true, the first Available event is ignored and
		/// the image set in Initialize stays.
		/// </summary>
		private bool							bDestWasAvail				= true;
		/// <summary>
		/// Set once ShowBackupComplete has written the idle message. Later idle ticks then leave
		/// the label alone until the status leaves idle, progress text appears, or a forced update
		/// is requested.
		/// </summary>
		private bool							bAlreadyBackupComplete		= false;
		private System.Windows.Forms.PictureBox mScanningPic;
		/// <summary>
		/// Raised when a status change carries both the Running and Complete bits. Cleared by
		/// mFinishedTimer_Tick after it raises Notify.
		/// </summary>
		private bool							bWasWaiting					= false;

		/// <summary>
		/// File named by the latest processing event. It is read only in the transferring branch of
		/// UpdateView and is not reset to null here.
		/// </summary>
		private string							mCurrentFile				= null;
		/// <summary>
		/// Percent reported by the latest progress event. UpdateView shows values from 1 to 100 and
		/// resets 100 to 0 after showing it.
		/// </summary>
		private int								mCurrentFileProgress		= 0;

		/// <summary>
		/// Backed-up count from the previous UpdateView pass. While transferring with no usable
		/// progress, an unchanged count is shown as verifying.
		/// </summary>
		private int								mPreviousFileCount			= 0;
		private string							mScanningText				= string.Empty;
		/// <summary>
		/// Source-icon variants loaded in the GartelixMain constructor. UpdateView picks one by
		/// priority and compares by reference so it does not reassign the same image on every tick.
		/// </summary>
		private System.Drawing.Image			mUIRImage					= null;
		private System.Drawing.Image			mJobHasWarningsImage		= null;
		private System.Drawing.Image			mJobHasErrorsImage			= null;
		private System.Drawing.Image			mSourceImage				= null;

		/// <summary>
		/// Wraps StartTimer. The status-changed handler passes it to BeginInvoke so the finished
		/// timer is started through the control's message loop.
		/// </summary>
		private System.Windows.Forms.MethodInvoker mFinishTimerInvoker; // does select on window messages queue to ensure correct timing.

		// Define delegate references to our event handlers so we can easily unregister in Dispose...
		private ProcessingEventHandler			mOnProcessingBeginDelegate;
		private ProcessingProgressEventHandler	mOnProcessingProgressDelegate;
		private EngineControllerStatusChangedHandler	mOnStatusChangedDelegate;
		private MessageSinkControllerNotifyDestinationStatusHandler	mOnNotifyDestinationStatusDelegate;
		/// <summary>
		/// Set by ForceUpdateStatusLabel and cleared after every status switch in UpdateView. In
		/// the idle branch it makes the completion message be rewritten even when it is already
		/// shown.
		/// </summary>
		private bool							bForceUpdateStatusLabel		= false;


		/// <summary>
		/// Fires to indicate a user-initiated action
		/// </summary>
		public event ActivityEventHandler Notify {
			// Synchronized locks the panel instance for the accessor, so concurrent subscribers
			// cannot lose each other's handlers.
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				mNotifyHandlers += value;
			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				mNotifyHandlers -= value;
			}
		}

		private Galvilix.DataClad.UI.GradientPanel gradientPanel1;
		private System.Windows.Forms.Label mDestinationNameLabel;
		private System.Windows.Forms.PictureBox mDestinationPictureBox;
		private System.Windows.Forms.PictureBox mSourcePictureBox;
		private System.Windows.Forms.Label mFreeSpaceLabel;
		private System.Windows.Forms.Label mFilesBackedUpLabel;
		private System.Windows.Forms.Label mFilesPendingLabel;
		/// <summary>
		/// Polling timer that drives UpdateView. It is started only by Initialize.
		/// </summary>
		private System.Windows.Forms.Timer mUpdateTimer;
		/// <summary>
		/// Its interval is set to 5000 ms in InitializeComponent, which delays Notify until the
		/// destination has stayed idle that long without a non-idle status change stopping it.
		/// </summary>
		private System.Windows.Forms.Timer mFinishedTimer;
		private System.Windows.Forms.Label mStatusLabel;
		private System.Windows.Forms.PictureBox mTransferAnimationPictureBox;
		private System.Windows.Forms.PictureBox mEncryptedImage;

		private System.Windows.Forms.LinkLabel mFileErrorLinkLabel;
		private System.ComponentModel.IContainer components;


		/// <summary>
		/// Returns the associated MessageSinkController
		/// </summary>
		public IMessageSinkController MessageSinkController {
			get {
				if (IsDisposed) {
					throw new System.ObjectDisposedException("Object Disposed");
				}
				return mMessageSinkController;
			}
		}

		/// <summary>
		/// Returns the displayed name of the destination
		/// </summary>
		public string DestinationName {
			get {
				if (IsDisposed) {
					throw new System.ObjectDisposedException("Object Disposed");
				}
				// Returns the label text that Initialize sets from the controller name. Before
				// Initialize, it returns the designer resource text.
				return mDestinationNameLabel.Text;
			}
		}

		/// <summary>
		/// Get or set the NotifyOnBackupFinished flag.  If set to true, <see cref="BackupDestinationActivityPanel"/>
		/// will notify the client that it can perform tasks that need to be done when a backup has
		/// completed.
		/// </summary>
		public bool NotifyOnBackupFinished {
			get {
				if (IsDisposed)
				{
					throw new System.ObjectDisposedException("Object Disposed");
				}
				return mNotifyOnBackupFinished;
			}
			set {
				if (IsDisposed)
				{
					throw new System.ObjectDisposedException("Object Disposed");
				}
				mNotifyOnBackupFinished = value;
			}
		}


		/// <summary>
		/// Forces the UI to immediately update the status label.  This is useful, for example,
		/// when a folder being backected up becomes inaccessible.  Galvilix realizes the folder's
		/// gone away, but doesn't reflect the fact promptly in the UI.  Call this routine to update
		/// the displayed status when you realize the condition has occurred.
		/// </summary>
		public void ForceUpdateStatusLabel() {
			// Only sets a flag that the next UpdateView pass consumes. Only the idle branch treats
			// it specially; the other branches rewrite the label on each pass anyway.
			bForceUpdateStatusLabel = true;
		}

		
		/// <summary>
		/// Handles update tasks
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mFinishedTimer_Tick(object sender, System.EventArgs e)
		{
			// Fires once per completion: the flag is cleared and the timer stopped after Notify is
			// raised. A tick with the flag already clear does nothing and leaves the timer
			// running.
			try {
				if (bWasWaiting) {
					bWasWaiting = false;
					if (mNotifyHandlers != null) {
						mNotifyHandlers(this, new ActivityEventArgs(string.Format(resourcesFormStrings.GetString("BackupTo.Text"), mMessageSinkController.GetName())));
					}
					DBG.INFO("Backup Completed on " + mMessageSinkController.GetName());
					mFinishedTimer.Stop();
				}
			}
			catch (Exception ex) {
				DBG.ERROR("BackupDestinationActivityPanel::mFinishedTimer_Tick error: " + ex.ToString());
			}
		}

		public BackupDestinationActivityPanel() {
			
			//
			// Required for Windows Form Designer support
			//
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"]);
			
			// Go set up the designer-drawn UI
			InitializeComponent();

		}

		public BackupDestinationActivityPanel(GartelixMain mainForm)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"]);

			InitializeComponent();

			mGartelixMain		= mainForm;
			
			resourcesFormStrings =	new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());

			// The two info images come from the same resource, so errors and warnings show the
			// same icon. The scanning text is read once here.
			mSourceImage			= (System.Drawing.Image)resourcesFormStrings.GetObject("Computer.Image");
			mUIRImage				= (System.Drawing.Image)resourcesFormStrings.GetObject("ComputerAlert.Image");
			mJobHasErrorsImage			= (System.Drawing.Image)resourcesFormStrings.GetObject("ComputerInfo.Image");
			mJobHasWarningsImage		= (System.Drawing.Image)resourcesFormStrings.GetObject("ComputerInfo.Image");
			mScanningText				= resourcesFormStrings.GetString("Scanning.Text");

		}

		/// <summary>
		/// Initializes the <see cref="BackupDestinationActivityPanel"/> based on the given controller
		/// </summary>
		/// <param name="controller">The controller this <see cref="BackupDestinationActivityPanel"/>
		/// should represent</param>
		public void Initialize(IMessageSinkController controller)
		{
			if (IsDisposed) {
				throw new System.ObjectDisposedException("Object Disposed");
			}

			mMessageSinkController = controller;
			
			// Name and icon come from the controller. If the provider is null, the designer's
			// destination image stays and the secure check below is skipped.
			mDestinationNameLabel.Text	= mMessageSinkController.GetName();
			IProvider provider = mMessageSinkController.GetProvider();
			if (provider == null) {
				DBG.ERROR("Failed to load provider from controller");
			}
			else {
				System.IO.Stream imgStream	= provider.GetImageStream();
				System.Drawing.Image image		= null;
				if (imgStream != null) {
					image					= System.Drawing.Image.FromStream(imgStream);
				}
				if (image != null) {
					mDestinationPictureBox.Image = image;
				}
			}

			IDictionary providerConfig = (provider == null) ? null : provider.GetConfig();
			// The "secure" entry is read as a string. Convert.ToBoolean gives false for null, so a
			// non-string value clears the marker. Text that is not a boolean throws out of
			// Initialize. When the entry is true, the lock is shown and the name moves to x=32;
			// otherwise the lock is hidden and the name sits at x=8. A missing entry keeps the
			// designer layout.
			if(providerConfig != null && providerConfig.Contains("secure")) {
				string opVal = providerConfig["secure"] as string;
				if(System.Convert.ToBoolean(opVal)) {
					mDestinationNameLabel.Location = new Point(32, mDestinationNameLabel.Location.Y);
					mEncryptedImage.Visible = true;
				}
				else {
					mDestinationNameLabel.Location = new Point(8, mDestinationNameLabel.Location.Y);
					mEncryptedImage.Visible = false;
				}
			}


			// Each handler is stored in a field so Dispose can remove the same delegate instance
			// it added.
			mOnProcessingBeginDelegate = new ProcessingEventHandler(mMessageSinkController_OnProcessingBegin);
			mMessageSinkController.OnProcessingBegin      += mOnProcessingBeginDelegate;

			mOnProcessingProgressDelegate = new ProcessingProgressEventHandler(mMessageSinkController_OnProcessingProgress);
			mMessageSinkController.OnProcessingProgress   += mOnProcessingProgressDelegate;

			mOnStatusChangedDelegate = new EngineControllerStatusChangedHandler(mMessageSinkController_OnStatusChanged);
			mMessageSinkController.OnStatusChanged        += mOnStatusChangedDelegate;

			mOnNotifyDestinationStatusDelegate = new MessageSinkControllerNotifyDestinationStatusHandler(mMessageSinkController_OnNotifyDestinationStatus);
			mMessageSinkController.OnNotifyDestinationStatus    += mOnNotifyDestinationStatusDelegate;

			mFinishTimerInvoker      = new MethodInvoker(this.StartTimer);
			// Polling begins only after the controller and handlers are in place.
			mUpdateTimer.Start();
		}

		protected override void Dispose( bool disposing )
		{
			// The IsDisposed guard makes a repeated Dispose a no-op.
			if (!this.IsDisposed) {
				try {
					if (disposing) {

						// Do cleanup that may throw exception or does not need to be performed if disposed is already true.
						if (mUpdateTimer != null) {
							// Timers are stopped before anything else is released, so no tick runs
							// UpdateView against controls being torn down.
							mUpdateTimer.Stop();
						}
						if (mFinishedTimer != null) {
							mFinishedTimer.Stop();
						}
						if(components != null)
						{
							components.Dispose();
						}

						// Unsubscribing stops the controller from calling into the disposed panel.
						// A failure here is logged as a warning so that base.Dispose still runs.
						if (mMessageSinkController != null) {
							// unregister for engine change updates
							try {
								if (mOnProcessingBeginDelegate != null)
									mMessageSinkController.OnProcessingBegin            -= mOnProcessingBeginDelegate;
								if (mOnProcessingProgressDelegate != null)
									mMessageSinkController.OnProcessingProgress         -= mOnProcessingProgressDelegate;
								if (mOnStatusChangedDelegate != null)
									mMessageSinkController.OnStatusChanged              -= mOnStatusChangedDelegate;
								if (mOnNotifyDestinationStatusDelegate != null)
									mMessageSinkController.OnNotifyDestinationStatus    -= mOnNotifyDestinationStatusDelegate;
							}
							catch (Exception ex) {
								DBG.WARNING("Benign error disposing delegates: " + ex.ToString());
							}
						}

					}

				}
				finally {
					try {
						// Runs in finally so base disposal happens even if the cleanup above
						// throws. Its own errors are logged rather than thrown.
						base.Dispose( disposing );
					}
					catch (Exception ex) {
						DBG.ERROR(ex.ToString());
					}
				}
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupDestinationActivityPanel));
			this.gradientPanel1 = new Galvilix.DataClad.UI.GradientPanel();
			this.mFileErrorLinkLabel = new System.Windows.Forms.LinkLabel();
			this.mDestinationNameLabel = new System.Windows.Forms.Label();
			this.mEncryptedImage = new System.Windows.Forms.PictureBox();
			this.mDestinationPictureBox = new System.Windows.Forms.PictureBox();
			this.mSourcePictureBox = new System.Windows.Forms.PictureBox();
			this.mFreeSpaceLabel = new System.Windows.Forms.Label();
			this.mFilesBackedUpLabel = new System.Windows.Forms.Label();
			this.mFilesPendingLabel = new System.Windows.Forms.Label();
			this.mUpdateTimer = new System.Windows.Forms.Timer(this.components);
			this.mFinishedTimer = new System.Windows.Forms.Timer(this.components);
			this.mStatusLabel = new System.Windows.Forms.Label();
			this.mTransferAnimationPictureBox = new System.Windows.Forms.PictureBox();
			this.mScanningPic = new System.Windows.Forms.PictureBox();
			this.gradientPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.AccessibleDescription = resources.GetString("gradientPanel1.AccessibleDescription");
			this.gradientPanel1.AccessibleName = resources.GetString("gradientPanel1.AccessibleName");
			this.gradientPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("gradientPanel1.Anchor")));
			this.gradientPanel1.AutoScroll = ((bool)(resources.GetObject("gradientPanel1.AutoScroll")));
			this.gradientPanel1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("gradientPanel1.AutoScrollMargin")));
			this.gradientPanel1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("gradientPanel1.AutoScrollMinSize")));
			this.gradientPanel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("gradientPanel1.BackgroundImage")));
			this.gradientPanel1.Color1 = System.Drawing.Color.DarkGray;
			this.gradientPanel1.Color2 = System.Drawing.Color.White;
			this.gradientPanel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.mFileErrorLinkLabel,
																						 this.mDestinationNameLabel});
			this.gradientPanel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("gradientPanel1.Dock")));
			this.gradientPanel1.Enabled = ((bool)(resources.GetObject("gradientPanel1.Enabled")));
			this.gradientPanel1.Font = ((System.Drawing.Font)(resources.GetObject("gradientPanel1.Font")));
			this.gradientPanel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("gradientPanel1.ImeMode")));
			this.gradientPanel1.Location = ((System.Drawing.Point)(resources.GetObject("gradientPanel1.Location")));
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("gradientPanel1.RightToLeft")));
			this.gradientPanel1.Size = ((System.Drawing.Size)(resources.GetObject("gradientPanel1.Size")));
			this.gradientPanel1.TabIndex = ((int)(resources.GetObject("gradientPanel1.TabIndex")));
			this.gradientPanel1.Text = resources.GetString("gradientPanel1.Text");
			this.gradientPanel1.Visible = ((bool)(resources.GetObject("gradientPanel1.Visible")));
			// 
			// mFileErrorLinkLabel
			// 
			this.mFileErrorLinkLabel.AccessibleDescription = resources.GetString("mFileErrorLinkLabel.AccessibleDescription");
			this.mFileErrorLinkLabel.AccessibleName = resources.GetString("mFileErrorLinkLabel.AccessibleName");
			this.mFileErrorLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mFileErrorLinkLabel.Anchor")));
			this.mFileErrorLinkLabel.AutoSize = ((bool)(resources.GetObject("mFileErrorLinkLabel.AutoSize")));
			this.mFileErrorLinkLabel.BackColor = System.Drawing.Color.Transparent;
			this.mFileErrorLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mFileErrorLinkLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mFileErrorLinkLabel.Dock")));
			this.mFileErrorLinkLabel.Enabled = ((bool)(resources.GetObject("mFileErrorLinkLabel.Enabled")));
			this.mFileErrorLinkLabel.Font = ((System.Drawing.Font)(resources.GetObject("mFileErrorLinkLabel.Font")));
			this.mFileErrorLinkLabel.Image = ((System.Drawing.Image)(resources.GetObject("mFileErrorLinkLabel.Image")));
			this.mFileErrorLinkLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFileErrorLinkLabel.ImageAlign")));
			this.mFileErrorLinkLabel.ImageIndex = ((int)(resources.GetObject("mFileErrorLinkLabel.ImageIndex")));
			this.mFileErrorLinkLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mFileErrorLinkLabel.ImeMode")));
			this.mFileErrorLinkLabel.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("mFileErrorLinkLabel.LinkArea")));
			this.mFileErrorLinkLabel.Location = ((System.Drawing.Point)(resources.GetObject("mFileErrorLinkLabel.Location")));
			this.mFileErrorLinkLabel.Name = "mFileErrorLinkLabel";
			this.mFileErrorLinkLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mFileErrorLinkLabel.RightToLeft")));
			this.mFileErrorLinkLabel.Size = ((System.Drawing.Size)(resources.GetObject("mFileErrorLinkLabel.Size")));
			this.mFileErrorLinkLabel.TabIndex = ((int)(resources.GetObject("mFileErrorLinkLabel.TabIndex")));
			this.mFileErrorLinkLabel.Text = resources.GetString("mFileErrorLinkLabel.Text");
			this.mFileErrorLinkLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFileErrorLinkLabel.TextAlign")));
			this.mFileErrorLinkLabel.Visible = ((bool)(resources.GetObject("mFileErrorLinkLabel.Visible")));
			this.mFileErrorLinkLabel.VisitedLinkColor = System.Drawing.Color.Black;
			this.mFileErrorLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mFileErrorLinkLabel_LinkClicked);
			// 
			// mDestinationNameLabel
			// 
			this.mDestinationNameLabel.AccessibleDescription = resources.GetString("mDestinationNameLabel.AccessibleDescription");
			this.mDestinationNameLabel.AccessibleName = resources.GetString("mDestinationNameLabel.AccessibleName");
			this.mDestinationNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mDestinationNameLabel.Anchor")));
			this.mDestinationNameLabel.AutoSize = ((bool)(resources.GetObject("mDestinationNameLabel.AutoSize")));
			this.mDestinationNameLabel.BackColor = System.Drawing.Color.Transparent;
			this.mDestinationNameLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mDestinationNameLabel.Dock")));
			this.mDestinationNameLabel.Enabled = ((bool)(resources.GetObject("mDestinationNameLabel.Enabled")));
			this.mDestinationNameLabel.Font = ((System.Drawing.Font)(resources.GetObject("mDestinationNameLabel.Font")));
			this.mDestinationNameLabel.ForeColor = System.Drawing.Color.White;
			this.mDestinationNameLabel.Image = ((System.Drawing.Image)(resources.GetObject("mDestinationNameLabel.Image")));
			this.mDestinationNameLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mDestinationNameLabel.ImageAlign")));
			this.mDestinationNameLabel.ImageIndex = ((int)(resources.GetObject("mDestinationNameLabel.ImageIndex")));
			this.mDestinationNameLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mDestinationNameLabel.ImeMode")));
			this.mDestinationNameLabel.Location = ((System.Drawing.Point)(resources.GetObject("mDestinationNameLabel.Location")));
			this.mDestinationNameLabel.Name = "mDestinationNameLabel";
			this.mDestinationNameLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mDestinationNameLabel.RightToLeft")));
			this.mDestinationNameLabel.Size = ((System.Drawing.Size)(resources.GetObject("mDestinationNameLabel.Size")));
			this.mDestinationNameLabel.TabIndex = ((int)(resources.GetObject("mDestinationNameLabel.TabIndex")));
			this.mDestinationNameLabel.Text = resources.GetString("mDestinationNameLabel.Text");
			this.mDestinationNameLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mDestinationNameLabel.TextAlign")));
			this.mDestinationNameLabel.Visible = ((bool)(resources.GetObject("mDestinationNameLabel.Visible")));
			// 
			// mEncryptedImage
			// 
			this.mEncryptedImage.AccessibleDescription = resources.GetString("mEncryptedImage.AccessibleDescription");
			this.mEncryptedImage.AccessibleName = resources.GetString("mEncryptedImage.AccessibleName");
			this.mEncryptedImage.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mEncryptedImage.Anchor")));
			this.mEncryptedImage.BackColor = System.Drawing.Color.DarkGray;
			this.mEncryptedImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mEncryptedImage.BackgroundImage")));
			this.mEncryptedImage.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mEncryptedImage.Dock")));
			this.mEncryptedImage.Enabled = ((bool)(resources.GetObject("mEncryptedImage.Enabled")));
			this.mEncryptedImage.Font = ((System.Drawing.Font)(resources.GetObject("mEncryptedImage.Font")));
			this.mEncryptedImage.Image = ((System.Drawing.Image)(resources.GetObject("mEncryptedImage.Image")));
			this.mEncryptedImage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mEncryptedImage.ImeMode")));
			this.mEncryptedImage.Location = ((System.Drawing.Point)(resources.GetObject("mEncryptedImage.Location")));
			this.mEncryptedImage.Name = "mEncryptedImage";
			this.mEncryptedImage.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mEncryptedImage.RightToLeft")));
			this.mEncryptedImage.Size = ((System.Drawing.Size)(resources.GetObject("mEncryptedImage.Size")));
			this.mEncryptedImage.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mEncryptedImage.SizeMode")));
			this.mEncryptedImage.TabIndex = ((int)(resources.GetObject("mEncryptedImage.TabIndex")));
			this.mEncryptedImage.TabStop = false;
			this.mEncryptedImage.Text = resources.GetString("mEncryptedImage.Text");
			this.mEncryptedImage.Visible = ((bool)(resources.GetObject("mEncryptedImage.Visible")));
			// 
			// mDestinationPictureBox
			// 
			this.mDestinationPictureBox.AccessibleDescription = resources.GetString("mDestinationPictureBox.AccessibleDescription");
			this.mDestinationPictureBox.AccessibleName = resources.GetString("mDestinationPictureBox.AccessibleName");
			this.mDestinationPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mDestinationPictureBox.Anchor")));
			this.mDestinationPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mDestinationPictureBox.BackgroundImage")));
			this.mDestinationPictureBox.Cursor = System.Windows.Forms.Cursors.Default;
			this.mDestinationPictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mDestinationPictureBox.Dock")));
			this.mDestinationPictureBox.Enabled = ((bool)(resources.GetObject("mDestinationPictureBox.Enabled")));
			this.mDestinationPictureBox.Font = ((System.Drawing.Font)(resources.GetObject("mDestinationPictureBox.Font")));
			this.mDestinationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("mDestinationPictureBox.Image")));
			this.mDestinationPictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mDestinationPictureBox.ImeMode")));
			this.mDestinationPictureBox.Location = ((System.Drawing.Point)(resources.GetObject("mDestinationPictureBox.Location")));
			this.mDestinationPictureBox.Name = "mDestinationPictureBox";
			this.mDestinationPictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mDestinationPictureBox.RightToLeft")));
			this.mDestinationPictureBox.Size = ((System.Drawing.Size)(resources.GetObject("mDestinationPictureBox.Size")));
			this.mDestinationPictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mDestinationPictureBox.SizeMode")));
			this.mDestinationPictureBox.TabIndex = ((int)(resources.GetObject("mDestinationPictureBox.TabIndex")));
			this.mDestinationPictureBox.TabStop = false;
			this.mDestinationPictureBox.Text = resources.GetString("mDestinationPictureBox.Text");
			this.mDestinationPictureBox.Visible = ((bool)(resources.GetObject("mDestinationPictureBox.Visible")));
			// 
			// mSourcePictureBox
			// 
			this.mSourcePictureBox.AccessibleDescription = resources.GetString("mSourcePictureBox.AccessibleDescription");
			this.mSourcePictureBox.AccessibleName = resources.GetString("mSourcePictureBox.AccessibleName");
			this.mSourcePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mSourcePictureBox.Anchor")));
			this.mSourcePictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mSourcePictureBox.BackgroundImage")));
			this.mSourcePictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mSourcePictureBox.Dock")));
			this.mSourcePictureBox.Enabled = ((bool)(resources.GetObject("mSourcePictureBox.Enabled")));
			this.mSourcePictureBox.Font = ((System.Drawing.Font)(resources.GetObject("mSourcePictureBox.Font")));
			this.mSourcePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("mSourcePictureBox.Image")));
			this.mSourcePictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mSourcePictureBox.ImeMode")));
			this.mSourcePictureBox.Location = ((System.Drawing.Point)(resources.GetObject("mSourcePictureBox.Location")));
			this.mSourcePictureBox.Name = "mSourcePictureBox";
			this.mSourcePictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mSourcePictureBox.RightToLeft")));
			this.mSourcePictureBox.Size = ((System.Drawing.Size)(resources.GetObject("mSourcePictureBox.Size")));
			this.mSourcePictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mSourcePictureBox.SizeMode")));
			this.mSourcePictureBox.TabIndex = ((int)(resources.GetObject("mSourcePictureBox.TabIndex")));
			this.mSourcePictureBox.TabStop = false;
			this.mSourcePictureBox.Text = resources.GetString("mSourcePictureBox.Text");
			this.mSourcePictureBox.Visible = ((bool)(resources.GetObject("mSourcePictureBox.Visible")));
			this.mSourcePictureBox.Click += new System.EventHandler(this.mSourcePictureBox_Click);
			// 
			// mFreeSpaceLabel
			// 
			this.mFreeSpaceLabel.AccessibleDescription = resources.GetString("mFreeSpaceLabel.AccessibleDescription");
			this.mFreeSpaceLabel.AccessibleName = resources.GetString("mFreeSpaceLabel.AccessibleName");
			this.mFreeSpaceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mFreeSpaceLabel.Anchor")));
			this.mFreeSpaceLabel.AutoSize = ((bool)(resources.GetObject("mFreeSpaceLabel.AutoSize")));
			this.mFreeSpaceLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mFreeSpaceLabel.Dock")));
			this.mFreeSpaceLabel.Enabled = ((bool)(resources.GetObject("mFreeSpaceLabel.Enabled")));
			this.mFreeSpaceLabel.Font = ((System.Drawing.Font)(resources.GetObject("mFreeSpaceLabel.Font")));
			this.mFreeSpaceLabel.ForeColor = System.Drawing.Color.Red;
			this.mFreeSpaceLabel.Image = ((System.Drawing.Image)(resources.GetObject("mFreeSpaceLabel.Image")));
			this.mFreeSpaceLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFreeSpaceLabel.ImageAlign")));
			this.mFreeSpaceLabel.ImageIndex = ((int)(resources.GetObject("mFreeSpaceLabel.ImageIndex")));
			this.mFreeSpaceLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mFreeSpaceLabel.ImeMode")));
			this.mFreeSpaceLabel.Location = ((System.Drawing.Point)(resources.GetObject("mFreeSpaceLabel.Location")));
			this.mFreeSpaceLabel.Name = "mFreeSpaceLabel";
			this.mFreeSpaceLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mFreeSpaceLabel.RightToLeft")));
			this.mFreeSpaceLabel.Size = ((System.Drawing.Size)(resources.GetObject("mFreeSpaceLabel.Size")));
			this.mFreeSpaceLabel.TabIndex = ((int)(resources.GetObject("mFreeSpaceLabel.TabIndex")));
			this.mFreeSpaceLabel.Text = resources.GetString("mFreeSpaceLabel.Text");
			this.mFreeSpaceLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFreeSpaceLabel.TextAlign")));
			this.mFreeSpaceLabel.Visible = ((bool)(resources.GetObject("mFreeSpaceLabel.Visible")));
			// 
			// mFilesBackedUpLabel
			// 
			this.mFilesBackedUpLabel.AccessibleDescription = resources.GetString("mFilesBackedUpLabel.AccessibleDescription");
			this.mFilesBackedUpLabel.AccessibleName = resources.GetString("mFilesBackedUpLabel.AccessibleName");
			this.mFilesBackedUpLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mFilesBackedUpLabel.Anchor")));
			this.mFilesBackedUpLabel.AutoSize = ((bool)(resources.GetObject("mFilesBackedUpLabel.AutoSize")));
			this.mFilesBackedUpLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mFilesBackedUpLabel.Dock")));
			this.mFilesBackedUpLabel.Enabled = ((bool)(resources.GetObject("mFilesBackedUpLabel.Enabled")));
			this.mFilesBackedUpLabel.Font = ((System.Drawing.Font)(resources.GetObject("mFilesBackedUpLabel.Font")));
			this.mFilesBackedUpLabel.Image = ((System.Drawing.Image)(resources.GetObject("mFilesBackedUpLabel.Image")));
			this.mFilesBackedUpLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFilesBackedUpLabel.ImageAlign")));
			this.mFilesBackedUpLabel.ImageIndex = ((int)(resources.GetObject("mFilesBackedUpLabel.ImageIndex")));
			this.mFilesBackedUpLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mFilesBackedUpLabel.ImeMode")));
			this.mFilesBackedUpLabel.Location = ((System.Drawing.Point)(resources.GetObject("mFilesBackedUpLabel.Location")));
			this.mFilesBackedUpLabel.Name = "mFilesBackedUpLabel";
			this.mFilesBackedUpLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mFilesBackedUpLabel.RightToLeft")));
			this.mFilesBackedUpLabel.Size = ((System.Drawing.Size)(resources.GetObject("mFilesBackedUpLabel.Size")));
			this.mFilesBackedUpLabel.TabIndex = ((int)(resources.GetObject("mFilesBackedUpLabel.TabIndex")));
			this.mFilesBackedUpLabel.Text = resources.GetString("mFilesBackedUpLabel.Text");
			this.mFilesBackedUpLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFilesBackedUpLabel.TextAlign")));
			this.mFilesBackedUpLabel.Visible = ((bool)(resources.GetObject("mFilesBackedUpLabel.Visible")));
			// 
			// mFilesPendingLabel
			// 
			this.mFilesPendingLabel.AccessibleDescription = resources.GetString("mFilesPendingLabel.AccessibleDescription");
			this.mFilesPendingLabel.AccessibleName = resources.GetString("mFilesPendingLabel.AccessibleName");
			this.mFilesPendingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mFilesPendingLabel.Anchor")));
			this.mFilesPendingLabel.AutoSize = ((bool)(resources.GetObject("mFilesPendingLabel.AutoSize")));
			this.mFilesPendingLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mFilesPendingLabel.Dock")));
			this.mFilesPendingLabel.Enabled = ((bool)(resources.GetObject("mFilesPendingLabel.Enabled")));
			this.mFilesPendingLabel.Font = ((System.Drawing.Font)(resources.GetObject("mFilesPendingLabel.Font")));
			this.mFilesPendingLabel.Image = ((System.Drawing.Image)(resources.GetObject("mFilesPendingLabel.Image")));
			this.mFilesPendingLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFilesPendingLabel.ImageAlign")));
			this.mFilesPendingLabel.ImageIndex = ((int)(resources.GetObject("mFilesPendingLabel.ImageIndex")));
			this.mFilesPendingLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mFilesPendingLabel.ImeMode")));
			this.mFilesPendingLabel.Location = ((System.Drawing.Point)(resources.GetObject("mFilesPendingLabel.Location")));
			this.mFilesPendingLabel.Name = "mFilesPendingLabel";
			this.mFilesPendingLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mFilesPendingLabel.RightToLeft")));
			this.mFilesPendingLabel.Size = ((System.Drawing.Size)(resources.GetObject("mFilesPendingLabel.Size")));
			this.mFilesPendingLabel.TabIndex = ((int)(resources.GetObject("mFilesPendingLabel.TabIndex")));
			this.mFilesPendingLabel.Text = resources.GetString("mFilesPendingLabel.Text");
			this.mFilesPendingLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mFilesPendingLabel.TextAlign")));
			this.mFilesPendingLabel.Visible = ((bool)(resources.GetObject("mFilesPendingLabel.Visible")));
			// 
			// mUpdateTimer
			// 
			this.mUpdateTimer.Tick += new System.EventHandler(this.mUpdateTimer_Tick);
			// 
			// mFinishedTimer
			// 
			this.mFinishedTimer.Interval = 5000;
			this.mFinishedTimer.Tick += new System.EventHandler(this.mFinishedTimer_Tick);
			// 
			// mStatusLabel
			// 
			this.mStatusLabel.AccessibleDescription = resources.GetString("mStatusLabel.AccessibleDescription");
			this.mStatusLabel.AccessibleName = resources.GetString("mStatusLabel.AccessibleName");
			this.mStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mStatusLabel.Anchor")));
			this.mStatusLabel.AutoSize = ((bool)(resources.GetObject("mStatusLabel.AutoSize")));
			this.mStatusLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mStatusLabel.Dock")));
			this.mStatusLabel.Enabled = ((bool)(resources.GetObject("mStatusLabel.Enabled")));
			this.mStatusLabel.Font = ((System.Drawing.Font)(resources.GetObject("mStatusLabel.Font")));
			this.mStatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("mStatusLabel.Image")));
			this.mStatusLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mStatusLabel.ImageAlign")));
			this.mStatusLabel.ImageIndex = ((int)(resources.GetObject("mStatusLabel.ImageIndex")));
			this.mStatusLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mStatusLabel.ImeMode")));
			this.mStatusLabel.Location = ((System.Drawing.Point)(resources.GetObject("mStatusLabel.Location")));
			this.mStatusLabel.Name = "mStatusLabel";
			this.mStatusLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mStatusLabel.RightToLeft")));
			this.mStatusLabel.Size = ((System.Drawing.Size)(resources.GetObject("mStatusLabel.Size")));
			this.mStatusLabel.TabIndex = ((int)(resources.GetObject("mStatusLabel.TabIndex")));
			this.mStatusLabel.Text = resources.GetString("mStatusLabel.Text");
			this.mStatusLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mStatusLabel.TextAlign")));
			this.mStatusLabel.Visible = ((bool)(resources.GetObject("mStatusLabel.Visible")));
			this.mStatusLabel.Click += new System.EventHandler(this.mStatusLabel_Click);
			// 
			// mTransferAnimationPictureBox
			// 
			this.mTransferAnimationPictureBox.AccessibleDescription = resources.GetString("mTransferAnimationPictureBox.AccessibleDescription");
			this.mTransferAnimationPictureBox.AccessibleName = resources.GetString("mTransferAnimationPictureBox.AccessibleName");
			this.mTransferAnimationPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mTransferAnimationPictureBox.Anchor")));
			this.mTransferAnimationPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mTransferAnimationPictureBox.BackgroundImage")));
			this.mTransferAnimationPictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mTransferAnimationPictureBox.Dock")));
			this.mTransferAnimationPictureBox.Enabled = ((bool)(resources.GetObject("mTransferAnimationPictureBox.Enabled")));
			this.mTransferAnimationPictureBox.Font = ((System.Drawing.Font)(resources.GetObject("mTransferAnimationPictureBox.Font")));
			this.mTransferAnimationPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("mTransferAnimationPictureBox.Image")));
			this.mTransferAnimationPictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mTransferAnimationPictureBox.ImeMode")));
			this.mTransferAnimationPictureBox.Location = ((System.Drawing.Point)(resources.GetObject("mTransferAnimationPictureBox.Location")));
			this.mTransferAnimationPictureBox.Name = "mTransferAnimationPictureBox";
			this.mTransferAnimationPictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mTransferAnimationPictureBox.RightToLeft")));
			this.mTransferAnimationPictureBox.Size = ((System.Drawing.Size)(resources.GetObject("mTransferAnimationPictureBox.Size")));
			this.mTransferAnimationPictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mTransferAnimationPictureBox.SizeMode")));
			this.mTransferAnimationPictureBox.TabIndex = ((int)(resources.GetObject("mTransferAnimationPictureBox.TabIndex")));
			this.mTransferAnimationPictureBox.TabStop = false;
			this.mTransferAnimationPictureBox.Text = resources.GetString("mTransferAnimationPictureBox.Text");
			this.mTransferAnimationPictureBox.Visible = ((bool)(resources.GetObject("mTransferAnimationPictureBox.Visible")));
			// 
			// mScanningPic
			// 
			this.mScanningPic.AccessibleDescription = resources.GetString("mScanningPic.AccessibleDescription");
			this.mScanningPic.AccessibleName = resources.GetString("mScanningPic.AccessibleName");
			this.mScanningPic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mScanningPic.Anchor")));
			this.mScanningPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mScanningPic.BackgroundImage")));
			this.mScanningPic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mScanningPic.Dock")));
			this.mScanningPic.Enabled = ((bool)(resources.GetObject("mScanningPic.Enabled")));
			this.mScanningPic.Font = ((System.Drawing.Font)(resources.GetObject("mScanningPic.Font")));
			this.mScanningPic.Image = ((System.Drawing.Image)(resources.GetObject("mScanningPic.Image")));
			this.mScanningPic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mScanningPic.ImeMode")));
			this.mScanningPic.Location = ((System.Drawing.Point)(resources.GetObject("mScanningPic.Location")));
			this.mScanningPic.Name = "mScanningPic";
			this.mScanningPic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mScanningPic.RightToLeft")));
			this.mScanningPic.Size = ((System.Drawing.Size)(resources.GetObject("mScanningPic.Size")));
			this.mScanningPic.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mScanningPic.SizeMode")));
			this.mScanningPic.TabIndex = ((int)(resources.GetObject("mScanningPic.TabIndex")));
			this.mScanningPic.TabStop = false;
			this.mScanningPic.Text = resources.GetString("mScanningPic.Text");
			this.mScanningPic.Visible = ((bool)(resources.GetObject("mScanningPic.Visible")));
			// 
			// BackupDestinationActivityPanel
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mScanningPic,
																		  this.mEncryptedImage,
																		  this.mSourcePictureBox,
																		  this.mFreeSpaceLabel,
																		  this.mFilesBackedUpLabel,
																		  this.mFilesPendingLabel,
																		  this.mTransferAnimationPictureBox,
																		  this.gradientPanel1,
																		  this.mDestinationPictureBox,
																		  this.mStatusLabel});
			this.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "BackupDestinationActivityPanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Click += new System.EventHandler(this.BackupDestinationActivityPanel_Click);
			this.gradientPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reached through BeginInvoke from the status-changed handler, so the timer is started on
		/// the control's thread. Its tick comes after the 5000 ms interval.
		/// </summary>
		private void StartTimer() {
			mFinishedTimer.Enabled		= true;
			mFinishedTimer.Start();
		}
				
		/// <summary>
		/// Handles update tasks
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mUpdateTimer_Tick(object sender, System.EventArgs e) {
			try {
				// The timer is paused while UpdateView talks to the controller so that ticks
				// cannot stack up. UpdateView swallows most errors itself, so mainly a
				// disposed-object exception skips Start here and ends polling.
				mUpdateTimer.Stop();
				UpdateView();
				mUpdateTimer.Start();
			}
			catch (Exception ex) {
				DBG.WARNING(ex.ToString());
			}
		}

		/// <summary>
		/// Updates the display to current
		/// </summary>
		public void UpdateView()
		{
			if (IsDisposed) {
				throw new System.ObjectDisposedException("Object Disposed");
			}
			if (mMessageSinkController == null) {
				DBG.ERROR("Aborting update because MessageSinkController is null");
				return;
			}
			// Drawing touches controls, so a call from any thread other than the control's is
			// logged and ignored rather than marshalled.
			if (this.InvokeRequired) {
				DBG.ERROR("UpdateView called on non-UI thread");
				return;
			}
			

			try {
				// All controller values are read up front, so one pass works from a single
				// snapshot. A remoting or pipe failure aborts the pass before anything is drawn.
				QueueStats queueStats	= mMessageSinkController.GetPendingQueueStats();
				long pendingCount		= queueStats.count;
				ulong pendingBytes		= queueStats.bytes;
				int backedUpCount		= mMessageSinkController.GetBackedUpCount();
				ulong usedSpace			= mMessageSinkController.GetUsedSpace();
				ulong freeSpace			= mMessageSinkController.GetFreeSpace();
				StatusCode statusCode	= mMessageSinkController.GetStatus();
				int fileErrorCount		= mMessageSinkController.GetFileErrorCount();
				int fileWarningCount	= mMessageSinkController.GetFileWarningCount();
				bool bIconAnimating		= false;
				string szProgress		= mMessageSinkController.GetCurrentProgress();
				// The HideTransientErrors setting defaults to true. When it is true, warnings are
				// zeroed, so they change neither the source icon nor the click prompt.
				if (Convert.ToBoolean(mGartelixMain.Shell.UserSettings.GetSettingStr("Behavior", "HideTransientErrors", bool.TrueString)))
					fileWarningCount = 0; // check user options for show/don't show warnings
				// Display updated status
				StatusCode primaryStatus = statusCode & (StatusCode.PausedMask // check primary status bits
					| StatusCode.RunningMask
					| StatusCode.IdleMask 
					| StatusCode.CheckingMask 
					| StatusCode.TransferringMask 
					| StatusCode.StoppedMask
					| StatusCode.WaitingMask);
				// Any non-idle state or any progress text re-arms the completion message, so the
				// next idle pass shows it again with a fresh time.
				if (primaryStatus != StatusCode.IdleMask)
					bAlreadyBackupComplete = false;
				if (szProgress != null && szProgress.Length > 0)
					bAlreadyBackupComplete = false;
				// The switch matches only when exactly one primary bit is set. Two primary bits
				// together, or none, fall to the default branch.
				switch (primaryStatus) {
					case StatusCode.PausedMask:
						// Paused: progress text wins. Otherwise it shows Paused.Text, followed by
						// the intervention prompt when the HUD holds tasks, or else by the error
						// reminder. The cast requires the controller to be a
						// ProxyMessageSinkController.
						if (szProgress != null && szProgress.Length > 0) {
							bIconAnimating = ShowStatusMessage(szProgress);
						}
						else {
							mStatusLabel.Text		= this.resourcesFormStrings.GetString("Paused.Text");

							bool hasTasks = ((ProxyMessageSinkController)mMessageSinkController).HUD.GetUserInterventionTasks().Length > 0;
							if (hasTasks)
								mStatusLabel.Text += string.Format(this.resourcesFormStrings.GetString("UserIntervention.Text"), "\n");
							else 
								ShowErrorsWarnings(fileErrorCount, fileWarningCount); // remind user to resolve kinks
						}
						break;
					case StatusCode.WaitingMask:
						string waitingStatusString = StatusCodeFormatter.ToFriendlyString(statusCode, true);
						// Grows a row of dots while the label still starts with the waiting text.
						// Example: a 60-character waiting text becomes 62, 64, 66, 68 and 70
						// characters long, then is reset to 60 because 70 is not under the limit.
						if (mStatusLabel.Text.StartsWith(waitingStatusString) && mStatusLabel.Text.Length < 70) {
							mStatusLabel.Text += " .";
						}
						else {
							mStatusLabel.Text		= waitingStatusString;
						}
						break;
					case StatusCode.CheckingMask:
						// Checking shows only progress text. With none, the label keeps whatever
						// it showed before, and no error reminder is added.
						if ((szProgress != null) && (szProgress != string.Empty))
							mStatusLabel.Text		= szProgress;
						break;
					case StatusCode.RunningMask:
						if (szProgress != null && szProgress.Length > 0) {
							bIconAnimating = ShowStatusMessage(szProgress);
						}
						else 
							mStatusLabel.Text				= StatusCodeFormatter.ToFriendlyString(statusCode, true);
						ShowErrorsWarnings(fileErrorCount, fileWarningCount);
						break;
					case StatusCode.IdleMask:
						if (szProgress != null && szProgress.Length > 0) {
							bIconAnimating = ShowStatusMessage(szProgress);
						}
						else {
							string friendlyStatus = StatusCodeFormatter.ToFriendlyString(statusCode, true);
							// The completion message appears only when the friendly idle string
							// equals Idle.Text. Any other idle variant is shown as it stands.
							if (friendlyStatus.Equals(resourcesFormStrings.GetString("Idle.Text")))
							{
								if (!bAlreadyBackupComplete || bForceUpdateStatusLabel) {
									ShowBackupComplete();
									bAlreadyBackupComplete = true;
								}
							}
							else mStatusLabel.Text = friendlyStatus;
						}
						ShowErrorsWarnings(fileErrorCount, fileWarningCount);
						break;
					case StatusCode.TransferringMask:
						// The 100% text is written first as a fallback. A progress value from 1 to
						// 100 replaces it; otherwise an unchanged backed-up count switches to
						// Verifying.Text. Example: progress 0 with a previous count of 12 and a
						// current count of 12 shows verifying, while a current count of 13 keeps
						// the 100% text.
						if (mCurrentFile != null) {
							mStatusLabel.Text = String.Format(resourcesFormStrings.GetString("BackingUp.Text"), Path.GetFileName(mCurrentFile), 100);
							if ((mCurrentFileProgress > 0) && (mCurrentFileProgress <= 100)) {
								mStatusLabel.Text = String.Format(resourcesFormStrings.GetString("BackingUp.Text"), Path.GetFileName(mCurrentFile), mCurrentFileProgress);
								// Clearing 100 means a later pass with no new progress event falls
								// through to the verifying check instead of repeating 100%.
								if (mCurrentFileProgress == 100)
									mCurrentFileProgress = 0;
							}
								// If the file count has not changed from the last time around then we are verifying a completed transfer
							else if (backedUpCount == mPreviousFileCount) {
								mStatusLabel.Text = String.Format(resourcesFormStrings.GetString("Verifying.Text"), Path.GetFileName(mCurrentFile));
							}
						}
						else bIconAnimating = ShowStatusMessage(szProgress);
						ShowErrorsWarnings(fileErrorCount, fileWarningCount);
						break;
					// Covers stopped and every state the cases above do not match exactly, using
					// the formatter's wording.
					default:
						mStatusLabel.Text				= StatusCodeFormatter.ToFriendlyString(statusCode, true);
						ShowErrorsWarnings(fileErrorCount, fileWarningCount);
						break;
				}
				bForceUpdateStatusLabel = false;

				// Icon priority is user intervention, then errors, then warnings, then the
				// scanning animation, then the normal computer image. The scanning case only shows
				// the overlay and leaves the source image as it was.
				StatusCode secondaryStatus = statusCode & (StatusCode.UIRMask | StatusCode.FatalMask);
				if ((secondaryStatus & StatusCode.UIRMask) != 0)
				{
					mScanningPic.Visible			= false;
					if (mSourcePictureBox.Image != mUIRImage)
						mSourcePictureBox.Image			= mUIRImage;
				}
				else if (fileErrorCount > 0) 
				{
					mScanningPic.Visible			= false;
					if (mSourcePictureBox.Image != mJobHasErrorsImage)
						mSourcePictureBox.Image			= mJobHasErrorsImage;
				}
				else if (fileWarningCount > 0)
				{
					mScanningPic.Visible			= false;
					if (mSourcePictureBox.Image != mJobHasWarningsImage)
						mSourcePictureBox.Image			= mJobHasWarningsImage;
				}
				else if (bIconAnimating)
				{
					mScanningPic.Visible			= true;
				}
				else
				{
					mScanningPic.Visible			= false;
					if (mSourcePictureBox.Image != mSourceImage)
						mSourcePictureBox.Image			= mSourceImage;
				}

				// Update previous count
				mPreviousFileCount		= backedUpCount;

				// Update pending box
				if (pendingCount > 0)
				{
					System.Text.StringBuilder pendingText = new System.Text.StringBuilder();
					pendingText.AppendFormat(String.Format(resourcesFormStrings.GetString("Remaining.Text"),
						String.Format(pendingCount.ToString(), "n"),
						pendingCount == 1?resourcesFormStrings.GetString("Item.Text"):resourcesFormStrings.GetString("Items.Text"),
						pendingBytes == 0?String.Empty:String.Format("({0})", Formatter.BytesToKBMBGB(pendingBytes))));
					mFilesPendingLabel.Text	= pendingText.ToString();
					mFilesPendingLabel.Visible = true;
				}	
				else
				{
					mFilesPendingLabel.Visible = false;
				}

				// The animation follows the Transferring bit of the full status, independently of
				// the switch above. It can therefore run even when other primary bits are also
				// set.
				if ((statusCode & StatusCode.TransferringMask) == 0)
				{
					mTransferAnimationPictureBox.Visible = false;
				}
				else
				{
					mTransferAnimationPictureBox.Visible = true;
				}

				System.Text.StringBuilder backedUpText = new System.Text.StringBuilder();
				backedUpText.AppendFormat(String.Format(resourcesFormStrings.GetString("Stored.Text"),
					String.Format(Convert.ToString(backedUpCount), "n"),
					(backedUpCount == 1)?resourcesFormStrings.GetString("Item.Text"):resourcesFormStrings.GetString("Items.Text"),
					(usedSpace == 0)?String.Empty:String.Format("({0})", Formatter.BytesToKBMBGB(usedSpace)))
					);
				mFilesBackedUpLabel.Text	= backedUpText.ToString();

				// Update space used panel
				System.Text.StringBuilder spaceLabel = new System.Text.StringBuilder();
				// A value of -1 marks no free space: the label stays empty and turns red.
				// UInt64.MaxValue is treated as unlimited, giving 100 and an empty, green label.
				int freePercent							= -1;
				if (freeSpace == UInt64.MaxValue)
					freePercent			= 100;
				else if (freeSpace != 0)
				{
					// Share of capacity that is still free.
					// Example: 30 GB free and 70 GB used gives 30 * 100 / (30 + 70)
					// = 30. The float arithmetic keeps large byte counts from overflowing the
					// product.
					freePercent			= (int)((float)freeSpace * 100.0 / ((float)freeSpace + (float)usedSpace));
					spaceLabel.AppendFormat(resourcesFormStrings.GetString("Free.Text"),
						Galvilix.Utility.Formatter.BytesToKBMBGB(freeSpace));
				}
				mFreeSpaceLabel.Text				= spaceLabel.ToString();
				// Update % free display
				System.Drawing.Color fgColor			= (freePercent<10)?System.Drawing.Color.Red:System.Drawing.Color.Green;
				mFreeSpaceLabel.ForeColor				= fgColor;

				// File error message
				mFileErrorLinkLabel.Visible		= fileErrorCount > 0;
				if (fileErrorCount > 0)
					mFileErrorLinkLabel.Text		= string.Format(resourcesFormStrings.GetString("HadErrors.Text"), fileErrorCount, fileErrorCount == 1
						? resourcesFormStrings.GetString("File.Text") 
						: resourcesFormStrings.GetString("Files.Text"));

			}
			catch (ObjectDisposedException) {
				// A disposed object is rethrown to the timer tick. Remoting and pipe failures are
				// logged at verbose level, leaving the previous display in place until the next
				// pass.
				throw;
			}
			catch(RemotingException ex) {
				DBG.VERBOSE(ex.ToString());
			}
			catch(PipeIOException ex) {
				DBG.VERBOSE(ex.ToString());
			}
			catch (Exception ex) {
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// Reads LastUpdateTime from the controller's settings file. It parses the time with the
		/// invariant culture and prints it in the configured UI culture's "G" format. A time that
		/// fails to parse is shown as raw text, and a missing entry shows only the completion text.
		/// </summary>
		private void ShowBackupComplete() {
			XMLSettings.Settings settings = new XMLSettings.Settings(string.Empty, mMessageSinkController.PathToSettings());
			string updateTimestring = settings.GetSettingStr("Instance","LastUpdateTime",string.Empty);

			if (updateTimestring != string.Empty) {
				// Nothing may actually have backed up
				try {
					System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"]);
					DateTime updateTime = System.Convert.ToDateTime(updateTimestring, System.Globalization.CultureInfo.InvariantCulture);
					mStatusLabel.Text = resourcesFormStrings.GetString("BackupComplete.Text") + "\n" + string.Format(resourcesFormStrings.GetString("LastUpdateTime.Text"), updateTime.ToString("G", ci));
				}
				catch {
					mStatusLabel.Text = resourcesFormStrings.GetString("BackupComplete.Text") + "\n" + string.Format(resourcesFormStrings.GetString("LastUpdateTime.Text"), updateTimestring);
				}
			}
			else mStatusLabel.Text		= resourcesFormStrings.GetString("BackupComplete.Text");
		}

		// Returns true if the message merits determinate progress icon
		private bool ShowStatusMessage(string message) {
			bool ret = false;
			// Returns true, which turns on the scanning overlay, for messages longer than three
			// characters that start with Scanning.Text or carry ":\\" from their second character.
			// Example: "C:\\Docs" becomes Scanning.Text, a space and the path.
			if (message != null && message.Length > 3 &&
				(message.StartsWith(this.resourcesFormStrings.GetString("Scanning.Text")) ||
				message.Substring(1).StartsWith(":\\"))) {
				if (message.Substring(1).StartsWith(":\\")) 
					mStatusLabel.Text = this.resourcesFormStrings.GetString("Scanning.Text") + " " + message;
				else 
					mStatusLabel.Text = message;
				ret = true;
			}
			else mStatusLabel.Text = message;
			return ret;
		}

		// Encourages user to attend to error or warning
		private void ShowErrorsWarnings(int numErrors, int numWarnings) {
			// The prompt is appended only once, because branches such as the already-complete idle
			// case keep the label from the previous pass.
			if (numErrors > 0 || numWarnings > 0) {
				string clickForStr = resourcesFormStrings.GetString("ClickIcon.Text");
				if (mStatusLabel.Text.IndexOf(clickForStr) > -1) 
					return;
				mStatusLabel.Text += "\n" + clickForStr;
			}
		}

		/// <summary>
		/// Swaps the destination icon between the gray and the normal provider image, only on a
		/// transition. Repeated reports of the same state return early.
		/// </summary>
		private void mMessageSinkController_OnNotifyDestinationStatus(object sender, NotifyDestinationStatusEventArgs e) {
			IProvider provider = mMessageSinkController.GetProvider();
			switch (e.Status) {
				case Galvilix.DataClad.Providers.NotifyDestinationStatusEventArgs.State.NotAvailable:
					if (!bDestWasAvail) return;
					System.IO.Stream grayImg			= provider.GetGrayImageStream();
					if (grayImg != null)
						mDestinationPictureBox.Image = System.Drawing.Image.FromStream(grayImg);
					bDestWasAvail = false;
					break;
				case Galvilix.DataClad.Providers.NotifyDestinationStatusEventArgs.State.Available:
					if (bDestWasAvail) return; // only update when necessary, because this is done a lot!
					System.IO.Stream img				= provider.GetImageStream();
					if (img != null)
						mDestinationPictureBox.Image		= System.Drawing.Image.FromStream(img);
					bDestWasAvail = true;
					break;
			}
		}


		private void mMessageSinkController_OnStatusChanged(object sender, EngineControllerStatusChangedEventArgs args) {
			if (NotifyOnBackupFinished) {
				// A status carrying both Running and Complete marks a finished run. The next idle
				// status then queues the finished timer on the UI thread, and any other status
				// stops it so that Notify waits for a steady idle.
				if (((args.Status & (StatusCode.RunningMask | StatusCode.CompleteMask)) == (StatusCode.RunningMask | StatusCode.CompleteMask)))
					bWasWaiting = true;
				if (bWasWaiting) {
					if ((args.Status & StatusCode.IdleMask) == StatusCode.IdleMask)
						BeginInvoke(mFinishTimerInvoker);
					else
						mFinishedTimer.Stop();
				}
			}
		}

		private void mMessageSinkController_OnProcessingBegin(object sender, ProcessingEventArgs args) {
			DBG.VERBOSE("Processing began on " + args.File);
			DBG.VERBOSE("Status is " + mMessageSinkController.GetStatus().ToString());
			// Only recorded here. UpdateView shows it in the transferring branch on its next poll.
			mCurrentFile = args.File;
		}

		private void mMessageSinkController_OnProcessingProgress(object sender, ProcessingProgressEventArgs args) {
			// Progress events also update the file, so the label follows whichever file last
			// reported progress.
			mCurrentFile = args.File;
			mCurrentFileProgress = args.Progress;
		}

		/// <summary>
		/// Handles each pending HUD task. Out-of-space tasks go to the Shell handlers, and the rest
		/// are Run against the parent form; handled tasks are removed. Whenever any task was
		/// pending, the sink is reconfigured and resumed, even if none succeeded. The method
		/// returns true if at least one task was handled.
		/// </summary>
		private bool DoUserInterventionTasks()
		{
			bool ret = false;
			if (mMessageSinkController != null) {
				ProxyMessageSinkController pmsc = (ProxyMessageSinkController) MessageSinkController;
		
				IUserInterventionTask[] pendingTasks = pmsc.HUD.GetUserInterventionTasks();
				if (pendingTasks.Length > 0) 	{
					foreach (IUserInterventionTask myTask in pendingTasks) {

						DBG.INFO("DoUserInterventionTasks called: task = " + myTask.GetType().ToString());

						if (myTask is OutOfSpaceUserInterventionTask) {
							mGartelixMain.Shell.HandleOutOfSpaceError(pmsc.GetMessageSinkId());
							pmsc.HUD.RemoveUserInterventionTask(myTask);
							ret = true;
						}
						else if (myTask is OutOfLocalSpaceUserInterventionTask) {
							mGartelixMain.Shell.HandleOutOfLocalSpaceError(pmsc.GetMessageSinkId());
							pmsc.HUD.RemoveUserInterventionTask(myTask);
							ret = true;
						}
						else if (myTask.Run(this.FindForm(), MessageSinkController)) {
							pmsc.HUD.RemoveUserInterventionTask(myTask);
							ret = true;
						}
					}
					// We must reconfigure it now because it may have been restarted
					mGartelixMain.Shell.EngineController.ConfigMessageSink(pmsc.GetMessageSinkId());
					// Resume the sink (this will reset any associated retries)
					mMessageSinkController.Resume();
				}
			}
			return ret;
		}

		private void BackupDestinationActivityPanel_Click(object sender, System.EventArgs e) {
			DoUserInterventionTasks();
		}

		private void mFileErrorLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			// The modal dialog is disposed once it closes. Forcing the status update lets the next
			// poll rewrite the idle text.
			ErrorLogDlg logDlg		= new ErrorLogDlg(mGartelixMain.Shell, mMessageSinkController.GetMessageSinkId().ToString(),
				mMessageSinkController.GetName());
			DialogResult result		= logDlg.ShowDialog();
			logDlg.Dispose();
			ForceUpdateStatusLabel();
		}

		private void mSourcePictureBox_Click(object sender, System.EventArgs e) {
			// Intervention tasks take precedence. The error log opens only when none was handled
			// and errors or warnings exist, using the raw warning count that the
			// HideTransientErrors setting does not zero.
			if (!DoUserInterventionTasks()) {
				int errors		= mMessageSinkController.GetFileErrorCount();
				int warnings	= mMessageSinkController.GetFileWarningCount();
				if (errors > 0 || warnings > 0) {
					ErrorLogDlg logDlg		= new ErrorLogDlg(mGartelixMain.Shell, mMessageSinkController.GetMessageSinkId().ToString(),
						mMessageSinkController.GetName());
					DialogResult result		= logDlg.ShowDialog();
					logDlg.Dispose();
					ForceUpdateStatusLabel();
				}
			}
		}

		private void mStatusLabel_Click(object sender, System.EventArgs e) {
			// A click on the status text, like a click on the panel background, only runs pending
			// intervention tasks.
			DoUserInterventionTasks();
		}
	}
}
