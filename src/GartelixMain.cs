/*
 * Runs the main window: one activity panel per backup destination (message sink) from the shell's
 * engine controller, a side menu of actions for the selected panel, and a menu bar whose clicks
 * are passed on to BMUMonitorShell. Engine events arrive on other threads and are moved to the UI
 * thread with BeginInvoke or Invoke before panels are added or removed. UpdateStatus turns each
 * engine status into button states and signals mServiceNotAvailableWaitHandle. While the service
 * stays not responding, it restarts the service twice through CheckService, then shows a wait
 * dialog bound to that handle. The first healthy status, or the closing of that dialog, loads the
 * panels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;
using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// Main window listing the backup destinations and their actions.
	/// </summary>
	public partial class GartelixMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The wait dialog while it is open, otherwise null. ShowNotRespondingDialog sets it, its
		/// Closed handler clears it, and SetRestarting switches its display between restarting and
		/// waiting.
		/// </summary>
		private WaitOnHandleDialogBox mServiceNotAvailableWaitForm;
		/// <summary>
		/// Kept as fields so the engine event handlers can hand the sink id to DoAddPanel or
		/// DoRemovePanel on the UI thread through BeginInvoke or Invoke.
		/// </summary>
		private DelegateChangeActivityPanel mDelegateAddActivityPanel;
		private DelegateChangeActivityPanel mDelegateRemoveActivityPanel;
		/// <summary>
		/// The same instances that RegisterEngineControllerDelegates adds to the engine controller
		/// are removed from it in Dispose.
		/// </summary>
		private Galvilix.DataClad.EngineControllerStatusChangedHandler mOnStatusChangedDelegate;
		private Galvilix.DataClad.MessageSinksChangedHandler mOnMessageSinkAddedDelegate;
		private Galvilix.DataClad.MessageSinksChangedHandler mOnMessageSinkDeletedDelegate;
		private BMUMonitorShell mShell;
		/// <summary>
		/// The panel whose actions the side menu shows. Only UpdateProviderInstanceDetails assigns
		/// it, and it is null when nothing is selected.
		/// </summary>
		private BackupDestinationActivityPanel mSelectedBackupPlan;
		/// <summary>
		/// Set by the Activated handler and cleared by the Deactivate handler.
		/// </summary>
		private bool isActive;

		/// <summary>
		/// A separate resource set from the designer's, read at run time for localized strings and
		/// images. Its culture follows the thread's UI culture, which the constructors set.
		/// </summary>
		private System.Resources.ResourceManager resourcesFormStrings = new System.Resources.ResourceManager("Galvilix.BMU.Tools.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());
		/// <summary>
		/// Created unsignaled. UpdateStatus resets it on NotResponding and sets it on any other
		/// status, and the wait dialog is built around it.
		/// </summary>
		private System.Threading.ManualResetEvent mServiceNotAvailableWaitHandle = new System.Threading.ManualResetEvent(false);
		private bool mDetailPanelsLoaded = false;
		private bool mDetailPanelsLoading = false;
		/// <summary>
		/// Mirrors the last engine status: true after Paused, false after NotResponding, Idle,
		/// BackingUp or Restoring. Any other status leaves it unchanged.
		/// </summary>
		private bool bBackupsPaused = false;
		/// <summary>
		/// Automatic restarts since the last healthy status. CheckService restarts while this is 0
		/// or 1: 0 becomes 1, then 1 becomes 2, and at 2 the wait dialog is shown instead.
		/// </summary>
		private int mNumRestarts = 0;
		/// <summary>
		/// True while CheckService is running a restart, or while the shell has set it through
		/// SetRestarting. CheckService does nothing while it is true.
		/// </summary>
		private bool bRestarting = false;
		/// <summary>
		/// Loaded once in the shell constructor. UpdateStatus compares them by reference and
		/// assigns one only when the button shows the other.
		/// </summary>
		private Bitmap mPauseImage = null;
		private Bitmap mResumeImage = null;

		private delegate void DelegateChangeActivityPanel(Guid backupSinkId);

		public BMUMonitorShell Shell
		{
			get { return mShell; }
		}

		public bool BackupsPaused
		{
			get { return bBackupsPaused; }
		}

		public bool Restarting
		{
			get { return bRestarting; }
			set { bRestarting = value; }
		}

		public bool IsActive
		{
			get { return isActive; }
		}

		/// <summary>
		/// This constructor leaves mShell and both images null.
		/// </summary>
		public GartelixMain()
		{
			// The UI culture must be set before InitializeComponent, because every
			// resources.GetString and GetObject call in it resolves against the current thread's
			// UI culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"]);
			InitializeComponent();
		}

		public GartelixMain(BMUMonitorShell shell)
		{
			mShell = shell;
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"]);
			InitializeComponent();
			// Read after the culture is set, so the localized image variants are picked.
			mPauseImage = (Bitmap)resourcesFormStrings.GetObject("PauseBackup.Image");
			mResumeImage = (Bitmap)resourcesFormStrings.GetObject("ResumeBackup.Image");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Makes a second Dispose call return at once.
			if (IsDisposed)
				return;
			try
			{
				if (disposing)
				{
					if (components != null)
						components.Dispose();
					if (mServiceNotAvailableWaitHandle != null)
					{
						mServiceNotAvailableWaitHandle.Close();
						mServiceNotAvailableWaitHandle = null;
					}
					// Unsubscribing stops the engine controller from calling into this form after
					// it is disposed.
					if (mShell != null && mShell.EngineController != null)
					{
						mShell.EngineController.OnStatusChanged -= mOnStatusChangedDelegate;
						mShell.EngineController.OnMessageSinkAdded -= mOnMessageSinkAddedDelegate;
						mShell.EngineController.OnMessageSinkDeleted -= mOnMessageSinkDeletedDelegate;
					}
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
			finally
			{
				// The base dispose runs in the finally block, so it still runs when the cleanup
				// above throws. Exceptions from either part are logged and not rethrown.
				try
				{
					base.Dispose(disposing);
				}
				catch (Exception ex)
				{
					DBG.ERROR(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Inserts at index 0, so the newest line appears at the top. Callers must already be on
		/// the UI thread, which the assertion checks.
		/// </summary>
		public void UpdateMessage(MessageListBox logBox, string s)
		{
			if (IsDisposed)
				throw new ObjectDisposedException("GartelixMain");
			System.Diagnostics.Trace.Assert(!InvokeRequired, "Updating UI on a wrong thread");
			logBox.InsertString(0, s, false);
		}

		private void InitializeDesktopAlerts()
		{
			mShell.SetMainMenuDesktopAlerts();
		}

		/// <summary>
		/// The item is found by name in the bar manager's loaded definition and must be a
		/// ButtonItem, or the cast throws.
		/// </summary>
		public void UpdateShowAlertsCheck(bool bChecked)
		{
			ButtonItem item = (ButtonItem)mDotNetBarManager.GetItem("mShowAlertsMenuItem");
			item.Checked = bChecked;
		}

		public void UpdateAutoDeleteCheck(bool bChecked)
		{
			ButtonItem item = (ButtonItem)mDotNetBarManager.GetItem("mAutoDeleteMenuItem");
			item.Checked = bChecked;
		}

		public void SetRestarting(bool restarting)
		{
			bRestarting = restarting;
			if (mServiceNotAvailableWaitForm != null)
			{
				if (bRestarting)
					mServiceNotAvailableWaitForm.SetRestarting();
				else
					mServiceNotAvailableWaitForm.SetWaiting();
			}
		}

		/// <summary>
		/// Throws if the form is disposed, so callers must not pass status to a closed window.
		/// </summary>
		public void UpdateStatus(Galvilix.DataClad.Utility.StatusCode status)
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");

			// The text goes back to "pause" on every call, and only the Paused branch below
			// replaces it with "resume".
			mPauseBackupsButtonItem.Text = resourcesFormStrings.GetString("PauseBackup.Text");
			// Only the bits in StatusMask choose the case, and any other bits in status are
			// ignored.
			Galvilix.DataClad.Utility.StatusCode state = status & Galvilix.DataClad.Utility.StatusCode.StatusMask;
			switch (state)
			{
				case Galvilix.DataClad.Utility.StatusCode.NotResponding:
					bBackupsPaused = false;
					mPauseBackupsButtonItem.Enabled = false;
					mRestoreButtonItem.Enabled = false;
					// Unsignaling the handle keeps a wait dialog open until a later healthy status
					// sets it again.
					mServiceNotAvailableWaitHandle.Reset();
					CheckService();
					break;
				case Galvilix.DataClad.Utility.StatusCode.Paused:
					bBackupsPaused = true;
					mPauseBackupsButtonItem.Text = resourcesFormStrings.GetString("ResumeBackup.Text");
					if (mPauseBackupsButtonItem.Image != mResumeImage)
						mPauseBackupsButtonItem.Image = mResumeImage;
					break;
				case Galvilix.DataClad.Utility.StatusCode.Idle:
				case Galvilix.DataClad.Utility.StatusCode.BackingUp:
				case Galvilix.DataClad.Utility.StatusCode.Restoring:
					if (mPauseBackupsButtonItem.Image != mPauseImage)
						mPauseBackupsButtonItem.Image = mPauseImage;
					bBackupsPaused = false;
					break;
				default:
					if (mPauseBackupsButtonItem.Image != mPauseImage)
						mPauseBackupsButtonItem.Image = mPauseImage;
					break;
			}

			// Any state other than NotResponding counts as healthy. It clears the restart
			// bookkeeping, enables the two buttons, releases the wait dialog and starts the first
			// panel load if none has completed or is running.
			if (state != Galvilix.DataClad.Utility.StatusCode.NotResponding)
			{
				if (!mDetailPanelsLoaded && !mDetailPanelsLoading)
					LoadDetailPanels();
				bRestarting = false;
				mNumRestarts = 0;
				mPauseBackupsButtonItem.Enabled = true;
				mRestoreButtonItem.Enabled = true;
				mServiceNotAvailableWaitHandle.Set();
			}
			((System.ComponentModel.ISupportInitialize)mExplorerBar).EndInit();
			// Repaints the explorer bar so that the button text, image and enabled state changed
			// above are shown.
			mExplorerBar.Refresh();
		}

		private void CheckService()
		{
			// A NotResponding status that arrives during a restart does not start another one.
			if (bRestarting)
				return;
			if (mNumRestarts > 1)
			{
				if (WindowState == FormWindowState.Minimized)
					WindowState = FormWindowState.Normal;
				// The dialog is posted rather than shown here, so UpdateStatus returns first and
				// the dialog opens from the message loop. The window is restored first so the
				// dialog is not hidden behind a minimized owner.
				BeginInvoke(new MethodInvoker(ShowNotRespondingDialog), null);
			}
			else
			{
				// The flag is set only around the restart call, so a status update raised during
				// the call returns early at the check above.
				bRestarting = true;
				mNumRestarts++;
				mShell.DoRestartService();
				bRestarting = false;
			}
		}

		/// <summary>
		/// When registered, the trial panel and the register and purchase items are hidden.
		/// Otherwise the panel shows either the expired text or the days left, and those items are
		/// shown.
		/// </summary>
		public void RefreshRegistrationStatus()
		{
			if (mShell.IsRegistered())
			{
				mFreeTrialExpiredPanel.Hide();
				mDotNetBarManager.GetItem("mRegisterMenuItem").Visible = false;
				mDotNetBarManager.GetItem("mPurchaseMenuItem").Visible = false;
			}
			else
			{
				if (TimeBomb.Expired(System.Configuration.ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]))
				{
					mFreeTrialExpiredButton.Text = resourcesFormStrings.GetString("FreeTrialExpired.Text");
				}
				else
				{
					DateTime expiryDate = TimeBomb.DecryptKey(System.Configuration.ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]);
					// Days drops the part of a day that is left over: an expiry 3 days and 20
					// hours away shows "3".
					TimeSpan remaining = expiryDate - DateTime.Now;
					mFreeTrialExpiredButton.Text = string.Format(resourcesFormStrings.GetString("FreeTrialRemaining.Text"), remaining.Days.ToString());
				}
				// The list box shrinks only when the panel is hidden, so repeated calls do not
				// shrink it again. With a list 400 high and a panel 40 high, the first call leaves
				// 360 and later calls keep 360.
				if (!mFreeTrialExpiredPanel.Visible)
				{
					mMessageSinkPanelListBox.Height = mMessageSinkPanelListBox.Height - mFreeTrialExpiredPanel.Height;
				}
				mFreeTrialExpiredPanel.Show();
				mDotNetBarManager.GetItem("mRegisterMenuItem").Visible = true;
				mDotNetBarManager.GetItem("mPurchaseMenuItem").Visible = true;
			}
		}

		/// <summary>
		/// The order matters. The delegates must exist before RegisterEngineControllerDelegates
		/// subscribes them. A sink added while the panels load is posted with BeginInvoke and runs
		/// after Load returns, when mDetailPanelsLoaded is already set. An exception skips every
		/// later step and is only logged.
		/// </summary>
		private void GartelixMain_Load(object sender, EventArgs e)
		{
			try
			{
				mOnStatusChangedDelegate = new Galvilix.DataClad.EngineControllerStatusChangedHandler(EngineController_OnStatusChanged);
				mOnMessageSinkAddedDelegate = new Galvilix.DataClad.MessageSinksChangedHandler(EngineController_OnMessageSinkAdded);
				mOnMessageSinkDeletedDelegate = new Galvilix.DataClad.MessageSinksChangedHandler(EngineController_OnMessageSinkDeleted);
				mDelegateAddActivityPanel = new DelegateChangeActivityPanel(DoAddPanel);
				mDelegateRemoveActivityPanel = new DelegateChangeActivityPanel(DoRemovePanel);
				RegisterEngineControllerDelegates();
				RefreshRegistrationStatus();
				InitializeDesktopAlerts();
				SetDetailPanelSelection();
				LoadDetailPanels();
				// Menu texts are taken from resourcesFormStrings by item name, replacing the texts
				// that came with the bar manager's definition.
				LoadLocalizedDotNetBarResources();
				DoCheckOEM();
				SetCustomColors();
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}

		private void SetDetailPanelSelection()
		{
			mMessageSinkPanelListBox.BorderStyle = BorderStyle.Fixed3D;
			mMessageSinkPanelListBox.SelectColor = Color.Black;
		}

		/// <summary>
		/// Builds a button color table named "CustomColors", the CustomColorName that the designer
		/// gives mFreeTrialExpiredButton. Default, hover and pressed states are all transparent
		/// with black text, so the button draws only its text and image. The table is registered
		/// only when the global renderer is an Office2007Renderer. The Contains check keeps it from
		/// being added twice.
		/// </summary>
		private void SetCustomColors()
		{
			Office2007ButtonItemColorTable table = new Office2007ButtonItemColorTable();
			table.Name = "CustomColors";

			table.Default = new Office2007ButtonItemStateColorTable();
			table.Default.OuterBorder.Start = Color.Transparent;
			table.Default.OuterBorder.End = Color.Transparent;
			table.Default.TopBackground.Start = Color.Transparent;
			table.Default.TopBackground.End = Color.Transparent;
			table.Default.BottomBackground.Start = Color.Transparent;
			table.Default.BottomBackground.End = Color.Transparent;
			table.Default.BottomBackgroundHighlight.Start = Color.Transparent;
			table.Default.BottomBackgroundHighlight.End = Color.Transparent;
			table.Default.Text = Color.Black;

			table.MouseOver = new Office2007ButtonItemStateColorTable();
			table.MouseOver.OuterBorder.Start = Color.Transparent;
			table.MouseOver.OuterBorder.End = Color.Transparent;
			table.MouseOver.TopBackground.Start = Color.Transparent;
			table.MouseOver.TopBackground.End = Color.Transparent;
			table.MouseOver.BottomBackground.Start = Color.Transparent;
			table.MouseOver.BottomBackground.End = Color.Transparent;
			table.MouseOver.BottomBackgroundHighlight.Start = Color.Transparent;
			table.MouseOver.BottomBackgroundHighlight.End = Color.Transparent;
			table.MouseOver.Text = Color.Black;

			table.Pressed = new Office2007ButtonItemStateColorTable();
			table.Pressed.OuterBorder.Start = Color.Transparent;
			table.Pressed.OuterBorder.End = Color.Transparent;
			table.Pressed.TopBackground.Start = Color.Transparent;
			table.Pressed.TopBackground.End = Color.Transparent;
			table.Pressed.BottomBackground.Start = Color.Transparent;
			table.Pressed.BottomBackground.End = Color.Transparent;
			table.Pressed.BottomBackgroundHighlight.Start = Color.Transparent;
			table.Pressed.BottomBackgroundHighlight.End = Color.Transparent;
			table.Pressed.Text = Color.Black;

			if (GlobalManager.Renderer is Office2007Renderer)
			{
				Office2007Renderer renderer = GlobalManager.Renderer as Office2007Renderer;
				if (!renderer.ColorTable.ButtonItemColors.Contains(table.Name))
					renderer.ColorTable.ButtonItemColors.Add(table);
			}
		}

		/// <summary>
		/// A round trip through a pool thread that posts straight back, so ShowEvalForm runs on the
		/// UI thread after Load and the current message have finished.
		/// </summary>
		private void DoCheckOEM()
		{
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(CheckOEM));
		}

		/// <summary>
		/// Runs on a thread-pool thread, so it only posts ShowEvalForm to the UI thread and touches
		/// no control itself.
		/// </summary>
		public void CheckOEM(object state)
		{
			BeginInvoke(new MethodInvoker(ShowEvalForm));
		}

		private void LoadLocalizedDotNetBarResources()
		{
			ButtonItem item = (ButtonItem)mDotNetBarManager.GetItem("mActionsMenu");
			item.Text = resourcesFormStrings.GetString("Actions.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mRestartServiceMenuItem");
			item.Text = resourcesFormStrings.GetString("RestartService.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mVerifyBackupsMenuItem");
			item.Text = resourcesFormStrings.GetString("VerifyBackups.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mCloseMenuItem");
			item.Text = resourcesFormStrings.GetString("Close.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mSettingsMenu");
			item.Text = resourcesFormStrings.GetString("Settings.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mShowAlertsMenuItem");
			item.Text = resourcesFormStrings.GetString("ShowAlertsSet.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mAutoDeleteMenuItem");
			item.Text = resourcesFormStrings.GetString("AutoDelete.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mHelpMenu");
			item.Text = resourcesFormStrings.GetString("Help.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mRegisterMenuItem");
			item.Text = resourcesFormStrings.GetString("Register.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mPurchaseMenuItem");
			item.Text = resourcesFormStrings.GetString("Purchase.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mSendFeedbackMenuItem");
			item.Text = resourcesFormStrings.GetString("SendFeedback.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mCheckUpdatesMenuItem");
			item.Text = resourcesFormStrings.GetString("CheckUpdates.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mViewHelpMenuItem");
			item.Text = resourcesFormStrings.GetString("ViewHelp.Text");
			item = (ButtonItem)mDotNetBarManager.GetItem("mAboutMenuItem");
			item.Text = resourcesFormStrings.GetString("About.Text");
		}

		/// <summary>
		/// The eval form appears only for an unregistered copy whose Behavior/ForceRegister setting
		/// equals bool.TrueString exactly. The == comparison is case-sensitive, so "true" in lower
		/// case does not match.
		/// </summary>
		private void ShowEvalForm()
		{
			if (!mShell.IsRegistered())
			{
				if (mShell.BackupSettings.GetSettingStr("Behavior", "ForceRegister", bool.FalseString) == bool.TrueString)
					mShell.ShowEvalForm();
			}
		}

		/// <summary>
		/// Builds one panel per message sink controller. It completes at most once: mDetailPanelsLoading
		/// blocks re-entry while it is in progress and mDetailPanelsLoaded blocks later calls. It
		/// does nothing while the service is not responding.
		/// </summary>
		private void LoadDetailPanels()
		{
			if (mDetailPanelsLoading)
				return;
			try
			{
				// The status is read from the shell here, so a call made while the service is down
				// leaves both flags unchanged and does nothing.
				if (!mDetailPanelsLoaded && mShell.Status != Galvilix.DataClad.Utility.StatusCode.NotResponding)
				{
					mDetailPanelsLoading = true;
					System.Diagnostics.Trace.Assert(mMessageSinkPanelListBox != null);
					System.Diagnostics.Trace.Assert(mShell.EngineController != null);
					// The list must be empty here, because panels are only added through this load
					// or through DoAddPanel, and DoAddPanel waits until loading has finished. A load
					// that failed part way leaves its panels, which AddDetailPanel returns again.
					System.Diagnostics.Trace.Assert(mMessageSinkPanelListBox.Controls.Count == 0);

					foreach (Galvilix.DataClad.IMessageSinkController controller in mShell.EngineController.EnumMessageSinkControllers())
						AddDetailPanel(controller);

					// After a reload the earlier selection is kept when one exists. Otherwise the
					// first panel is selected.
					if (mSelectedBackupPlan != null)
						mMessageSinkPanelListBox.SelectPanel(mSelectedBackupPlan);
					else
						mMessageSinkPanelListBox.SelectPanelAtIndex(0);

					// If an exception is thrown above, the catch logs it and ends the load
					// unfinished, so the next healthy status loads the panels again.
					mDetailPanelsLoaded = true;
					mDetailPanelsLoading = false;
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
				// Clearing the flag after a failure lets the next healthy status or closed wait
				// dialog try the load again.
				mDetailPanelsLoading = false;
			}
		}

		/// <summary>
		/// Returns the panel already shown for the controller's sink id, if there is one, so
		/// repeated adds for one sink give a single panel. Otherwise it builds a panel owned by
		/// this form, initializes it from the controller and appends it. Every child of the list
		/// box must be a BackupDestinationActivityPanel for the foreach cast to work.
		/// </summary>
		private BackupDestinationActivityPanel AddDetailPanel(Galvilix.DataClad.IMessageSinkController controller)
		{
			System.Diagnostics.Trace.Assert(!InvokeRequired, "Called on non-UI thread");
			lock (mMessageSinkPanelListBox.Controls)
			{
				foreach (BackupDestinationActivityPanel existing in mMessageSinkPanelListBox.Controls)
				{
					if (existing.MessageSinkController.GetMessageSinkId() == controller.GetMessageSinkId())
						return existing;
				}
				BackupDestinationActivityPanel panel = new BackupDestinationActivityPanel(this);
				panel.Initialize(controller);
				mMessageSinkPanelListBox.AddPanel(panel);
				return panel;
			}
		}

		/// <summary>
		/// Removes the panel for controllerId and stops at the first match. A panel whose
		/// controller throws ObjectDisposedException when asked for its id is removed as well.
		/// </summary>
		private void RemoveDetailPanel(Guid controllerId)
		{
			System.Diagnostics.Trace.Assert(!InvokeRequired, "Called on non-UI thread");
			lock (mMessageSinkPanelListBox)
			{
				foreach (BackupDestinationActivityPanel panel in mMessageSinkPanelListBox.Controls)
				{
					try
					{
						if (panel.MessageSinkController.GetMessageSinkId() == controllerId)
						{
							mMessageSinkPanelListBox.RemovePanel(panel);
							break;
						}
					}
					catch (ObjectDisposedException)
					{
						mMessageSinkPanelListBox.RemovePanel(panel);
					}
				}
			}
		}

		/// <summary>
		/// Adds made before the first load completes are ignored, because that load enumerates
		/// every controller anyway. A new panel is selected at once. When the auto-delete menu item
		/// is checked, the new destination's provider runs Cleanup.
		/// </summary>
		private void DoAddPanel(Guid messageSinkId)
		{
			if (!mDetailPanelsLoaded)
				return;
			Galvilix.DataClad.IMessageSinkController controller = mShell.EngineController.GetMessageSinkControllerById(messageSinkId);
			System.Diagnostics.Trace.Assert(controller != null);
			BackupDestinationActivityPanel panel = AddDetailPanel(controller);
			mMessageSinkPanelListBox.SelectPanel(panel);
			ButtonItem autoDeleteItem = (ButtonItem)mDotNetBarManager.GetItem("mAutoDeleteMenuItem");
			if (autoDeleteItem.Checked)
			{
				Galvilix.DataClad.Providers.IBackupProvider provider = (Galvilix.DataClad.Providers.IBackupProvider)controller.GetProvider();
				provider.Cleanup();
			}
		}

		private void DoRemovePanel(Guid messageSinkId)
		{
			RemoveDetailPanel(messageSinkId);
		}

		/// <summary>
		/// The engine has reloaded the plan from its settings: its panel is built again in its
		/// place and selected, so the new name and padlock show at once.
		/// </summary>
		public void ReloadPanel(Guid messageSinkId)
		{
			foreach (BackupDestinationActivityPanel old in mMessageSinkPanelListBox.Controls)
			{
				if (old.MessageSinkController.GetMessageSinkId() == messageSinkId)
				{
					// The old position is recorded before removal. AddDetailPanel appends at the
					// end, so SetChildIndex has to move the new panel back: a panel that was third
					// of five goes to index 4 and then back to 2.
					int index = mMessageSinkPanelListBox.Controls.GetChildIndex(old);
					RemoveDetailPanel(messageSinkId);
					// The old panel has to be out of the list before AddDetailPanel runs, or its
					// duplicate check would return the old panel instead of building a new one.
					old.Dispose();
					BackupDestinationActivityPanel panel = AddDetailPanel(mShell.EngineController.GetMessageSinkControllerById(messageSinkId));
					mMessageSinkPanelListBox.Controls.SetChildIndex(panel, index);
					mMessageSinkPanelListBox.SelectPanel(panel);
					return;
				}
			}
		}

		/// <summary>
		/// Called once from Load; Dispose removes the same three delegates.
		/// </summary>
		private void RegisterEngineControllerDelegates()
		{
			mShell.EngineController.OnStatusChanged += mOnStatusChangedDelegate;
			mShell.EngineController.OnMessageSinkAdded += mOnMessageSinkAddedDelegate;
			mShell.EngineController.OnMessageSinkDeleted += mOnMessageSinkDeletedDelegate;
		}

		/// <summary>
		/// Shows a single modal wait dialog bound to mServiceNotAvailableWaitHandle. The field
		/// is cleared when the dialog closes, so a later NotResponding status can show a new one.
		/// </summary>
		private void ShowNotRespondingDialog()
		{
			if (mServiceNotAvailableWaitForm != null)
				return;
			WaitOnHandleDialogBox waitForm = null;
			// The same lock as the Closed handler, so the field is not set and cleared at the same
			// time.
			lock (this)
			{
				waitForm = new WaitOnHandleDialogBox(mShell, mServiceNotAvailableWaitHandle, resourcesFormStrings.GetString("WaitingForService.Text"), true);
				mServiceNotAvailableWaitForm = waitForm;
				// A minimized main window gets a minimized dialog rather than one that pops up
				// over other applications.
				if (WindowState == FormWindowState.Minimized)
					waitForm.WindowState = FormWindowState.Minimized;
			}
			if (waitForm != null)
			{
				mServiceNotAvailableWaitForm.Closed += new EventHandler(mServiceNotAvailableWaitForm_Closed);
				// Show(this) makes the main window the dialog's owner. The Closed handler is
				// attached before Show, so a close cannot be missed.
				mServiceNotAvailableWaitForm.Show(this);
			}
		}

		/// <summary>
		/// With no selection a message box explains what is needed. Otherwise the shell configures
		/// the selected sink by id.
		/// </summary>
		public void DoConfigureProviderInstance()
		{
			if (mSelectedBackupPlan == null)
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("BackupDestination.Text"));
			}
			else
			{
				Guid messageSinkId = mSelectedBackupPlan.MessageSinkController.GetMessageSinkId();
				mShell.ConfigureProviderInstance(messageSinkId);
			}
		}

		/// <summary>
		/// Reads the plan's instance ID from its XML settings (Guid.Empty as text if missing),
		/// deletes the processing rules for that ID and then the settings file. A failure there is
		/// shown and logged, but DeleteMessageSink still runs. The engine's deleted event then
		/// removes the panel through DoRemovePanel.
		/// </summary>
		private void DoRemoveProviderInstance()
		{
			if (mSelectedBackupPlan == null)
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("RemoveDestination.Text"));
				return;
			}
			string settingsPath = mSelectedBackupPlan.MessageSinkController.PathToSettings();
			XMLSettings.Settings settings = new XMLSettings.Settings("", settingsPath);
			string instanceId = settings.GetSettingStr("Instance", "ID", Guid.Empty.ToString());
			try
			{
				Galvilix.DataClad.ProcessingRulesManager.Instance.DeleteRulesByInstanceId(instanceId);
				System.IO.File.Delete(settings.XMLFileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxBackupFailed.Text") + ex.Message, resourcesFormStrings.GetString("MessageBoxBackupFailedCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				DBG.ERROR(ex.ToString());
			}
			mShell.EngineController.DeleteMessageSink(mSelectedBackupPlan.MessageSinkController.GetMessageSinkId());
		}

		/// <summary>
		/// Re-reads the selected panel. The group is rebuilt only when the selection really
		/// changed, and it is hidden for the "Galvilix.RecentFiles" provider type and when nothing
		/// is selected.
		/// </summary>
		private void UpdateProviderInstanceDetails()
		{
			BackupDestinationActivityPanel panel = (BackupDestinationActivityPanel)mMessageSinkPanelListBox.GetSelectedPanel();
			if (panel != null)
			{
				// Panels of the "Galvilix.RecentFiles" provider type are not treated as backup
				// plans and get no actions group.
				bool isBackupPlan = panel.MessageSinkController.GetProviderType() != "Galvilix.RecentFiles";
				if (panel != mSelectedBackupPlan)
				{
					mSelectedBackupPlan = panel;
					if (isBackupPlan)
					{
						string settingsPath = mSelectedBackupPlan.MessageSinkController.PathToSettings();
						XMLSettings.Settings settings = new XMLSettings.Settings("", settingsPath);
						// Convert.ToBoolean accepts only "True" or "False" in any letter case and
						// throws FormatException for other text.
						if (Convert.ToBoolean(settings.GetSettingStr("ProviderSettings", "secure", bool.FalseString)))
						{
							mProviderInstanceGroup.Image = (Bitmap)resourcesFormStrings.GetObject("Padlock.Image");
							mChangePasswordButtonItem.Visible = true;
						}
						else
						{
							mProviderInstanceGroup.Image = null;
							mChangePasswordButtonItem.Visible = false;
						}
						mProviderInstanceGroup.Visible = true;
						// Expanded is flipped before and after the title change. Its final state
						// is the same as before, but the group collapses and expands again with
						// the new title.
						mProviderInstanceGroup.Expanded = !mProviderInstanceGroup.Expanded;
						mProviderInstanceGroup.Text = panel.DestinationName;
						mProviderInstanceGroup.Expanded = !mProviderInstanceGroup.Expanded;
					}
					else
					{
						mProviderInstanceGroup.Visible = false;
					}
				}
			}
			else
			{
				mSelectedBackupPlan = null;
				mProviderInstanceGroup.Text = resourcesFormStrings.GetString("BackupDestination.Text");
				mProviderInstanceGroup.Visible = false;
			}
			// Runs on every call, so the menu lays out again after any change to group visibility,
			// text or image.
			mExplorerBarMenu.RecalcLayout();
		}

		public void DoSelectFoldersFiles()
		{
			if (mSelectedBackupPlan == null)
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("ChangeDestination.Text"));
			}
			else
			{
				Guid messageSinkId = mSelectedBackupPlan.MessageSinkController.GetMessageSinkId();
				mShell.DoSelectFoldersFiles(messageSinkId);
			}
		}

		/// <summary>
		/// The shell gets an empty id when the list is empty. Otherwise it gets the selected plan's
		/// sink GUID as upper-case text.
		/// </summary>
		public void DoRestore()
		{
			string messageSinkId = string.Empty;
			if (mMessageSinkPanelListBox.GetCount() > 0)
				messageSinkId = mSelectedBackupPlan.MessageSinkController.GetMessageSinkId().ToString().ToUpper();
			mShell.DoRestore(messageSinkId);
		}

		/// <summary>
		/// Removal runs only when the user answers Yes to the warning.
		/// </summary>
		public void DoRemoveBackup()
		{
			DialogResult result = MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxRemoveBackup.Text"), resourcesFormStrings.GetString("MessageBoxRemoveBackupCaption.Text"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (result == DialogResult.Yes)
				DoRemoveProviderInstance();
		}

		private void mMessageSinkPanelListBox_SelectionChanged(object sender, EventArgs args)
		{
			UpdateProviderInstanceDetails();
		}

		/// <summary>
		/// A bar auto-hidden on the top or bottom edge pops up across the full width and horizontal
		/// position of the bottom dock site.
		/// </summary>
		private void mDotNetBarManager_AutoHideDisplay(object sender, AutoHideDisplayEventArgs e)
		{
			if (sender is Bar)
			{
				Bar bar = (Bar)sender;
				if (bar.AutoHideSide == eDockSide.Bottom || bar.AutoHideSide == eDockSide.Top)
				{
					e.DisplayRectangle.X = barBottomDockSite.Left;
					e.DisplayRectangle.Width = barBottomDockSite.Width;
				}
			}
		}

		/// <summary>
		/// Closing is cancelled and the bar only hidden, so it stays in the manager and can be
		/// shown again.
		/// </summary>
		private void mDotNetBarManager_BarClosing(object sender, BarClosingEventArgs e)
		{
			Bar bar = (Bar)sender;
			e.Cancel = true;
			bar.Hide();
		}

		/// <summary>
		/// Only logs; the UI is not changed from this event.
		/// </summary>
		private void EngineController_OnStatusChanged(object sender, Galvilix.DataClad.EngineControllerStatusChangedEventArgs args)
		{
			DBG.VERBOSE("In EngineController_OnStatusChanged");
		}

		/// <summary>
		/// BeginInvoke posts the add to the UI thread without holding up the engine's thread.
		/// </summary>
		private void EngineController_OnMessageSinkAdded(object sender, Galvilix.DataClad.MessageSinksChangedEventArgs args)
		{
			DBG.VERBOSE("In EngineController_OnMessageSinkAdded");
			BeginInvoke(mDelegateAddActivityPanel, new object[] { args.MessageSinkId });
		}

		/// <summary>
		/// Invoke blocks the engine's thread until the panel is removed on the UI thread, so the
		/// engine goes on only after the panel is gone.
		/// </summary>
		private void EngineController_OnMessageSinkDeleted(object sender, Galvilix.DataClad.MessageSinksChangedEventArgs args)
		{
			DBG.VERBOSE("In EngineController_OnMessageSinkDeleted");
			Invoke(mDelegateRemoveActivityPanel, new object[] { args.MessageSinkId });
		}

		/// <summary>
		/// Cancelling the dialog closes the main window. Any other close retries the panel load,
		/// which does nothing if the panels are already loaded.
		/// </summary>
		private void mServiceNotAvailableWaitForm_Closed(object sender, EventArgs e)
		{
			try
			{
				lock (this)
				{
					mServiceNotAvailableWaitForm = null;
				}
				WaitOnHandleDialogBox waitForm = (WaitOnHandleDialogBox)sender;
				if (waitForm.Cancelled)
				{
					DBG.INFO("User clicked cancel from wait dialog");
					BeginInvoke(new MethodInvoker(Close));
				}
				else
				{
					BeginInvoke(new MethodInvoker(LoadDetailPanels), null);
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
		}

		/// <summary>
		/// The interval set in the designer is 300000 ms, five minutes. The first tick stops and
		/// disposes the timer, so the suggestion to close the window comes once per window.
		/// </summary>
		private void mCloseReminderTimer_Tick(object sender, EventArgs e)
		{
			mCloseReminderTimer.Stop();
			mCloseReminderTimer.Dispose();
			mCloseReminderTimer = null;
			mShell.SuggestCloseMainWindow();
		}

		private void mCreateBackupButtonItem_Click(object sender, EventArgs e)
		{
			mShell.ConfigNewProvider(false);
		}

		private void mPauseBackupsButtonItem_Click(object sender, EventArgs e)
		{
			DoPauseOrResumeBackups();
		}

		private void DoPauseOrResumeBackups()
		{
			mShell.DoSuspendOrResumeBackups();
		}

		private void mRestoreButtonItem_Click(object sender, EventArgs e)
		{
			DoRestore();
		}

		/// <summary>
		/// Focus moves to the list before the purchase flow starts.
		/// </summary>
		private void mBuyNowButtonItem_Click(object sender, EventArgs e)
		{
			mMessageSinkPanelListBox.Focus();
			mShell.DoPurchase();
		}

		private void mChangeSelectedFilesButtonItem_Click(object sender, EventArgs e)
		{
			DoSelectFoldersFiles();
		}

		private void mChangeSelectedSettingsButtonItem_Click(object sender, EventArgs e)
		{
			DoConfigureProviderInstance();
		}

		private void mRemoveBackupButtonItem_Click(object sender, EventArgs e)
		{
			DoRemoveBackup();
		}

		private void mSharePhotosButtonItem_Click(object sender, EventArgs e)
		{
			mShell.ConfigPhotoSharing();
		}

		/// <summary>
		/// Looks for an AutoSync install under HKEY_LOCAL_MACHINE. If the key or its InstallDir
		/// value is missing, the product web page opens. Otherwise GartelixLauncher.exe is started
		/// from InstallDir. Launch errors and registry errors are logged and shown as the same
		/// warning.
		/// </summary>
		private void mAutoSyncButtonItem_Click(object sender, EventArgs e)
		{
			try
			{
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Gartelix\\AutoSync\\CurrentVersion"))
				{
					if (key != null)
					{
						string installDir = (string)key.GetValue("InstallDir");
						if (installDir == null)
						{
							InternetBrowser.LaunchBrowser("http://www.backupvendor.example/AutoSync");
						}
						else
						{
							try
							{
								System.Diagnostics.Process.Start(System.IO.Path.Combine(installDir, "GartelixLauncher.exe"));
							}
							catch (Exception ex)
							{
								DBG.ERROR("GartelixMain - Error starting AutoSync - " + installDir + " - " + ex.ToString());
								MessageBox.Show(this, resourcesFormStrings.GetString("AutoSyncLaunchErrorMsg.Text"), resourcesFormStrings.GetString("AutoSyncLaunchErrorCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
						}
					}
					else
					{
						InternetBrowser.LaunchBrowser("http://www.backupvendor.example/AutoSync");
					}
				}
			}
			catch (Exception ex)
			{
				DBG.ERROR("GartelixMain - Error opening registry key for AutoSync - " + ex.ToString());
				MessageBox.Show(this, resourcesFormStrings.GetString("AutoSyncLaunchErrorMsg.Text"), resourcesFormStrings.GetString("AutoSyncLaunchErrorCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void mInternetDiskButtonItem_Click(object sender, EventArgs e)
		{
			// For any culture other than en-US the culture name is appended as a path segment:
			// "de-DE" gives the base address followed by "/de-DE".
			string url = "http://www.backupvendor.example/InternetDisk/idisk";
			string culture = System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"];
			if (culture != "en-US")
				url = url + "/" + culture;
			InternetBrowser.LaunchBrowser(url);
		}

		/// <summary>
		/// Menu items are dispatched by their Name. Names not listed here fall through and do
		/// nothing.
		/// </summary>
		private void mDotNetBarManager_ItemClick(object sender, EventArgs e)
		{
			BaseItem item = sender as BaseItem;
			switch (item.Name)
			{
				case "mRestartServiceMenuItem":
					mShell.DoRestartService();
					break;
				case "mVerifyBackupsMenuItem":
					mShell.DoVerifyBackups();
					break;
				case "mCloseMenuItem":
					string message = resourcesFormStrings.GetString("CloseWindowMessage.Text");
					string caption = resourcesFormStrings.GetString("CloseWindowCaption.Text");
					// The balloon stays for 10000 ms, ten seconds, and "\r\r" fills the message's
					// {0} placeholder before the window closes.
					mShell.NotifyIcon.ShowBalloon(caption, string.Format(message, "\r\r"), NotifyIconEx.NotifyInfoFlags.Info, 10000, Guid.Empty);
					Close();
					break;
				case "mShowAlertsMenuItem":
					mShell.DoShowAlerts();
					break;
				case "mAutoDeleteMenuItem":
					mShell.DoAutoDelete();
					break;
				case "mRegisterMenuItem":
					mShell.DoRegister();
					break;
				case "mPurchaseMenuItem":
					mShell.DoPurchase();
					break;
				case "mSendFeedbackMenuItem":
					mShell.DoSendFeedback();
					break;
				case "mCheckUpdatesMenuItem":
					CheckUpdates();
					break;
				case "mViewHelpMenuItem":
					mShell.DoHelp();
					break;
				case "mAboutMenuItem":
					mShell.DoAbout();
					break;
			}
		}

		/// <summary>
		/// Any exception while checking for updates, reading the version or opening the browser
		/// ends in the same error message box.
		/// </summary>
		private void CheckUpdates()
		{
			try
			{
				UpdateManager updateManager = new UpdateManager();
				string message;
				string caption;
				if (updateManager.HasUpdates())
				{
					message = resourcesFormStrings.GetString("NewVersionOfGartelix.Text");
					caption = resourcesFormStrings.GetString("UpdateAvailable.Text");
					DialogResult result = MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (result == DialogResult.Yes)
					{
						UpdateVersionItem version = updateManager.UpdateVersion;
						InternetBrowser.LaunchBrowser(version.URL);
					}
				}
				else
				{
					message = resourcesFormStrings.GetString("NoUpdatesAvail.Text");
					caption = resourcesFormStrings.GetString("NoUpdates.Text");
					MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxInvalidWebBrowser.Text"), resourcesFormStrings.GetString("MessageBoxInvalidSerialNoCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void mChangePasswordButtonItem_Click(object sender, EventArgs e)
		{
			if (mSelectedBackupPlan == null)
				return;
			string settingsPath = mSelectedBackupPlan.MessageSinkController.PathToSettings();
			XMLSettings.Settings settings = new XMLSettings.Settings("", settingsPath);
			// The secure setting is read from the settings file again, so a plan without a
			// password never reaches the shell's password dialog.
			if (Convert.ToBoolean(settings.GetSettingStr("ProviderSettings", "secure", bool.FalseString)))
			{
				DBG.INFO("Calling ChangePassword for: " + mSelectedBackupPlan.MessageSinkController.GetName());
				mShell.DoChangePassword(mSelectedBackupPlan.MessageSinkController.GetMessageSinkId());
			}
		}

		private void mLogButtonItem_Click(object sender, EventArgs e)
		{
			// The dialog is registered with the shell as the open modal form while it is shown and
			// unregistered afterwards. Then the selected panel's status label is refreshed, since
			// viewing the log may change it.
			ErrorLogDlg logDialog = new ErrorLogDlg(Shell, mSelectedBackupPlan.MessageSinkController.GetMessageSinkId().ToString(), mSelectedBackupPlan.MessageSinkController.GetName());
			mShell.SetOpenModalForm(logDialog, string.Empty);
			logDialog.ShowDialog();
			mShell.ResetOpenModalForm(logDialog);
			mSelectedBackupPlan.ForceUpdateStatusLabel();
		}

		/// <summary>
		/// Lets the shell check through IsActive whether this window has focus.
		/// </summary>
		private void GartelixMain_Activated(object sender, EventArgs e)
		{
			isActive = true;
		}

		private void GartelixMain_Deactivate(object sender, EventArgs e)
		{
			isActive = false;
		}

		private void GartelixMain_Closed(object sender, EventArgs e)
		{
			// The "ixtanix" build type skips the close-window message.
			if (VersionInfo.GetBuildType() == "ixtanix")
				return;
			// For every other build type the shell shows its close-window message after this form
			// has closed.
			mShell.ShowCloseWindowMessage();
		}
	}
}
