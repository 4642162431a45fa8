/*
 * Runs a minimized, taskbar-less form that lives in the notification area and reports backup
 * status through the tray icon, balloons, a desktop alert window and a context menu. It also opens
 * the other windows and dialogs of the backup client. On Load it reads the settings files, builds
 * the tray icon, registers a pipe remoting channel, attaches to the engine controller and loads
 * the rules. It then checks registration and starts a one-second timer whose ticks post
 * UpdateStatus to the UI thread. UpdateStatus merges engine and per-destination status into one
 * code and picks the tray icon. Dialogs share mOpenModalForm and mSelectedItem, set by
 * SetOpenModalForm and cleared by ResetOpenModalForm, so tray actions bring an open dialog forward
 * instead of stacking another. Registered window messages and balloon-click Guids route requests
 * from other processes and from the user back into these methods.
 */
namespace Galvilix.BMU.Tools
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.InteropServices; 
	using System.Text;
     using System.IO;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Configuration;
	using System.Resources; 
	using System.Threading;
	using System.Timers;
	using System.Runtime.Remoting;
	using System.Data;
	using System.Globalization; 
	using System.Collections.Specialized;
	using System.Runtime.Remoting.Channels;
	using System.Collections;
	using Galvilix.DataClad;
	using Galvilix.DataClad.IO; 
	using Galvilix.DataClad.DataAccess;
	using Galvilix.DataClad.Providers;
	using Galvilix.DataClad.Utility;
	using Galvilix.Interop;
	using Galvilix.Utility;
    using Galvilix.BMU.Configuration; 
	using XMLSettings;

	public class BMUMonitorShell : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns the top-level window handle as a uint, or 0 when no window has that exact title.
		/// ShowPurchaseForm passes the result straight to the uint overload of SetForegroundWindow.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern uint FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		private static extern uint SetForegroundWindow(uint hWnd);

		/// <summary>
		/// The IntPtr overloads here work on a process's MainWindowHandle in DoRestore. They
		/// restore the restore program's window when it is minimized and otherwise bring it to the
		/// front.
		/// </summary>
		[DllImport( "user32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto )]
		public static extern bool SetForegroundWindow( IntPtr hWnd );

		[DllImport( "user32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto )]
		public static extern bool ShowWindowAsync( IntPtr hWnd , int nCmdShow ) ;

		[DllImport( "user32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto )]
		public static extern bool IsIconic( IntPtr hWnd ) ;

		[DllImport("msvcrt.dll")]
		private static extern int _controlfp(int IN_New, int IN_Mask);

		/// <summary>
		/// SW_RESTORE is the ShowWindow command that restores a minimized window. DoRestore uses it
		/// only when IsIconic reports the window as minimized.
		/// </summary>
		const int SW_RESTORE = 9 ; 
		/// <summary>
		/// FindWindow compares against the whole caption, so this text must equal the purchase
		/// window's title exactly or ShowPurchaseForm finds nothing.
		/// </summary>
		const string mPurchaseWindowTitle = "Software Delivery Wizard";
		const int _MCW_EW = 0x8001F;
		const int _EM_INVALID = 0x10;

		//Strings from resources
		private System.Resources.ResourceManager resourcesFormStrings = null;

        /// <summary>
        /// Set to true only in AttachToBackupController, when the service was running and was
        /// stopped so it could be hosted in this process. While it is true, DoRestartService
        /// returns true at once and leaves the service alone.
        /// </summary>
        bool bInProcService = false;

		/// <summary>
		/// Each value is used as an index into mSysTrayIcons, so the images in the tray strip
		/// resource must appear in this order, NotRunning at 0 through Running at 5. A strip with
		/// fewer images makes the Running lookup throw, and UpdateStatus's catch then logs the
		/// exception.
		/// </summary>
		private enum IconAnimationState
		{
			NotRunning = 0, 
			Idle,
			Pending, 
			Error, 
			Warning, 
			Running
		};

        /// <summary>
        /// These are message ids from RegisterWindowMessage, and they stay 0 until
        /// RegisterQuitMessage runs. DefWndProc compares incoming messages against them. They are
        /// static, so every instance in the process shares the same ids.
        /// </summary>
        static uint sQuitGartelixMessage = 0;
        static uint sConfigureDriveMessage = 0;


		#region private designer variables
		/// <summary>
		/// Created in InitializeRemoting and released in Dispose. It stays null when its
		/// constructor throws one of the socket or pipe exceptions caught there.
		/// </summary>
		private FSStore2ProxyRegistrar mFSStoreProxyRegistrar = null; 

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenu mMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mSuspendBackupsMenuItem;
		private System.Windows.Forms.MenuItem mShowAlertsMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mOpenManagerMenuItem;
		private System.Windows.Forms.MenuItem mExitMenuItem;
		private System.Windows.Forms.ImageList mSysTrayIconImageList;
		/// <summary>
		/// Created in DoDetectiPod and attached to this form's window handle, so device-change
		/// messages sent to the form reach mDeviceEventWatcher_Notify.
		/// </summary>
		private Galvilix.Interop.DeviceEventWatcher mDeviceEventWatcher = null;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem mRestartServiceMenuItem;
		/// <summary>
		/// Its ServiceName is set in InitializeComponent. DoStopService and DoStartService poll it,
		/// and each poll calls Refresh first because the controller caches the status it last read.
		/// </summary>
		private System.ServiceProcess.ServiceController mBMUServiceController;
		private System.Windows.Forms.MenuItem mAboutMenuItem;
		private System.Windows.Forms.MenuItem mAutoDeleteMenuItem;
		private System.Windows.Forms.MenuItem mRestoreFilesMenuItem;
		private System.Windows.Forms.Timer mUpdateTimer;

		#endregion

		#region Member Variables/Delegates

		/// <summary>
		/// True only after InstallSystemHooks reads EnableBackOff as the exact text "True". It
		/// gates both the input polling in mIconAnimator_Tick and the back-off calculation in
		/// UpdateStatus.
		/// </summary>
		private bool mEnableBackoff;
		/// <summary>
		/// This struct receives GetLastInputInfo results. Its cbSize is filled in
		/// InstallSystemHooks before the first poll.
		/// </summary>
		private Win32LastInputInfo mLastUserInputInfo;
		/// <summary>
		/// The last input tick seen. mLastUserActivity moves to the current wall-clock time only
		/// when GetLastInputInfo reports a tick different from this one.
		/// </summary>
		private int mLastUserActivityTickCount;
		private DateTime mLastUserActivity;
		/// <summary>
		/// The last back-off time written to the registry. UpdateStatus compares against it so the
		/// registry is written only when the computed time changes, not on every one-second tick.
		/// </summary>
		private DateTime mLastBackOffTime;
		/// <summary>
		/// The back-off window in seconds, read in LoadSettings with a default of 10.
		/// </summary>
		private int mBackOffInterval;
		bool bUpdateAvailable = false;
		UpdateVersionItem mUpdateVersionItem = null;

		private System.Guid mRecentPicturesInstanceGuid = Guid.Empty;
		public Guid OutOfLocalSpaceEventId = Guid.Empty;
		/// <summary>
		/// Set for the whole time ConfigDrive runs its wizard, so any ConfigDrive call made
		/// meanwhile returns at once. One example is a second configure-drive window message
		/// handled while the wizard is up.
		/// </summary>
		bool mConfiguratorIsRunning = false;

		private BMUWelcomePage mWelcomePage;
		private GartelixMain mGartelixMain;
		private DesktopAlertForm mDesktopAlert;
		private AboutBox mAbout;
		private FeedbackForm mFeedbackForm;
		private RegisterEmailForm mRegisterEmailForm;
		/// <summary>
		/// The dialog currently registered through SetOpenModalForm. While it is non-null,
		/// ShowBackupMonitor and ShowBMUWelcomePage re-activate this dialog instead of opening
		/// anything new.
		/// </summary>
		private System.Windows.Forms.Form mOpenModalForm;
		protected System.Windows.Forms.Timer mIconAnimator;
		private Galvilix.DataClad.Utility.StatusCode mStatus;
		private Galvilix.DataClad.IEngineController mEngineController;
		public DelegateUpdateString mDelegateErrorMessage;
		/// <summary>
		/// Both delegates are assigned in SetUpMessageDelegates. They are what BeginInvoke posts
		/// from the Message setter, MessageSinkController_OnProcessingFinish and the timer tick, so
		/// the work runs on this form's UI thread.
		/// </summary>
		public DelegateUpdateString mDelegateActivityMessage;
		public DelegateUpdateStatus mDelegateStatusChanged;
		private Galvilix.BMU.BMUService mBMUService;
		/// <summary>
		/// Set when AttachToBackupController stops the installed service. DoStartUpTasks shows a
		/// balloon about it once and then clears the flag.
		/// </summary>
		private bool mStoppedService;
		/// <summary>
		/// Holds either String.Empty or one of the marker strings assigned in the constructor. Any
		/// non-empty value makes mMenu_Popup disable About and makes ShowBMUWelcomePage open the
		/// monitor instead. The value equal to mPurchaseSelected also stops the purchase methods
		/// from starting a second purchase.
		/// </summary>
		private string mSelectedItem;
		private string mAboutSelected;
		private string mPurchaseSelected;
		private string mSendFeedbackSelected;
		private string mRegisterSelected;
		private string mEvalFormSelected;
		/// <summary>
		/// Each of these ids is created fresh in the constructor and attached to a kind of balloon.
		/// mNotifyIcon_BalloonClick compares the clicked balloon's id against them, and any other
		/// non-empty id is treated as a destination id.
		/// </summary>
		private Guid mExpiredMessageId;
		private Guid mCloseMainWindowId;
		private Guid mDoVerifyId;
		private Guid mGoUrlId;
		/// <summary>
		/// The URL behind the most recent URL balloon. A newer balloon replaces it, and launching
		/// it from a click resets it to empty.
		/// </summary>
		private string mLastGoUrl;

		/// <summary>
		/// Only the designer setup, the arguments and fixed values are prepared here. Settings, the
		/// engine and the tray icon are all set up later, in BMUMonitorShell_Load. mArgs is later
		/// queried for the "config" and "InProcService" keys.
		/// </summary>
		public BMUMonitorShell(System.Collections.Specialized.HybridDictionary args)
		{
			InitializeComponent();
			mArgs = args;
			// GetString on this manager returns null for a key the embedded resource lacks.
			// Callers pass that null on to balloons and message boxes without checking it.
			resourcesFormStrings = new System.Resources.ResourceManager("Galvilix.BMU.Tools.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());
			mExpiredMessageId = Guid.NewGuid();
			mCloseMainWindowId = Guid.NewGuid();
			mDoVerifyId = Guid.NewGuid();
			mGoUrlId = Guid.NewGuid();
			mSelectedItem = String.Empty;
			mAboutSelected = "About";
			mPurchaseSelected = "Purchase";
			mSendFeedbackSelected = "SendFeedback";
			mRegisterSelected = "Register";
			mEvalFormSelected = "EvalForm";
			mUpdateVersionItem = new UpdateVersionItem();
		}

		public bool UpdateAvailable
		{
			get{ return bUpdateAvailable; }
			set{ bUpdateAvailable = value; }
		}

		public UpdateVersionItem UpdateVersionItem
		{
			get{ return mUpdateVersionItem; }
		}

		#region delegates
		/// <summary>
		/// Each accessor in this group throws ObjectDisposedException once the form is disposed,
		/// instead of handing out references to released objects.
		/// </summary>
		public NotifyIconEx NotifyIcon
		{
			get
			{
				if ( IsDisposed) throw new ObjectDisposedException("Object Disposed");
				return mNotifyIcon;
			}
		}
		private NotifyIconEx mNotifyIcon;
		private Icon[] mSysTrayIcons;
		private bool bDoUpdateSystemTrayIcon = false; 
		private int mLastControllerCount = 0;
		private System.Collections.Specialized.HybridDictionary mArgs;
		public XMLSettings.Settings BackupSettings
		{
			get
			{
				if ( IsDisposed) throw new ObjectDisposedException("Object Disposed");
				return mBackupSettings;
			}
		}

		private XMLSettings.Settings mBackupSettings;

		public XMLSettings.Settings UserSettings
		{
			get
			{
				if ( IsDisposed) throw new ObjectDisposedException("Object Disposed");
				return mUserSettings;
			}
		}
		private XMLSettings.Settings mUserSettings;
		/// <summary>
		/// This is the process id of the restore program that DoRestore last started, with 0
		/// meaning none has been started yet. The field is static, so it outlives this form
		/// instance.
		/// </summary>
		private static int mProcIdRestore = 0;
		/// <summary>
		/// Retrieves the current status.
		/// </summary>
		public Galvilix.DataClad.Utility.StatusCode Status
		{
			get
			{
				if ( IsDisposed) throw new ObjectDisposedException("Object Disposed");
				return mStatus;
			}
		}

		/// <summary>
		/// Retrieves an instance of the EngineController
		/// </summary>
		public Galvilix.DataClad.IEngineController EngineController
		{
			get
			{
				if ( IsDisposed) throw new ObjectDisposedException("Object Disposed");
				return mEngineController;
			}
		}


        /// <summary>
        /// Send a message to be displayed by the Activity pane.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Insert(System.Int32,System.String)"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods", MessageId = "System.String.Insert(System.Int32,System.String)")]
        public string Message
        {
            // The text is posted to ActivityMessage through BeginInvoke, so callers on other
            // threads never touch controls directly. Any exception from the post is swallowed, for
            // example when the window handle does not exist yet or the delegate is still null.
            set
            {
                if ( IsDisposed) throw new ObjectDisposedException("Object Disposed");
                try
                {
                    object[] argumentList = { value };
                    BeginInvoke(this.mDelegateActivityMessage, argumentList);


                }
                catch{}
            }
        }



        /// <summary>
        /// Call the config wizard if it has not yet been run.  If there is neither an
        /// XML config file nor a registry entry, this will also automatically run the 
        /// wizard.
        /// 
        /// This method should be called after a successful install to make sure that the 
        /// provider has been configured.
        /// </summary>
        public void ConfigureIfNecessary()
        {
            // The first-time wizard runs when mArgs has a "config" key. It also runs when Status
            // compares numerically above StatusCode.Disconnected while the engine reports zero
            // destinations.
            if (IsDisposed) throw new ObjectDisposedException("BMUMonitorShell");
            if (mArgs.Contains("config") ||
                (Status > StatusCode.Disconnected && mEngineController.EnumMessageSinkControllers().GetLength(0) == 0))
                ConfigNewProvider(true);
        }
		#endregion
        /// <summary>
		/// Register a windows message used for the purposes of signalling this application to exit.
		/// </summary>
		public void RegisterQuitMessage()
		{
            // RegisterWindowMessage returns the same id for the same string in every process.
            // Another program that registers these names can therefore post messages this form
            // recognizes. Messages sent before this call are not matched.
            sQuitGartelixMessage = Galvilix.Interop.User32.RegisterWindowMessage("QuitGartelixAutoBackup");
            sConfigureDriveMessage = Galvilix.Interop.User32.RegisterWindowMessage("ConfigureDalvetiaDrive");
		}

		/// <summary>
		/// Runs once from Load, after CheckRegistration. It shows the trial-expiry balloon and
		/// then, if AttachToBackupController stopped the service, a one-time balloon about that.
		/// </summary>
		private void DoStartUpTasks()
		{   
            // CurrentUICulture is per thread, so this assignment appears at many entry points and
            // must come before any resource string is read there. The CultureInfo constructor
            // throws when the CurrentUICulture app setting is missing.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			DBG.VERBOSE("DoStartUpTasks");
			
			NotifyIfExpired();
			
			if (mStoppedService)
			{
				mStoppedService = false;
				// Passing Guid.Empty as the event id makes a click on this balloon do nothing,
				// since mNotifyIcon_BalloonClick ignores empty ids.
				NotifyIcon.ShowBalloon(resourcesFormStrings.GetString("BalloonCaptionBMUServiceStopped.Text"), resourcesFormStrings.GetString("BalloonMsgBMUServiceStopped.Text"), NotifyIconEx.NotifyInfoFlags.Info, 10000, System.Guid.Empty);
			}
		}
		public void RecommendVerify()
		{
             Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			// The balloon is tagged with mDoVerifyId, so clicking it opens the monitor and runs
			// VerifyAllMessageSinks.
			NotifyIcon.ShowBalloon(resourcesFormStrings.GetString("BalloonCaptionImproperShutdown.Text"), resourcesFormStrings.GetString("BalloonMsgImproperShutdown.Text"), NotifyIconEx.NotifyInfoFlags.Info, 10000, mDoVerifyId);
		}

		public void SuggestCloseMainWindow()
		{
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			// The balloon appears only while RemindCloseMainWindow reads as true, and the default
			// is true. Clicking it closes the main window and stores "False", which ends these
			// reminders. The "\r\r" fills the {0} slot of the resource text.
			if (Convert.ToBoolean(this.mUserSettings.GetSettingStr("Behavior", "RemindCloseMainWindow", Boolean.TrueString)))
				NotifyIcon.ShowBalloon(resourcesFormStrings.GetString("BalloonCaptionDidYouKnow.Text"), String.Format(resourcesFormStrings.GetString("BalloonMsgDidYouKnow.Text"), "\r\r"), NotifyIconEx.NotifyInfoFlags.Info, 10000, mCloseMainWindowId);
		}

		public void ShowBalloon(string title, string message, NotifyIconEx.NotifyInfoFlags flags, int timeoutMilliseconds, Guid eventId)
		{
			NotifyIcon.ShowBalloon(title, message, flags, timeoutMilliseconds, eventId);
		}
		
		/// <summary>
		/// Flow: re-read the default rules template, run the wizard, and on success create the
		/// provider instance. The template's placeholder provider id is then re-pointed at the new
		/// id, virtual folders are resolved, and the rules are merged into the global rule set and
		/// saved. Finally the engine configures the new sink. firstTime selects RuleTask.Add rather
		/// than AddOrModify. allRules is disposed in the finally whether the wizard succeeds, is
		/// cancelled or throws.
		/// </summary>
		public void ConfigNewProvider(bool firstTime)
		{
			if (IsDisposed) throw new ObjectDisposedException("Object Disposed");

			// The comparison is an exact, case-sensitive string match. A stored "True" turns the
			// option on, while "true" or "1" leave it off.
			bool bShowAllAppsInTheQuickPickList = (this.BackupSettings.GetSettingStr("Behavior", "ShowUserAppsInQuickPickList", Boolean.FalseString) == Boolean.TrueString);
			ProcessingRules allRules = new ProcessingRules();
			// The template is loaded fresh on every call, so rules changed during an earlier
			// wizard run never carry over.
			allRules.ReadXml(ConfigManager.Instance.PathToConfig("config\\DefaultRules.xml"));
            Galvilix.DataClad.ProcessingRulesHelper.UpdateFilterToProviderRule(allRules, true);
			try
			{
				Hashtable args = new Hashtable();
				args["task"] = firstTime ? Galvilix.DataClad.Providers.RuleTask.Add : Galvilix.DataClad.Providers.RuleTask.AddOrModify;

				if (ConfigWizard.RunConfigWizard(allRules, args, firstTime, bShowAllAppsInTheQuickPickList, new ConfigWizardProviderCreatedEventHandler(configWizard_ProviderCreated)))
				{
					string instanceID = ConfigLogic.CreateInstance(args);
					args["provider_instance_id"] = instanceID;
                    // Guid.Empty's text is the id being replaced. Every template rule that carries
                    // it as its provider id is attached to the instance just created, before the
                    // rules are merged.
                    Galvilix.DataClad.ProcessingRulesHelper.ReplaceProviderID(allRules, Guid.Empty.ToString(), instanceID);
					Galvilix.DataClad.ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(allRules);
                    Galvilix.DataClad.ProcessingRulesHelper.AddRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, allRules);
					// This is the same file that LoadSettings assigns to
					// ProcessingRulesManager.PathToRules, so the next LoadRules reads these
					// changes.
					Galvilix.DataClad.ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));

					// The handler is called directly only after the rules are saved, so the engine
					// reconfigures the sink with its rules already in place. The same handler is
					// also passed to the wizard.
					configWizard_ProviderCreated(this, new ProviderCreatedEventArgs((string)args["provider_instance_id"]));
				}
			}
			finally
			{
                if (allRules != null)
				    allRules.Dispose();
			}
		}

        /// <summary>
        /// Follows the same steps as ConfigNewProvider with the photo wizard instead. The task is
        /// always AddOrModify, there is no quick-pick option, and UpdateFilterToProviderRule is not
        /// applied to the template.
        /// </summary>
        public void ConfigPhotoSharing(  )
        {
            if (IsDisposed) throw new ObjectDisposedException("Object Disposed");

            bool bShowAllAppsInTheQuickPickList = (this.BackupSettings.GetSettingStr("Behavior", "ShowUserAppsInQuickPickList", Boolean.FalseString) == Boolean.TrueString);
            ProcessingRules allRules = new ProcessingRules();
            allRules.ReadXml(ConfigManager.Instance.PathToConfig("config\\DefaultRules.xml"));
            try
            {
                Hashtable args = new Hashtable();
                args["task"] = Galvilix.DataClad.Providers.RuleTask.AddOrModify;

                if (ConfigWizard.RunConfigPhotoWizard(allRules, args, new ConfigWizardProviderCreatedEventHandler(configWizard_ProviderCreated)))
                {
                    string instanceID = ConfigLogic.CreateInstance(args);
                    args["provider_instance_id"] = instanceID;
                    Galvilix.DataClad.ProcessingRulesHelper.ReplaceProviderID(allRules, Guid.Empty.ToString(), instanceID);
                    Galvilix.DataClad.ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(allRules);
                    Galvilix.DataClad.ProcessingRulesHelper.AddRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, allRules);
                    Galvilix.DataClad.ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));

                    configWizard_ProviderCreated(this, new ProviderCreatedEventArgs((string)args["provider_instance_id"]));
                }
            }
            finally
            {
                if (allRules != null)
                    allRules.Dispose();
            }
        }


        /// <summary>
        /// Follows the same steps as ConfigNewProvider in non-first-time mode. It also passes the
        /// drive letter to the wizard under "configure_drive". DefWndProc calls it when a
        /// configure-drive message names a drive that no destination uses yet.
        /// </summary>
        public void ConfigDrive(char driveLetter)
		{
            if (IsDisposed) throw new ObjectDisposedException("Object Disposed");
            if (mConfiguratorIsRunning)
                return;

			bool bShowAllAppsInTheQuickPickList = (this.BackupSettings.GetSettingStr("Behavior", "ShowUserAppsInQuickPickList", Boolean.FalseString) == Boolean.TrueString);
			ProcessingRules allRules = new ProcessingRules();
			allRules.ReadXml(ConfigManager.Instance.PathToConfig("config\\DefaultRules.xml"));
            Galvilix.DataClad.ProcessingRulesHelper.UpdateFilterToProviderRule(allRules, true);
			try
			{
                mConfiguratorIsRunning = true;
				Hashtable args = new Hashtable();
				args["task"] = Galvilix.DataClad.Providers.RuleTask.AddOrModify;
				args["configure_drive"] = driveLetter;
		
				if (ConfigWizard.RunConfigWizard(allRules, args, false, bShowAllAppsInTheQuickPickList, new ConfigWizardProviderCreatedEventHandler(configWizard_ProviderCreated)))
				{
					string instanceID = ConfigLogic.CreateInstance(args);
					args["provider_instance_id"] = instanceID;
					Galvilix.DataClad.ProcessingRulesHelper.ReplaceProviderID(allRules, Guid.Empty.ToString(), instanceID);
					Galvilix.DataClad.ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(allRules);
                    Galvilix.DataClad.ProcessingRulesHelper.AddRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, allRules);
					Galvilix.DataClad.ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));

					configWizard_ProviderCreated(this, new ProviderCreatedEventArgs((string)args["provider_instance_id"]));
				}
			}
			finally
			{
                // Cleared in the finally so an exception from the wizard or from saving does not
                // leave ConfigDrive blocked for the rest of the session.
                mConfiguratorIsRunning = false;
				if (allRules != null)
					allRules.Dispose();
			}
		}


		/// <summary>
		/// Called from Load and from the reminder timer. Any failure, such as a missing registry
		/// key, is logged rather than thrown so neither caller is interrupted. The balloon carries
		/// mExpiredMessageId, so clicking it opens the evaluation form.
		/// </summary>
		private void NotifyIfExpired()
		{
           
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			try
			{
				if (Galvilix.Utility.TimeBomb.Expired(ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]))
					NotifyIcon.ShowBalloon(resourcesFormStrings.GetString("BalloonCaptionTrialExpired.Text"), resourcesFormStrings.GetString("BalloonMsgTrialExpired.Text"),
						NotifyIconEx.NotifyInfoFlags.Warning, 10000, mExpiredMessageId);
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		/// <summary>
		/// Must run before anything posts to these delegates. Load calls it before AttachToServices
		/// hooks the processing events and before the status timer starts.
		/// </summary>
		private void SetUpMessageDelegates()
		{
			mDelegateActivityMessage = new DelegateUpdateString(this.ActivityMessage);
			mDelegateStatusChanged = new DelegateUpdateStatus(this.UpdateStatus);
		}


		private void AttachToServices()
		{			
			AttachToBackupController();
        }

		/// <summary>
		/// A Windows Forms timer raises Tick on the UI thread that created it, here every 1000 ms.
		/// The timer runs until Dispose.
		/// </summary>
		private void RegisterStatusUpdater()
		{
			mIconAnimator = new System.Windows.Forms.Timer();
			mIconAnimator.Interval = 1000;
			mIconAnimator.Tick += new EventHandler(mIconAnimator_Tick);
			mIconAnimator.Start();
		}

		/// <summary>
		/// Both files are opened with the section name "Backup". The rules path is set here because
		/// LoadProcessingRules, called later in Load, reads from it. The ordering in Load depends
		/// on this.
		/// </summary>
		private void LoadSettings()
		{
			mBackupSettings = new Settings("Backup", ConfigManager.Instance.PathToConfig("config\\BackMeUp.xml"));
			mUserSettings   = new Settings("Backup", ConfigManager.Instance.PathToConfig("config\\UserPrefs.xml"));
			ProcessingRulesManager.PathToRules = ConfigManager.Instance.AppDataPath("BackupRules.xml");
			mBackOffInterval = BackupSettings.GetSettingInt("BackOff", "WaitIntervalSeconds", 10);
		}

		/// <summary>
		/// The resource bitmap is a horizontal strip. AddStrip cuts it into images of the
		/// ImageList's ImageSize width. For example, a 96-pixel strip with 16-pixel images yields
		/// six icons, and a width that is not a whole multiple makes AddStrip throw.
		/// </summary>
		private void BuildSysTrayIconList()
		{
			Bitmap trayStrip = (Bitmap)resourcesFormStrings.GetObject("SysTrayIcons.Image");

			//Make background transparent 
			Color transparentColor = trayStrip.GetPixel(1,1);
			trayStrip.MakeTransparent(transparentColor);

			mSysTrayIconImageList.Images.AddStrip(trayStrip);
			mSysTrayIcons = new Icon[mSysTrayIconImageList.Images.Count];
			for (int i = 0; i < mSysTrayIconImageList.Images.Count; ++i)
				mSysTrayIcons[i] = Icon.FromHandle(((Bitmap)mSysTrayIconImageList.Images[i]).GetHicon());
		}

		/// <summary>
		/// The icon is wired while invisible and then shown with the NotRunning frame until the
		/// first UpdateStatus picks a real state. BuildSysTrayIconList must run before the index
		/// lookup below.
		/// </summary>
		private void InitializeSysTrayIcon()
		{
			mNotifyIcon = new NotifyIconEx();
			mNotifyIcon.Text = "";
			mNotifyIcon.Visible = false;
			mNotifyIcon.DoubleClick += new System.EventHandler(this.mNotifyIcon_DoubleClick);
			mNotifyIcon.BalloonClick += new NotifyUserHandler(this.mNotifyIcon_BalloonClick);
			mNotifyIcon.ContextMenu = mMenu;

			BuildSysTrayIconList();

			mNotifyIcon.Icon = mSysTrayIcons[(int)IconAnimationState.NotRunning];
			mNotifyIcon.Visible = true;
		}


		/// <summary>
		/// Copies the tray menu's two checkmarks to the main window so both menus show the same
		/// choices.
		/// </summary>
		public void SetMainMenuDesktopAlerts()
		{
			if(mGartelixMain!= null)
			{
				mGartelixMain.UpdateShowAlertsCheck(mShowAlertsMenuItem.Checked);
				mGartelixMain.UpdateAutoDeleteCheck(mAutoDeleteMenuItem.Checked );
			}
		}
		
		/// <summary>
		/// The settings are stored as text. Convert.ToBoolean accepts "true" or "false" in any case
		/// and throws FormatException on other text. The defaults leave alerts on and auto-delete
		/// off. Because the alert window is created here, it exists before any activity message
		/// arrives.
		/// </summary>
		private void InitializeDesktopAlerts()
		{	
			mShowAlertsMenuItem.Checked = Convert.ToBoolean(mUserSettings.GetSettingStr("Behavior", "ShowDesktopAlerts", Boolean.TrueString));
			mAutoDeleteMenuItem.Checked = Convert.ToBoolean(mUserSettings.GetSettingStr("Behavior", "AutoDelete", Boolean.FalseString));
			
			if (mShowAlertsMenuItem.Checked)
				CreateDesktopAlertWindow();
		}

		/// <summary>
		/// Asserts that no alert window exists yet. Callers check mDesktopAlert before calling, and
		/// every path that closes the window sets the field back to null.
		/// </summary>
		private void CreateDesktopAlertWindow()
		{
			Trace.Assert(mDesktopAlert == null);
			mDesktopAlert = new DesktopAlertForm();
			mDesktopAlert.Closed += new EventHandler(mDesktopAlert_Closed);
		}

        /// <summary>
        /// The IsDisposed guard makes a second call do nothing. The engine controller is disposed
        /// only when the object implements IDisposable. base.Dispose runs in the finally even if
        /// releasing a member throws, and its own exception is logged rather than rethrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (mIconAnimator != null)
                            mIconAnimator.Dispose();
                        if (mNotifyIcon != null)
                            mNotifyIcon.Dispose();
                        if (mSysTrayIcons != null)
                        {
                            foreach (Icon icon in mSysTrayIcons)
                                icon.Dispose();
                        }
                        if (mDesktopAlert != null)
                            mDesktopAlert.Dispose();
                        if (mIconAnimator != null)
                            mIconAnimator.Dispose();
                        if (components != null)
                            components.Dispose();

                        IDisposable eng = mEngineController as IDisposable;
                        if (eng != null)
                            eng.Dispose();

                        if (mBMUService != null)
                            mBMUService.Dispose();
                        if (mFSStoreProxyRegistrar != null)
                            mFSStoreProxyRegistrar.Dispose();
                    }
                }
                finally
                {
                    try
                    {
                        base.Dispose(disposing);
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR(e.ToString());
                    }
                }
            }
        }

		/// <summary>
		/// Every dialog opened from this form is bracketed by these two calls. ResetOpenModalForm
		/// clears both fields whatever form it is given, and callers pass null after dropping their
		/// own reference.
		/// </summary>
		public void SetOpenModalForm(System.Windows.Forms.Form form, string selectedItem)
		{
			mSelectedItem = selectedItem;
			mOpenModalForm = form;
		}
		
		public void ResetOpenModalForm(System.Windows.Forms.Form form)
		{
			mSelectedItem = String.Empty; 
			mOpenModalForm = null;
		}
		

		/// <summary>
		/// When any dialog or marker is active, the request is sent to ShowBackupMonitor, which
		/// brings that dialog forward. Otherwise the welcome page is created on first use. Its
		/// Closed handler nulls the field, so the next call after a close builds a new page.
		/// </summary>
		public void ShowBMUWelcomePage()
		{
			if(IsDisposed)
				throw new ObjectDisposedException("Object Disposed");

			if((mOpenModalForm != null) || ( mSelectedItem != String.Empty))
				ShowBackupMonitor();
			else
			{
				//launch first time page
				if (mWelcomePage == null)
				{
					mWelcomePage = new BMUWelcomePage(this);
					mWelcomePage.Closed += new EventHandler(mWelcomePage_Closed);
				}

				// A minimized page is restored to normal size before it is activated and shown.
				if(mWelcomePage.WindowState == System.Windows.Forms.FormWindowState.Minimized)
					mWelcomePage.WindowState = System.Windows.Forms.FormWindowState.Normal;
            
				mWelcomePage.Activate();
				mWelcomePage.Show();
			}

		}
		/// <summary>
		/// The checks run in this order: an open dialog wins, then a purchase in progress brings
		/// the main and purchase windows forward, then the main window is created on first use, and
		/// otherwise the existing main window is shown. The evaluation form is offered only when
		/// the main window is newly created, no product key is stored and bShowEvalForm is set.
		/// </summary>
		public void ShowBackupMonitor()
		{
			if(IsDisposed)
				throw new ObjectDisposedException("Object Disposed");

			if(mOpenModalForm != null)
			{
				ShowGartelixMain();
				mOpenModalForm.Activate();
				mOpenModalForm.Show();
			}
			else if(mSelectedItem == mPurchaseSelected)
			{
				ShowGartelixMain();
				ShowPurchaseForm();
			}
			else if (mGartelixMain == null)
			{
				mGartelixMain = new GartelixMain(this);
				mGartelixMain.Closed += new EventHandler(mGartelixMain_Closed);

				ShowGartelixMain();

				if (!IsRegistered() && bShowEvalForm)
					ShowEvalForm();
			}
			else
				ShowGartelixMain();
		}

		/// <summary>
		/// Does nothing when no main window exists. It pushes mStatus so a freshly shown window
		/// displays the last known status without waiting for the next timer tick.
		/// </summary>
		public void ShowGartelixMain()
		{
			if(mGartelixMain == null)
				return;

			if(mGartelixMain.WindowState == System.Windows.Forms.FormWindowState.Minimized)
				mGartelixMain.WindowState = System.Windows.Forms.FormWindowState.Normal;
			
			mGartelixMain.Activate();
			mGartelixMain.Show();
			mGartelixMain.UpdateStatus(mStatus);
		}


        /// <summary>
        /// At most one tracked restore process is used. If the stored process id still resolves,
        /// that window is brought forward and the method returns. If GetProcessById throws because
        /// the process is gone, the empty catch falls through and a new restore program is started.
        /// Any failure to start shows an error box.
        /// </summary>
        public void DoRestore(string jobId)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("Object Disposed");

            
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (mProcIdRestore != 0)
                {
                    try
                    {
                        Process prc = Process.GetProcessById(mProcIdRestore);
                        IntPtr hwnd = prc.MainWindowHandle;
                        if (IsIconic(hwnd))
                            ShowWindowAsync(hwnd, SW_RESTORE);
                        else
                            SetForegroundWindow(hwnd);
                        // Returning from inside the try still runs the finally, so the wait cursor
                        // is reset on this path too.
                        return;
                    }
                    catch { }
                }
                ProcessStartInfo psi = new ProcessStartInfo(ConfigManager.Instance.PathToConfig("GartelixRestore.exe"));
                // Gives "/job:" followed by the id. For example, "now" produces "/job:now" and a
                // null id produces "/job:".
                psi.Arguments = String.Format("/{0}:{1}", "job", jobId);
                psi.ErrorDialog = true;
                psi.UseShellExecute = false;
                Process proc = Process.Start(psi);
                // The new id replaces the old one, so later calls try this process first.
                mProcIdRestore = proc.Id;
            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                DBG.ERROR(e.ToString() + ": GartelixRestore.exe");
                MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxTextConfigErr.Text"), resourcesFormStrings.GetString("MessageBoxCaptionConfigErr.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {   
                Cursor.Current = Cursors.Default;
            }
	    }
 
		/// <summary>
		/// This is the target of mDelegateActivityMessage and runs on the UI thread after
		/// BeginInvoke. It only forwards to the desktop alert.
		/// </summary>
		public void ActivityMessage(string s)
		{
			if (IsDisposed)
				throw new ObjectDisposedException("Object Disposed");

		   DoDesktopAlert(s);	
		}

		/// <summary>
		/// The text is dropped when no alert window exists. It is also dropped while the main
		/// window is the foreground window, and shown when the main window does not exist or
		/// another window is in front.
		/// </summary>
		public void DoDesktopAlert(string s)
		{
			if(IsDisposed)
				throw new ObjectDisposedException("Object Disposed");
     
			if(mDesktopAlert == null)
				return; 

			if(mGartelixMain == null || Galvilix.Interop.Shell32.GetForegroundWindow() != mGartelixMain.Handle)
				mDesktopAlert.Message = s;
		}

		/// <summary>
		/// Builds a self-closing update alert and places it so its lower-right corner meets the
		/// working area's lower-right corner. For example, a working area whose right edge is 1280
		/// and bottom edge is 984, with a 300×100 alert, gives the location (980, 884).
		/// </summary>
		public void ShowUpdateAlert(string description, string url, string version)
		{
			UpdateAlertForm updateAlert = new UpdateAlertForm();
			updateAlert.Description = description;
			updateAlert.URL = url;
			updateAlert.Version = version;
			Rectangle rc = Screen.GetWorkingArea(this);
			updateAlert.Location = new Point(rc.Right - updateAlert.Width, rc.Bottom - updateAlert.Height);
			updateAlert.AutoClose = true; 
			updateAlert.AutoCloseTimeOut = 20;
			updateAlert.AlertAnimation = DevComponents.DotNetBar.eAlertAnimation.BottomToTop;
			updateAlert.AlertAnimationDuration = 300;
			updateAlert.BringToFront();
			updateAlert.Show(false);
		}

		/// <summary>
		/// Only enables back-off and sets cbSize, which GetLastInputInfo requires before it fills
		/// the struct. Load calls this after the first UpdateStatus, so that first update runs with
		/// back-off off.
		/// </summary>
		private void InstallSystemHooks()
		{
			if(BackupSettings.GetSettingStr("Behavior", "EnableBackOff", Boolean.FalseString) == Boolean.TrueString)
			{
				mLastUserInputInfo.cbSize = (uint)Win32LastInputInfo.SizeOf;
				mEnableBackoff = true;
			}
		}

		/// <summary>
		/// Reads RecommendVerify under the product's HKLM key, and any non-zero value shows the
		/// verify balloon. A missing key makes OpenSubKey return null. That null, or a value that
		/// is not a 32-bit integer, ends in the catch and is only logged.
		/// </summary>
		private void WarnIfCrashed()
		{
			try
			{
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]))
				{
					int bRecommend = (int)key.GetValue("RecommendVerify", 0);
					key.Close();

					if (bRecommend != 0)
						RecommendVerify();
				}
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		/// <summary>
		/// Called on every timer tick through mDelegateStatusChanged and directly after pause or
		/// resume. It updates back-off, reads the engine status, and when the engine is idle folds
		/// in each destination's status. The merged value goes to the main window and the tray
		/// icon. Any exception is logged so the timer keeps running.
		/// </summary>
		private void UpdateStatus()
		{
			if (base.IsDisposed)
			{
				DBG.WARNING("UpdateStatus called after disposed.");
				return;
			}

			try
			{

				// The registry is written only when the computed time differs from the last one
				// written. A steady value therefore causes no writes across many ticks.
				if (mEnableBackoff)
				{
					DateTime newBackOffTime = CalculateBackOffTime();
					if (newBackOffTime != mLastBackOffTime)
					{
						SetBackOffTime(newBackOffTime);
						mLastBackOffTime = newBackOffTime;
					}
				}


				StatusCode status = mEngineController.GetStatus();
				// The engine's own status is expected to carry no space-full bits. Those bits
				// enter the merged status only from destination controllers in the loop below.
				Trace.Assert((status & (StatusCode.ErrLocalSpaceFull | StatusCode.ErrDestSpaceFull)) == 0);

				// Destination status is merged only while the engine reports Idle. Any other
				// engine status, such as Paused, is shown unchanged.
				if (status == StatusCode.Idle)
				{
					IMessageSinkController[] controllers = EngineController.EnumMessageSinkControllers();
					// Only the transitions from zero to one destination and from one to zero force
					// a tray refresh, because the Idle tooltip text depends on whether any
					// destination exists. Going from two destinations to zero, for instance, does
					// not set the flag.
					if ((mLastControllerCount == 0 && controllers.Length == 1) ||
						(mLastControllerCount == 1 && controllers.Length == 0))
					{
						bDoUpdateSystemTrayIcon = true;
						mLastControllerCount = controllers.Length;
					}

					foreach (IMessageSinkController mc in controllers)
					{
						StatusCode mcStatus = mc.GetStatus();
						// For the working part, the numerically highest WorkingMask value among
						// the engine and destinations wins and the space-full bits are kept. For
						// example, an idle engine with one destination processing shows as
						// processing.
						if ((mcStatus & StatusCode.WorkingMask) > (status & StatusCode.WorkingMask))
						{
							status &= (StatusCode.ErrLocalSpaceFull | StatusCode.ErrDestSpaceFull);
							status |= (mcStatus & StatusCode.WorkingMask);
						}

						// For the space-full part, the numerically largest combination of the two
						// space-full bits wins and the working bits are kept. A single destination
						// whose destination is full therefore marks the whole status.
						if ((mcStatus & (StatusCode.ErrLocalSpaceFull | StatusCode.ErrDestSpaceFull)) > (status & (StatusCode.ErrLocalSpaceFull | StatusCode.ErrDestSpaceFull)))
						{
							status &= StatusCode.WorkingMask;
							status |= (mcStatus & (StatusCode.ErrLocalSpaceFull | StatusCode.ErrDestSpaceFull));
						}
					}
				}

				if (mGartelixMain != null)
					mGartelixMain.UpdateStatus(status);

				this.UpdateSystemTrayIcon(status);
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		/// <summary>
		/// Acts only when the status changed or a refresh was forced, and records the new status in
		/// mStatus, which Status and ShowGartelixMain expose. The error branch requires every bit
		/// of ErrorMask to be set. A status with only some of those bits set goes to the switch
		/// instead.
		/// </summary>
		private void UpdateSystemTrayIcon(StatusCode status)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			Trace.Assert(!this.InvokeRequired, "Updating UI on a wrong thread");
			if (status != mStatus || bDoUpdateSystemTrayIcon)
			{
				mStatus = status;
				bDoUpdateSystemTrayIcon = false;
				Icon icon = null;
				string message = "";
				if ((status & StatusCode.ErrorMask) == StatusCode.ErrorMask)
				{
					icon = mSysTrayIcons[(int)IconAnimationState.Error];
					message = resourcesFormStrings.GetString("ErrorOccured.Text");
				}
				else
				{
					// The switch works on the SimpleMask part only. The suspend menu item is
					// checked only in the Paused case, and DoSuspendOrResumeBackups reads that
					// checkmark to choose between pausing and resuming.
					switch (status & StatusCode.SimpleMask)
					{
						case StatusCode.Running:
							icon = mSysTrayIcons[(int)IconAnimationState.NotRunning];
							message = resourcesFormStrings.GetString("GartelixRunning.Text");
							mSuspendBackupsMenuItem.Enabled = false;
							mSuspendBackupsMenuItem.Checked = false;
							break;
						case StatusCode.Idle:
							icon = mSysTrayIcons[(int)IconAnimationState.Idle];
							// The Idle tooltip says backups are up to date when at least one
							// destination exists, and otherwise uses the no-backup-found text.
							IMessageSinkController[] controllers = EngineController.EnumMessageSinkControllers();
							if (controllers != null && controllers.Length >= 1)
								message = resourcesFormStrings.GetString("BackupUpToDate.Text");
							else
								message = resourcesFormStrings.GetString("MessageBoxNoBackupFoundCaption.Text");
							mSuspendBackupsMenuItem.Enabled = true;
							mSuspendBackupsMenuItem.Checked = false;
							break;
						case StatusCode.Paused:
							icon = mSysTrayIcons[(int)IconAnimationState.NotRunning];
							message = resourcesFormStrings.GetString("GartelixSuspended.Text");
							mSuspendBackupsMenuItem.Enabled = true;
							mSuspendBackupsMenuItem.Checked = true;
							break;
						case StatusCode.Pending:
						case StatusCode.InProgress | StatusCode.HavePendingFiles:
						case StatusCode.InProgress | StatusCode.CatchingUp:
							icon = mSysTrayIcons[(int)IconAnimationState.Pending];
							message = resourcesFormStrings.GetString("BackupPending.Text");
							mSuspendBackupsMenuItem.Enabled = true;
							mSuspendBackupsMenuItem.Checked = false;
							break;
						case StatusCode.InProgress | StatusCode.Processing:
							icon = mSysTrayIcons[(int)IconAnimationState.Running];
							message = resourcesFormStrings.GetString("BackupInProgress.Text");
							mSuspendBackupsMenuItem.Enabled = true;
							mSuspendBackupsMenuItem.Checked = false;
							break;
					}
				}

				// A status that matches no case leaves icon null, so the tray keeps its old icon
				// and text. mStatus has already been updated, so the same status is not processed
				// again on later ticks.
				if (icon != null)
				{
					mNotifyIcon.Icon = icon;
					mNotifyIcon.Text = message;
				}
			}
		}

		/// <summary>
		/// Returns DateTime.MinValue while the main window is active, which SetBackOffTime stores
		/// as 0. Otherwise it returns the last noticed input time plus mBackOffInterval seconds;
		/// input noticed at time t with the default interval gives t plus 10 seconds.
		/// </summary>
		private DateTime CalculateBackOffTime()
		{
			if (mGartelixMain != null)
				return mGartelixMain.IsActive ? DateTime.MinValue : mLastUserActivity.AddSeconds(mBackOffInterval);
			else
				return mLastUserActivity.AddSeconds(mBackOffInterval);
		}


		/// <summary>
		/// Writes the DateTime's tick count, or 0 for MinValue; both branches of the conditional
		/// are long. The key is opened writable under HKLM. A missing key gives null and a
		/// NullReferenceException, which UpdateStatus's catch logs.
		/// </summary>
		private void SetBackOffTime(DateTime backOffUntil)
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ConfigurationSettings.AppSettings["Gartelix.RegistryBase"], true))
			{
				key.SetValue("BackOffUntil", backOffUntil == DateTime.MinValue ? 0 : backOffUntil.Ticks);
				key.Close();
			}
		}

		#region MIB
		/// <summary>
		/// Strips everything up to and including the first backslash from the stored user name.
		/// "DOMAIN\name" becomes "name", and a name without a backslash is kept whole because
		/// IndexOf returns -1 and the substring starts at 0. Unless the culture is en-US, it is
		/// appended as the LG parameter. Errors are logged, not shown.
		/// </summary>
		public void BuyMIBSpace(Guid id)
		{
			try
			{
				string pathToSettings = EngineController.GetMessageSinkControllerById(id).PathToSettings();
				XMLSettings.Settings settings = new XMLSettings.Settings("", pathToSettings);
				string userName = settings.GetSettingStr("ProviderSettings", "user", String.Empty);
				if (userName.Length > 0)
					userName = userName.Substring(userName.IndexOf("\\")+1);

				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("https://store.vendor.example/sales_amount.asp?newuser=FALSE&username={0}", userName);
				string culture = ConfigurationSettings.AppSettings["CurrentUICulture"];
				if( culture != "en-US")
				{
					sb.AppendFormat("&LG={0}", culture);
				}
				InternetBrowser.LaunchBrowser(sb.ToString());
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}
		#endregion

		#region Message Sink Controller Interactions
		/// <summary>
		/// Shows the prune dialog modally, and on OK marks each selected file instance purgeable
		/// through the destination's provider. The dialog is registered with an empty marker, so
		/// the tray menu stays enabled while ShowBackupMonitor still re-activates the dialog.
		/// </summary>
		public void CleanUpDestination(Guid id)
		{
			if (IsDisposed) throw new ObjectDisposedException("Object Disposed");
			IMessageSinkController mc = EngineController.GetMessageSinkControllerById(id);
			PruneBackupsForm prune = new PruneBackupsForm(mc);
			SetOpenModalForm(prune, String.Empty);
			DialogResult result = prune.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				// mark the selected instances for deletion
                IBackupProvider backupProvider = (IBackupProvider) mc.GetProvider();
				FileInstance[] instances = prune.SelectedInstances;
				foreach (FileInstance fi in instances)
				{
					DBG.VERBOSE("Pruning " + fi.ToString());
					backupProvider.MarkPurgeable(fi);
				}
			}
			prune.Dispose();
			prune = null;
			ResetOpenModalForm(prune);
		}

		/// <summary>
		/// The dialog edits its own copy of the settings. Only on OK is that copy's file written
		/// over the instance file, after which the engine reconfigures the sink and an open main
		/// window reloads that destination's panel.
		/// </summary>
		public void ConfigureProviderInstance(Guid id)
		{
			if (IsDisposed) throw new ObjectDisposedException("Object Disposed");
			string pathToSettings = EngineController.GetMessageSinkControllerById(id).PathToSettings();
			XMLSettings.Settings settings = new XMLSettings.Settings("", pathToSettings);
			ConfigProviderForm configForm = new ConfigProviderForm(settings);
            
			SetOpenModalForm(configForm, String.Empty);
			DialogResult result = configForm.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				XMLSettings.Settings tempSettings = configForm.GetSettingsResult();
				System.IO.File.Copy(tempSettings.XMLFileName, pathToSettings, true);
				EngineController.ConfigMessageSink(id);
				if (mGartelixMain != null)
					mGartelixMain.ReloadPanel(id);
			}
			configForm = null;

			ResetOpenModalForm(configForm);	
		}

		/// <summary>
		/// Prepares a Modify-mode wizard for one existing destination. The instance file supplies
		/// its id, name, display name and default rule id, and the arguments also carry the global
		/// rules filtered to this provider and the current space figures. It throws
		/// GalvilixException when the id matches no controller.
		/// </summary>
		public void DoSelectFoldersFiles(Guid messageSinkControllerId)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			//Hashtable used to pass parameters back and forth to forms, etc.
			Hashtable args = new Hashtable();

			bool bShowAllAppsInTheQuickPickList = (this.BackupSettings.GetSettingStr("Behavior", "ShowUserAppsInQuickPickList", Boolean.FalseString) == Boolean.TrueString);
			args["task"] = Galvilix.DataClad.Providers.RuleTask.Modify;

			IMessageSinkController messageSinkController = EngineController.GetMessageSinkControllerById(messageSinkControllerId);
			if (messageSinkController == null)
				throw new GalvilixException("Failed to get the specified message sink controller");
			
			string instanceSettingFile = messageSinkController.PathToSettings();
			XMLSettings.Settings instanceSettings = new XMLSettings.Settings("", instanceSettingFile);
			string providerInstanceId = instanceSettings.GetSettingStr("Instance", "ID", null);
			args["provider_instance_id"] = providerInstanceId;
            string providerName = instanceSettings.GetSettingStr("Instance", "Name", null);
            args["provider_name"] = providerName;
			args["provider_instance_settings"] = instanceSettings;
			args["provider_instance_name"] = instanceSettings.GetSettingStr("Instance", "User Name", resourcesFormStrings.GetString("UnknownText.Text"));

			string defaultRuleID = instanceSettings.GetSettingStr("Instance", "DefaultRule", "D3426A11-4DA5-43bd-946B-B66F6907C30A");
			args["default_rule_id"] = defaultRuleID;

			string providerId = instanceSettings.GetSettingStr("Instance", "ID", null);
			ProcessingRulesHelper.ClearFilteredRuleCache();
			ProcessingRules rules = Galvilix.DataClad.ProcessingRulesHelper.FilterByProviderID(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, providerId, true);
			args["rules"] = rules;
			ulong freeSpace = messageSinkController.GetFreeSpace();
			ulong usedSpace = messageSinkController.GetUsedSpace();
			// Free space equal to UInt64.MaxValue sets the second SpaceInfo argument to false; any
			// other value sets it to true.
			Galvilix.DataClad.Utility.SpaceInfo spaceInfo = new Galvilix.DataClad.Utility.SpaceInfo(Galvilix.DataClad.Utility.ProviderDestinationStatus.Online, (freeSpace == UInt64.MaxValue) ? false : true, freeSpace, usedSpace, 0);
			args["space_info"] = spaceInfo;

			bool completeTransaction = false;
			// The provider name is compared case-insensitively with the literal shown. A match
			// runs the photo wizard and any other name runs the general wizard. Neither is given a
			// ProviderCreated handler.
			if(string.Compare((string)args["provider_name"], "Galvilix.Shutterfly", true) == 0)
				completeTransaction = ConfigWizard.RunConfigPhotoWizard(rules, args, null);
			else
				completeTransaction = ConfigWizard.RunConfigWizard(rules, args, false, bShowAllAppsInTheQuickPickList, null);

            if (completeTransaction)
		    {
                // All of this instance's rules are deleted before the edited set is added. Rules
                // removed in the wizard therefore do not survive, and FixupRules then drops any
                // duplicates left by the merge.
                Galvilix.BMU.Configuration.ConfigLogic.DeleteRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, (string)args["provider_instance_id"]);

            	ProcessingRulesHelper.AddRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, rules);
		        DBG.INFO("DoSelectFoldersFiles - fixing rules");
		        if (Galvilix.DataClad.ProcessingRulesManager.Instance.FixupRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules))
			        DBG.INFO("DoSelectFoldersFiles - duplicate rules detected and removed.");
			
		        Galvilix.DataClad.ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));
                // The Guid constructor throws when the instance file has no ID, because
                // providerInstanceId is null in that case.
                this.EngineController.ConfigMessageSink(new Guid(providerInstanceId));
            }
		}

        /// <summary>
        /// Does nothing when the event carries no id. Otherwise the engine configures the sink for
        /// that instance.
        /// </summary>
        private void configWizard_ProviderCreated(object sender, ProviderCreatedEventArgs e)
        {           
            if (e.ProviderInstanceID != null)
            {
                Guid providerInstanceId = new Guid(e.ProviderInstanceID);
                this.EngineController.ConfigMessageSink(providerInstanceId);
            }
        }

		#endregion

		private void mVerifyBackupsMenuItem_Click(object sender, System.EventArgs e)
		{
			DoVerifyBackups();
		}

		/// <summary>
		/// Any exception from verification is shown in a message box that includes the exception
		/// text, rather than propagated.
		/// </summary>
		public void DoVerifyBackups()
		{
			 Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			try
			{
				EngineController.VerifyAllMessageSinks();
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(this, String.Format(resourcesFormStrings.GetString("MessageBoxServiceErr.Text"), ex.Message));
			}
		}

		private void mRestartServiceMenuItem_Click(object sender, System.EventArgs e)
		{
			DoRestartService();
		}

		/// <summary>
		/// Returns true at once if the service is already stopped. Otherwise it asks it to stop and
		/// sleeps in 2-second steps while it reports StopPending, which blocks the calling thread.
		/// Any final status other than Stopped, or any exception, gives false.
		/// </summary>
		private bool DoStopService()
		{
			bool bOK = false;
			try
			{
				mBMUServiceController.Refresh();
				if (mBMUServiceController.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
					bOK =  true;
				else
				{
					mBMUServiceController.Stop() ;
					do
					{
						DBG.INFO("Waiting for Service to stop...");
						System.Threading.Thread.Sleep( 2000 ) ;
						mBMUServiceController.Refresh() ;
					}
					while( mBMUServiceController.Status == System.ServiceProcess.ServiceControllerStatus.StopPending);
					if( mBMUServiceController.Status == System.ServiceProcess.ServiceControllerStatus.Stopped )
					{
						bOK = true;
						DBG.INFO("Service stopped");
					}
					else
						DBG.ERROR("Failed to stop service");
				}
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}

			return bOK;
		}

		/// <summary>
		/// Mirrors DoStopService: it returns true at once if the service is running, otherwise
		/// starts it and polls every 2 seconds while it reports StartPending. The result is true
		/// only if it ends Running.
		/// </summary>
		private bool DoStartService()
		{
			bool bOK = false;
			try
			{
				mBMUServiceController.Refresh();
				if (mBMUServiceController.Status == System.ServiceProcess.ServiceControllerStatus.Running)
					bOK = true; 
				else
				{			
					DBG.INFO("Starting service");
					mBMUServiceController.Start() ;
					do
					{
						DBG.INFO("Waiting for Service to start...");
						System.Threading.Thread.Sleep( 2000 ) ;
						mBMUServiceController.Refresh() ;
					}
					while( mBMUServiceController.Status == System.ServiceProcess.ServiceControllerStatus.StartPending);
					if( mBMUServiceController.Status == System.ServiceProcess.ServiceControllerStatus.Running )
					{
						bOK = true;
						DBG.INFO("Service started");
					}
					else
						DBG.ERROR("Failed to start service");
				}
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}

			return bOK;
		}

		/// <summary>
		/// Starts the service only if the stop succeeded, so a failed stop skips the start. The
		/// main window shows its restarting state for the whole operation.
		/// </summary>
		public bool DoRestartService()
		{
			bool bOK = false;

            if( bInProcService )
                return true;

			Cursor.Current = Cursors.WaitCursor;

			if (mGartelixMain != null)
				mGartelixMain.SetRestarting(true);
			
			bOK = DoStopService();
			if (bOK)
				bOK = DoStartService();

			if (mGartelixMain != null)
				mGartelixMain.SetRestarting(false);
			
			Cursor.Current = Cursors.Default;

			return bOK;
		}

		/// <summary>
		/// When the feedback form is already open, it is only brought forward. Otherwise a new form
		/// gathers instance files, the rules file and today's UI and service logs. Each source is
		/// read in its own try, so one missing file does not stop the rest.
		/// </summary>
		public void DoSendFeedback()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			if (mFeedbackForm != null)
			{
				if (this.mFeedbackForm.WindowState == System.Windows.Forms.FormWindowState.Minimized)
					this.mFeedbackForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
            
				this.mFeedbackForm.Activate();
				this.mFeedbackForm.Show();
			}
			else
			{
				// The using disposes the form at the end of the block. The field is nulled
				// afterwards so the next call builds a new form.
				using (mFeedbackForm = new FeedbackForm())
				{
					SetOpenModalForm(mFeedbackForm, mSendFeedbackSelected);

					try
					{
						//load instance data
						string configDir = ConfigManager.Instance.PathToConfig("instances");
						string[] files = Directory.GetFiles(configDir, "*.xml");
						foreach (string filename in files)
						{
							using (StreamReader reader = new StreamReader(filename))
								mFeedbackForm.AddInfo("Instance " + Path.GetFileNameWithoutExtension(filename), reader.ReadToEnd());
						}
					}
					catch (Exception e)
					{
						DBG.ERROR(e.ToString());
					}

					try
					{
						//load processing rules
						using (StreamReader reader = new StreamReader(ProcessingRulesManager.PathToRules))
							mFeedbackForm.AddInfo("Processing Rules", reader.ReadToEnd());
					}
					catch (Exception e)
					{
						DBG.ERROR(e.ToString());
					}

					try
					{
						//add log data - could be looking at .0, .1, .2, etc, so we have to find the log for today's timestamp
						string tempLog = Path.GetTempFileName();
						// Each log is read through a temporary copy, which is deleted right after
						// reading.
						File.Copy(RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now), tempLog, true);
						using (StreamReader reader = new StreamReader(tempLog))
							mFeedbackForm.AddInfo("UI Log", reader.ReadToEnd());
						File.Delete(tempLog);

						tempLog = Path.GetTempFileName();
						File.Copy(RollingTextWriterTraceListener.CurrentLogFileName("GartelixService.exe.log", DateTime.Now), tempLog, true);
						using (StreamReader reader = new StreamReader(tempLog))
							mFeedbackForm.AddInfo("Service Log", reader.ReadToEnd());
						File.Delete(tempLog);
					}
					catch (Exception e)
					{
						DBG.ERROR(e.ToString());
					}

					try
					{
						DialogResult result = mFeedbackForm.ShowDialog();
						if (result == DialogResult.OK)
						{
							Cursor.Current = Cursors.WaitCursor;
							ErrorReport report = mFeedbackForm.Report;
							report.Submit();
							Cursor.Current = Cursors.Default;
							MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxTextFeedbackThanks.Text"), resourcesFormStrings.GetString("MessageBoxCaptionFeedbackThanks.Text"), MessageBoxButtons.OK, MessageBoxIcon.None);
						}
					}
					catch (Exception e)
					{
						// When submitting fails, the report is saved to a file named with the
						// app-data prefix, year, month and day, none of them zero-padded. Month 3
						// and day 7, for example, end the name in "-3-7.log".
						DateTime datetime = System.DateTime.Now;
						string filename = string.Format("{0}-{1}-{2}-{3}.log", ConfigManager.Instance.AppDataPath("Gartelix"), datetime.Year, datetime.Month, datetime.Day);
						if (System.IO.File.Exists(filename))
						{
							// filename already exists, so append a number
							int index = 1;
							// Tries suffixes .1 to .99 in turn. If all of them exist, the loop
							// ends with the .99 name still assigned, and CreateText overwrites
							// that file.
							for (; index < 100; index++)
							{
								filename = string.Format("{0}-{1}-{2}-{3}.{4}.log", ConfigManager.Instance.AppDataPath("Gartelix"), datetime.Year, datetime.Month, datetime.Day, index);
								if (!System.IO.File.Exists(filename))
								{
									break;
								}
							}
						}

						try
						{
							string feedbackLogFile = filename;
							using (StreamWriter writer = File.CreateText(feedbackLogFile))
							{
								writer.WriteLine("Feedback Error: " + e.Message);
								writer.WriteLine("");
								writer.WriteLine(mFeedbackForm.Report.ToString());
								writer.Flush();
								writer.Close();
					
								string compressedFilename = String.Empty;
								// The compressor returns a temporary file. It is moved to the log
								// name plus ".bzip", replacing any older file of that name, and
								// the plain log is then deleted.
								string compressedTempName = Kompressor.CompressFile(feedbackLogFile);
								try 
								{
									compressedFilename = feedbackLogFile + ".bzip";
									if (File.Exists(compressedFilename))
										File.Delete(compressedFilename);

									File.Move(compressedTempName, compressedFilename);
									File.Delete(feedbackLogFile);
								}
								catch
								{
									// The plain log is kept and named instead.
									compressedFilename = feedbackLogFile;
								}

								StringBuilder sb = new StringBuilder(); 
								// The resource text takes the saved file's path as {0} and a line
								// break as {1}.
								sb.AppendFormat(string.Format(resourcesFormStrings.GetString("FeedbackProblem.Text"), compressedFilename,"\n"));
								MessageBox.Show(sb.ToString(), resourcesFormStrings.GetString("MessageBoxFeedbackProblemCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show(string.Format(resourcesFormStrings.GetString("MessageBoxLogfileProblem.Text"), ex.Message), resourcesFormStrings.GetString("MessageBoxLogfileProblemCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}

				mFeedbackForm = null;
				this.ResetOpenModalForm(mFeedbackForm);
			}
		}

		private void mAutoDeleteMenuItem_Click(object sender, System.EventArgs e)
		{
			DoAutoDelete();
		}
		
		/// <summary>
		/// Only turning auto-delete on asks for confirmation, and Cancel leaves everything
		/// unchanged. After the toggle, the main window and the user settings are updated. When the
		/// option is now on, Cleanup runs at once on every destination's provider.
		/// </summary>
		public void DoAutoDelete()
		{
			DialogResult dlgResult = System.Windows.Forms.DialogResult.OK;
			if (!this.mAutoDeleteMenuItem.Checked)
			{
				dlgResult = MessageBox.Show(this, String.Format(resourcesFormStrings.GetString("AutoDeleteConfirmMsg.Text"), "\r\n"), resourcesFormStrings.GetString("AutoDeleteConfirmCaption.Text"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

				if (dlgResult == DialogResult.Cancel)
					return;
			}

			this.mAutoDeleteMenuItem.Checked = !this.mAutoDeleteMenuItem.Checked;
			
			if(mGartelixMain!= null)
				mGartelixMain.UpdateAutoDeleteCheck(mAutoDeleteMenuItem.Checked);

			mUserSettings.SaveSettingStr("Behavior", "AutoDelete", this.mAutoDeleteMenuItem.Checked.ToString());

			if (this.mAutoDeleteMenuItem.Checked)
			{
				IMessageSinkController[] mcs = mEngineController.EnumMessageSinkControllers();
				foreach (IMessageSinkController mc in mcs)
				{
					IBackupProvider backupProvider = (IBackupProvider) mc.GetProvider();
					backupProvider.Cleanup();
				}
			}
		}
		private void mRestoreFilesMenuItem_Click(object sender, System.EventArgs e)
		{
			DoRestore();
		}

		/// <summary>
		/// Passes a null job id, so the restore program is started with an empty job value.
		/// </summary>
		public void DoRestore()
		{
			string jobId = null;
			DoRestore(jobId);
		}

        /// <summary>
        /// DateTime.MaxValue means "now". Otherwise the whole days between the current UTC time and
        /// endTime, truncated toward zero, become text such as "3d" for a span of 3.7 days.
        /// JobActivity.FromString turns that text back into start and end times, overwriting both
        /// locals. The end time's ticks in lowercase hex become the job id.
        /// </summary>
        public void DoRestore( DateTime endTime )
        {
            string jobId = "now";
            if( endTime != DateTime.MaxValue )
            {
                DateTime startTime = DateTime.Now.ToUniversalTime();
                TimeSpan span = startTime.Subtract( endTime );
                StringBuilder sb = new StringBuilder();
                sb.Append( ((int)span.TotalDays).ToString() + "d" );
                JobActivity.FromString( sb.ToString(), out startTime, out endTime );
                jobId = endTime.Ticks.ToString("x");
            }

            DoRestore(jobId);
        }

		/// <summary>
		/// AssignHandle needs this form's window handle, so this must run after the handle exists;
		/// Load calls it last. The RSS file is also created once at startup, independent of any
		/// device arriving.
		/// </summary>
		private void DoDetectiPod()
		{
			mDeviceEventWatcher = new DeviceEventWatcher();
			mDeviceEventWatcher.Notify += new Galvilix.Interop.DeviceEventHandler(mDeviceEventWatcher_Notify);
			mDeviceEventWatcher.AssignHandle(this.Handle);
			Galvilix.Utility.RssFileMaker.CreateRssDummmyFile();
		}


		/// <summary>
		/// changes password either on a provider that is using a third party file system
		/// or on the resident provider that is using its own encrypted delta package
		/// </summary>
		/// <param name="messageSinkID"></param>
		public void DoChangePassword(System.Guid messageSinkID)
		{
			Galvilix.DataClad.IMessageSinkController msc = EngineController.GetMessageSinkControllerById(messageSinkID);
			Galvilix.DataClad.Providers.IProvider prov = msc.GetProvider();
			Galvilix.DataClad.UI.ChangePasswordDialog changePasswdForm = new Galvilix.DataClad.UI.ChangePasswordDialog();
			SetOpenModalForm(changePasswdForm, String.Empty);
			bool bDone = false;
			while (!bDone)
			{
				DialogResult dlgResult = changePasswdForm.ShowDialog();
				if (dlgResult == DialogResult.OK)
				{
					try
					{
						prov.ChangePassword(changePasswdForm.OldPassword.Text, changePasswdForm.NewPassword.Text);

						//write new password to instance xml file so it can be applied to any subsequently created instances (backup)
						string encryptedPasswd = Microsoft.Samples.DPAPI.DataProtection.ProtectData(changePasswdForm.NewPassword.Text, "Galvilix.BMU.Configuration", 5);
						XMLSettings.Settings settings = new XMLSettings.Settings("", msc.PathToSettings());
						settings.SaveSettingStr("ProviderSettings", "encryption_password", encryptedPasswd);
						bDone = true;
					}
					catch (Galvilix.Utility.PasswordException)
					{
						MessageBox.Show(changePasswdForm, resourcesFormStrings.GetString("BadPassword.Text"), resourcesFormStrings.GetString("BaddPasswordTitle.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					catch (Exception ex)
					{
						DBG.ERROR("BMUMonitorShell.DoChangePassword error: " + ex.ToString());
						MessageBox.Show(changePasswdForm, ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
					bDone = true;
			}

			changePasswdForm.Dispose();
			changePasswdForm = null;
			ResetOpenModalForm(changePasswdForm);
		}

		/// <summary>
		/// Runs until the rules manager reports the update done. For each instance file outside the
		/// install directory's excluded provider type, it adds any template rule whose id is
		/// missing from that provider's rules. When anything was added, the provider's rules in the
		/// global set are replaced and saved. The done flag is set only when at least one instance
		/// file exists.
		/// </summary>
		private void UpdateBackupRules()
		{
			if (ProcessingRulesManager.Instance.IsBackupRulesUpdated())
				return;

			string pathToFile = Galvilix.Utility.ConfigManager.Instance.AppDataPath("BackupRules.xml");
			if (System.IO.File.Exists(pathToFile))
			{
				try
				{
					string instanceDir = System.IO.Path.Combine(Galvilix.Utility.ConfigManager.Instance.InstallDir, "instances");
					string[] files = System.IO.Directory.GetFiles(instanceDir, "*.xml");
					if (files.Length > 0)
					{
						foreach (string filename in files)
						{
							XMLSettings.Settings instanceSettings = new XMLSettings.Settings("Gartelix", filename);
							string providerName = instanceSettings.GetSettingStr("Instance", "Name", string.Empty);
							string providerId = instanceSettings.GetSettingStr("Instance", "ID", string.Empty);
							string providerInstanceName = instanceSettings.GetSettingStr("Instance", "User Name", string.Empty);
							string providerTypeId = instanceSettings.GetSettingStr("Instance", "ProviderTypeID", string.Empty);
							if (providerName != null && providerId != null && providerTypeId != null)
							{
								if (String.Compare(providerTypeId, "D9387612-7FC1-46EB-908B-C61EFFE1AC82", true) == 0)
								{
									continue;
								}
							

								ProcessingRules newRules = new Galvilix.DataClad.DataAccess.ProcessingRules();
	
								StringBuilder sbFilename = new StringBuilder();
								sbFilename.AppendFormat("config\\{0}.DefaultRules.xml", providerName);
								bool bUpdatedRules = false;
								string pathToProviderRules = Galvilix.Utility.ConfigManager.Instance.PathToConfig(sbFilename.ToString());
								// A provider named X uses the file config\X.DefaultRules.xml when
								// it exists, and the generic config\DefaultRules.xml otherwise.
								if (!System.IO.File.Exists(pathToProviderRules))
									pathToProviderRules = Galvilix.Utility.ConfigManager.Instance.PathToConfig("config\\DefaultRules.xml");
                                newRules.ReadXml(pathToProviderRules);

								Galvilix.DataClad.ProcessingRulesHelper.ClearFilteredRuleCache();
                                ProcessingRules existingRules = Galvilix.DataClad.ProcessingRulesHelper.FilterByProviderID(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, providerId, true);
                                foreach (ProcessingRules.ProcessingRuleRow pr in newRules.ProcessingRule)
								{
								   // Only rule ids missing from the existing set are added; rules
								   // already present keep their current content. An
								   // ArgumentException from one rule is logged and the remaining
								   // rules are still processed.
								   if (!Galvilix.DataClad.ProcessingRulesHelper.IsRuleItemExist(existingRules, pr.ID))
								   {
									   bUpdatedRules = true;
									   try
									   {
									       string literalPath = Galvilix.Utility.SpecialPaths.GetSpecialPath(ProcessingRulesHelper.GetLiteralPathForRow(pr));
										   DBG.VERBOSE(String.Format("ProcessingRule ID: {0}\nDescription: {1}\nAction: {2}\nProviderID: {3}\nApplicationID: {4}\nPath(s):", pr.ID, pr.Description, pr.Action, pr.ProviderID, pr.IsApplicationIDNull() ? null : pr.ApplicationID));
										foreach (ProcessingRules.PathRow path in pr.GetPathRows())
											DBG.VERBOSE("\t" + path.Path_text);

										string[] filters = ProcessingRulesHelper.GetFilters(pr);
										// add it to the rules
										if (pr.IsApplicationIDNull())
									       ProcessingRulesHelper.AddRuleWithFilters(existingRules, new Guid(pr.ID), false, false, ConfigurationSettings.AppSettings["RuleType"], pr.Description, pr.Action, new Guid(providerId), ProcessingRulesHelper.GetPathsForRule(pr)); 
										else
										   ProcessingRulesHelper.AddRuleWithApplicationID(existingRules, new Guid(pr.ID), false, false, ConfigurationSettings.AppSettings["RuleType"], pr.Description, pr.Action, new Guid(providerId), ProcessingRulesHelper.GetPathsForRule(pr), new Guid(pr.ApplicationID)); 
									   }
									   catch (ArgumentException e)
									   {
										   DBG.ERROR(e.ToString());
									   }
								   }
								}

								if (bUpdatedRules)
								{
									ConfigLogic.DeleteRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, providerId);
									ProcessingRulesHelper.AddRules(Galvilix.DataClad.ProcessingRulesManager.Instance.Rules, existingRules);
									ProcessingRulesManager.Instance.SafeSave(ConfigManager.Instance.AppDataPath("BackupRules.xml"));
								}
							}
						}

						Galvilix.DataClad.ProcessingRulesManager.Instance.SetBackupRulesUpdated();
					}
					else
						DBG.INFO("No provider instances found");
				}
				catch (Exception e)
				{
					DBG.ERROR(e.ToString());
				}
			}
		}

		/// <summary>
		/// Acts only on arrival events for drives reported as removable or local. Those events are
		/// forwarded to the engine. When OLUtility.IsIPod recognizes the drive, the dummy RSS file
		/// is recreated as well.
		/// </summary>
		private void mDeviceEventWatcher_Notify(object o, Galvilix.Interop.DeviceEventArgs a)
		{
			if ((Galvilix.Interop.WindowsMessage) a.Event == Galvilix.Interop.WindowsMessage.DBT_DEVICEARRIVAL)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("{0}:\\", a.DriveLetter);
				Galvilix.Utility.DriveInfo info = new Galvilix.Utility.DriveInfo(sb.ToString());

				if(info.DriveType == Galvilix.Utility.DriveInfo.DeviceType.Removable || info.DriveType == Galvilix.Utility.DriveInfo.DeviceType.Local)
				{
					DBG.INFO("Device Arrived: " + sb.ToString());
					EngineController.HandleDeviceEvent(a);
					//A device insertion may indicate an iPod insertion. If there is an 
					//iPod device detected return true and simply create an rss file.
					if(Galvilix.Utility.OLUtility.IsIPod(info.Name))
					{
						DBG.VERBOSE("iPod has arrival.");
						Galvilix.Utility.RssFileMaker.CreateRssDummmyFile();					

					}
				}
			}
		}

        /// <summary>
        /// Builds a GET request with a UTC timestamp in "MM/dd/yyyy HH:mm:ss" form and the three
        /// flags as "TRUE" or "FALSE". It waits up to 10 seconds and returns true only on HTTP 200.
        /// GetResponse throws for error statuses and timeouts, and the catch logs those and returns
        /// false.
        /// </summary>
        private bool SendEmailCompanyInfo(string SerialNumber, string Email, bool PersonalUse, bool BusinessUse, bool Updates)
        {
            bool bSuccess = false;

            string mURL = "http://www.vendor.example/php/register2.php?date_time={0}&serial_number={1}&email_address={2}&personal_use={3}&business_use={4}&updates={5}"; 
           
            string URL = string.Format(mURL, 
                DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss"), 
                SerialNumber,
                Email,
                PersonalUse.ToString().ToUpper(),
                BusinessUse.ToString().ToUpper(),
                Updates.ToString().ToUpper());

            DBG.INFO("BMUMonitorShell.SendEmailCompanyInfo.mURL: " + mURL);
           
            try
            {
                System.Net.HttpWebRequest hwr = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(URL);
                hwr.Timeout = 10000;
                using (System.Net.HttpWebResponse hwrs = (System.Net.HttpWebResponse) hwr.GetResponse())
                {
                    if(hwrs.StatusCode == System.Net.HttpStatusCode.OK)
                        bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                DBG.ERROR("BMUMonitorShell.SendEmailCompanyInfo: " + ex.Message);
            }

            return bSuccess;
        }

		public bool DoRegister()
		{
			return ShowRegisterEmailForm();
		}

		/// <summary>
		/// When the form is already open, it is brought forward and the method returns false.
		/// Otherwise it runs modally, and on OK the serial is saved to the settings and to
		/// ConfigManager. With a network present, the details are sent and the welcome page opens.
		/// The result comes from CheckRegistration even after Cancel, so an already valid stored
		/// key still returns true.
		/// </summary>
		public bool ShowRegisterEmailForm()
		{
			if (mRegisterEmailForm != null)
			{
				if (this.mRegisterEmailForm.WindowState == System.Windows.Forms.FormWindowState.Minimized)
					this.mRegisterEmailForm.WindowState = System.Windows.Forms.FormWindowState.Normal;

				this.mRegisterEmailForm.Activate();
				this.mRegisterEmailForm.Show();
				return false;
			}
			else
			{
				bool bRegOrClose = false;
				string pubKey = mBackupSettings.GetSettingStr("eSellerate", "pubKey", String.Empty);

				using (mRegisterEmailForm = new RegisterEmailForm(pubKey))
				{
					SetOpenModalForm(mRegisterEmailForm, mRegisterSelected);
					DialogResult dlgResult = mRegisterEmailForm.ShowDialog();
					if (dlgResult == DialogResult.OK)
					{
						try
						{
							mBackupSettings.SaveSettingStr("eSellerate", "SerialNumber", mRegisterEmailForm.SerialNumber);
							ConfigManager.Instance.ProductKey = mRegisterEmailForm.SerialNumber;

							if (SystemInformation.Network)
							{
								SendEmailCompanyInfo(mRegisterEmailForm.SerialNumber, mRegisterEmailForm.Email, mRegisterEmailForm.PersonalUseChecked, mRegisterEmailForm.BusinessUseChecked, mRegisterEmailForm.UpdateChecked);

								// Added newmember LANG codes for translations
								string URL = "http://www.vendor.example/newmember";
								string culture = ConfigurationSettings.AppSettings["CurrentUICulture"];
								if( culture != "en-US")
								{
									// For a culture such as de-DE and a seller id of 123, the page
									// name becomes the base followed by "/de-DE_123.htm". With
									// en-US and no seller id, the base is used unchanged.
									URL = URL +"/" + culture; 
								}

								string eSellerId = mBackupSettings.GetSettingStr("eSellerate", "eSellerId", String.Empty);
								if (eSellerId != null && eSellerId.Length > 0)
									URL = URL + "_" + eSellerId + ".htm";

								InternetBrowser.LaunchBrowser(URL);
							}
						}
						catch (Exception ex)
						{
							DBG.ERROR(ex.ToString());
						}
					}

					bRegOrClose = CheckRegistration();
				}
				mRegisterEmailForm = null;
				ResetOpenModalForm(mRegisterEmailForm);
				return bRegOrClose;
			}
		}

		/// <summary>
		/// Validates the stored key only when a purchase completed. Otherwise it returns false
		/// without checking.
		/// </summary>
		public bool DoPurchase()
		{
			if (this.Purchase())
				return this.CheckRegistration();
			else
				return false;
		}

		/// <summary>
		/// FindWindow returns 0 when no window has that title. SetForegroundWindow then simply
		/// fails, and any exception is swallowed.
		/// </summary>
		public void ShowPurchaseForm()
		{
            try
            {
                uint hWnd = FindWindow(null, mPurchaseWindowTitle);
                SetForegroundWindow(hWnd);
            }
            catch
            {
            }
		}

	
		private bool bShowEvalForm = false;
		private EvalForm mEvalForm;
			
		/// <summary>
		/// If an evaluation form already exists, it only receives focus. Otherwise a new one is
		/// shown modally with label texts chosen by whether the trial has expired. When it closes,
		/// the field, the modal registration and bShowEvalForm are all cleared.
		/// </summary>
		public void ShowEvalForm()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			if (mEvalForm != null)
				mEvalForm.Focus();
			else
			{
				mEvalForm = new EvalForm(this);
				SetOpenModalForm(mEvalForm, mEvalFormSelected);

				if (Galvilix.Utility.TimeBomb.Expired(ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]))
				{
					mEvalForm.SetLabel1(resourcesFormStrings.GetString("EvalExpired.Text"), true);
					mEvalForm.SetLabel2(resourcesFormStrings.GetString("TrackFiles.Text"), false);
					mEvalForm.SetCenterButton(resourcesFormStrings.GetString("ViewPendingFiles.Text"));
				}
				else
				{
					mEvalForm.SetLabel1(resourcesFormStrings.GetString("HaveSerialNo.Text"), false);
					mEvalForm.SetLabel2(resourcesFormStrings.GetString("DoNotHaveSerialNo.Text"), false);
					mEvalForm.SetCenterButton(resourcesFormStrings.GetString("UseTrialVersion.Text"));
				}

				mEvalForm.ShowDialog();
				mEvalForm = null;
				ResetOpenModalForm(mEvalForm);
				bShowEvalForm = false;
			}
		}

		// The expired-trial alert was put off: the trial reminder (the expired balloon) comes back in five minutes.
		public void DoRemindLater()
		{
			// The timer belongs to components, so it is released with the form if it never fires.
			System.Windows.Forms.Timer reminder = new System.Windows.Forms.Timer(components);
			reminder.Interval = 300000;
			reminder.Tick += new EventHandler(reminder_Tick);
			reminder.Start();
		}

		/// <summary>
		/// Disposing the sender stops the timer, so each DoRemindLater call produces exactly one
		/// reminder.
		/// </summary>
		private void reminder_Tick(object sender, EventArgs e)
		{
			((System.Windows.Forms.Timer)sender).Dispose();
			NotifyIfExpired();
		}

		// Opens the error log of the first plan that has file errors, as the plan panel's error link does.
		public void ShowFirstErrorLog()
		{
			// Opens the log of the first controller in enumeration order that reports more than
			// zero file errors. When no controller has errors, nothing opens.
			foreach (IMessageSinkController controller in EngineController.EnumMessageSinkControllers())
			{
				if (controller.GetFileErrorCount() > 0)
				{
					ErrorLogDlg logDlg = new ErrorLogDlg(this, controller.GetMessageSinkId().ToString(), controller.GetName());
					SetOpenModalForm(logDlg, String.Empty);
					logDlg.ShowDialog();
					ResetOpenModalForm(logDlg);
					return;
				}
			}
		}

		/// <summary>
		/// Replaces the registry trial with a 36500-day one and checks it again. If the check still
		/// reports expiry, it throws, and the exception reaches callers of UpdateRegisterControl,
		/// including CheckRegistration during Load.
		/// </summary>
		private void DefuseTimeBomb()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			
			// if it has been 36500 days (100 years), set to stop expiring.
			Galvilix.Utility.TimeBomb.CreateRegistryTimeBomb(ConfigurationSettings.AppSettings["Gartelix.RegistryBase"], 36500);

			if (Galvilix.Utility.TimeBomb.Expired(ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]))
				throw new ApplicationException(resourcesFormStrings.GetString("GartelixRegisterFailed.Text"));
		}

		#region window procedure
        /// <summary>
        /// Windows messages used for the purposes of signalling this application.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            if (m.Msg == sQuitGartelixMessage)
                Application.Exit();
            else if (m.Msg == sConfigureDriveMessage)
            {
                if (m.WParam.ToInt32()  == 1)
                {
                    bool foundDalvetiaProvider = false;
                    // The low bits of LParam are read as a character; for example, 69 gives 'E'.
                    char driveLetter = (char)m.LParam.ToInt32();
                    IMessageSinkController[] controllers = this.EngineController.EnumMessageSinkControllers();
                    if (controllers != null)
                    {
                        foreach (IMessageSinkController controller in controllers)
                        {
                            XMLSettings.Settings instanceSettings = new XMLSettings.Settings("", controller.PathToSettings());
					        string dest = instanceSettings.GetSettingStr("ProviderSettings", "dest", String.Empty);
                            // Compares the start of each destination's "dest" setting to the
                            // letter, ignoring case, so "e:\backup" matches 'E'. Any match opens
                            // the monitor; no match starts ConfigDrive for that drive.
                            if (dest.ToLower().StartsWith(driveLetter.ToString().ToLower()))
                                foundDalvetiaProvider = true;
                        }
                    }

                    if (foundDalvetiaProvider)
                        ShowBackupMonitor();
                    else
                        ConfigDrive((char)m.LParam.ToInt32());
                }
                else if (m.WParam.ToInt32() == 2)
                {
			        string URL = "http://store.vendor.example";
			        string culture = ConfigurationSettings.AppSettings["CurrentUICulture"];
			        if( culture != "en-US")
			        {
				        URL = URL +"/" + culture; 
			        }
			        
			        InternetBrowser.LaunchBrowser(URL);
                }
            }
            else
                base.DefWndProc(ref m);
        }

		private void DisableAllModalMenuOptions()
		{
			this.mAboutMenuItem.Enabled = false;
		}

		private void EnableAllModalMenuOptions()
		{
			this.mAboutMenuItem.Enabled = true;
		}

		/// <summary>
		/// Disables About while any marker is set, so About cannot open on top of another dialog.
		/// An empty marker enables it again.
		/// </summary>
		private void mMenu_Popup(object sender, System.EventArgs e)
		{
			if ( mSelectedItem != String.Empty)
				DisableAllModalMenuOptions();
			else
				EnableAllModalMenuOptions();
		}
		#endregion

		#region Private Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BMUMonitorShell));
			this.mMenu = new System.Windows.Forms.ContextMenu();
			this.mAboutMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mRestartServiceMenuItem = new System.Windows.Forms.MenuItem();
			this.mRestoreFilesMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.mShowAlertsMenuItem = new System.Windows.Forms.MenuItem();
			this.mAutoDeleteMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mOpenManagerMenuItem = new System.Windows.Forms.MenuItem();
			this.mExitMenuItem = new System.Windows.Forms.MenuItem();
			this.mSysTrayIconImageList = new System.Windows.Forms.ImageList(this.components);
			this.mBMUServiceController = new System.ServiceProcess.ServiceController();
			this.mUpdateTimer = new System.Windows.Forms.Timer(this.components);
			this.mSuspendBackupsMenuItem = new System.Windows.Forms.MenuItem();
			// 
			// mMenu
			// 
			this.mMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.mAboutMenuItem,
																				  this.menuItem1,
																				  this.mRestartServiceMenuItem,
																				  this.mRestoreFilesMenuItem,
																				  this.menuItem9,
																				  this.mShowAlertsMenuItem,
																				  this.mAutoDeleteMenuItem,
																				  this.mSuspendBackupsMenuItem,
																				  this.menuItem2,
																				  this.mOpenManagerMenuItem,
																				  this.mExitMenuItem});
			this.mMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mMenu.RightToLeft")));
			this.mMenu.Popup += new System.EventHandler(this.mMenu_Popup);
			// 
			// mAboutMenuItem
			// 
			this.mAboutMenuItem.Enabled = ((bool)(resources.GetObject("mAboutMenuItem.Enabled")));
			this.mAboutMenuItem.Index = 0;
			this.mAboutMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mAboutMenuItem.Shortcut")));
			this.mAboutMenuItem.ShowShortcut = ((bool)(resources.GetObject("mAboutMenuItem.ShowShortcut")));
			this.mAboutMenuItem.Text = resources.GetString("mAboutMenuItem.Text");
			this.mAboutMenuItem.Visible = ((bool)(resources.GetObject("mAboutMenuItem.Visible")));
			this.mAboutMenuItem.Click += new System.EventHandler(this.mAboutMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
			this.menuItem1.Index = 1;
			this.menuItem1.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem1.Shortcut")));
			this.menuItem1.ShowShortcut = ((bool)(resources.GetObject("menuItem1.ShowShortcut")));
			this.menuItem1.Text = resources.GetString("menuItem1.Text");
			this.menuItem1.Visible = ((bool)(resources.GetObject("menuItem1.Visible")));
			// 
			// mRestartServiceMenuItem
			// 
			this.mRestartServiceMenuItem.Enabled = ((bool)(resources.GetObject("mRestartServiceMenuItem.Enabled")));
			this.mRestartServiceMenuItem.Index = 2;
			this.mRestartServiceMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mRestartServiceMenuItem.Shortcut")));
			this.mRestartServiceMenuItem.ShowShortcut = ((bool)(resources.GetObject("mRestartServiceMenuItem.ShowShortcut")));
			this.mRestartServiceMenuItem.Text = resources.GetString("mRestartServiceMenuItem.Text");
			this.mRestartServiceMenuItem.Visible = ((bool)(resources.GetObject("mRestartServiceMenuItem.Visible")));
			this.mRestartServiceMenuItem.Click += new System.EventHandler(this.mRestartServiceMenuItem_Click);
			// 
			// mRestoreFilesMenuItem
			// 
			this.mRestoreFilesMenuItem.Enabled = ((bool)(resources.GetObject("mRestoreFilesMenuItem.Enabled")));
			this.mRestoreFilesMenuItem.Index = 3;
			this.mRestoreFilesMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mRestoreFilesMenuItem.Shortcut")));
			this.mRestoreFilesMenuItem.ShowShortcut = ((bool)(resources.GetObject("mRestoreFilesMenuItem.ShowShortcut")));
			this.mRestoreFilesMenuItem.Text = resources.GetString("mRestoreFilesMenuItem.Text");
			this.mRestoreFilesMenuItem.Visible = ((bool)(resources.GetObject("mRestoreFilesMenuItem.Visible")));
			this.mRestoreFilesMenuItem.Click += new System.EventHandler(this.mRestoreFilesMenuItem_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Enabled = ((bool)(resources.GetObject("menuItem9.Enabled")));
			this.menuItem9.Index = 4;
			this.menuItem9.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem9.Shortcut")));
			this.menuItem9.ShowShortcut = ((bool)(resources.GetObject("menuItem9.ShowShortcut")));
			this.menuItem9.Text = resources.GetString("menuItem9.Text");
			this.menuItem9.Visible = ((bool)(resources.GetObject("menuItem9.Visible")));
			// 
			// mShowAlertsMenuItem
			// 
			this.mShowAlertsMenuItem.Checked = true;
			this.mShowAlertsMenuItem.Enabled = ((bool)(resources.GetObject("mShowAlertsMenuItem.Enabled")));
			this.mShowAlertsMenuItem.Index = 5;
			this.mShowAlertsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mShowAlertsMenuItem.Shortcut")));
			this.mShowAlertsMenuItem.ShowShortcut = ((bool)(resources.GetObject("mShowAlertsMenuItem.ShowShortcut")));
			this.mShowAlertsMenuItem.Text = resources.GetString("mShowAlertsMenuItem.Text");
			this.mShowAlertsMenuItem.Visible = ((bool)(resources.GetObject("mShowAlertsMenuItem.Visible")));
			this.mShowAlertsMenuItem.Click += new System.EventHandler(this.mShowAlertsMenuItem_Click);
			// 
			// mAutoDeleteMenuItem
			// 
			this.mAutoDeleteMenuItem.Enabled = ((bool)(resources.GetObject("mAutoDeleteMenuItem.Enabled")));
			this.mAutoDeleteMenuItem.Index = 6;
			this.mAutoDeleteMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mAutoDeleteMenuItem.Shortcut")));
			this.mAutoDeleteMenuItem.ShowShortcut = ((bool)(resources.GetObject("mAutoDeleteMenuItem.ShowShortcut")));
			this.mAutoDeleteMenuItem.Text = resources.GetString("mAutoDeleteMenuItem.Text");
			this.mAutoDeleteMenuItem.Visible = ((bool)(resources.GetObject("mAutoDeleteMenuItem.Visible")));
			this.mAutoDeleteMenuItem.Click += new System.EventHandler(this.mAutoDeleteMenuItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.Index = 8;
			this.menuItem2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem2.Shortcut")));
			this.menuItem2.ShowShortcut = ((bool)(resources.GetObject("menuItem2.ShowShortcut")));
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			this.menuItem2.Visible = ((bool)(resources.GetObject("menuItem2.Visible")));
			// 
			// mOpenManagerMenuItem
			// 
			this.mOpenManagerMenuItem.DefaultItem = true;
			this.mOpenManagerMenuItem.Enabled = ((bool)(resources.GetObject("mOpenManagerMenuItem.Enabled")));
			this.mOpenManagerMenuItem.Index = 9;
			this.mOpenManagerMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mOpenManagerMenuItem.Shortcut")));
			this.mOpenManagerMenuItem.ShowShortcut = ((bool)(resources.GetObject("mOpenManagerMenuItem.ShowShortcut")));
			this.mOpenManagerMenuItem.Text = resources.GetString("mOpenManagerMenuItem.Text");
			this.mOpenManagerMenuItem.Visible = ((bool)(resources.GetObject("mOpenManagerMenuItem.Visible")));
			this.mOpenManagerMenuItem.Click += new System.EventHandler(this.mOpenManagerMenuItem_Click);
			// 
			// mExitMenuItem
			// 
			this.mExitMenuItem.Enabled = ((bool)(resources.GetObject("mExitMenuItem.Enabled")));
			this.mExitMenuItem.Index = 10;
			this.mExitMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mExitMenuItem.Shortcut")));
			this.mExitMenuItem.ShowShortcut = ((bool)(resources.GetObject("mExitMenuItem.ShowShortcut")));
			this.mExitMenuItem.Text = resources.GetString("mExitMenuItem.Text");
			this.mExitMenuItem.Visible = ((bool)(resources.GetObject("mExitMenuItem.Visible")));
			this.mExitMenuItem.Click += new System.EventHandler(this.mExitMenuItem_Click);
			// 
			// mSysTrayIconImageList
			// 
			this.mSysTrayIconImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.mSysTrayIconImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("mSysTrayIconImageList.ImageSize")));
			this.mSysTrayIconImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mBMUServiceController
			// 
			try
			{
				this.mBMUServiceController.ServiceName = "BMUService";
			}
			catch (NotImplementedException e)
			{
				DBG.ERROR("No service manager: " + e.Message);
			}
			// 
			// mSuspendBackupsMenuItem
			// 
			this.mSuspendBackupsMenuItem.Enabled = ((bool)(resources.GetObject("mSuspendBackupsMenuItem.Enabled")));
			this.mSuspendBackupsMenuItem.Index = 7;
			this.mSuspendBackupsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("mSuspendBackupsMenuItem.Shortcut")));
			this.mSuspendBackupsMenuItem.ShowShortcut = ((bool)(resources.GetObject("mSuspendBackupsMenuItem.ShowShortcut")));
			this.mSuspendBackupsMenuItem.Text = resources.GetString("mSuspendBackupsMenuItem.Text");
			this.mSuspendBackupsMenuItem.Visible = ((bool)(resources.GetObject("mSuspendBackupsMenuItem.Visible")));
			this.mSuspendBackupsMenuItem.Click += new System.EventHandler(this.mSuspendBackupsMenuItem_Click);
			// 
			// BMUMonitorShell
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CausesValidation = false;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "BMUMonitorShell";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.Load += new System.EventHandler(this.BMUMonitorShell_Load);

		}
		#endregion
		#endregion

		#region Event Handlers

		/// <summary>
		/// New destinations get the same two event handlers that AttachToBackupController attaches
		/// to the destinations present at startup.
		/// </summary>
		private void mEngineController_OnMessageSinkAdded(object sender, MessageSinksChangedEventArgs args)
		{
			IMessageSinkController controller = mEngineController.GetMessageSinkControllerById(args.MessageSinkId);
			AddMessageSinkController(controller);
		}

		private void AddMessageSinkController(IMessageSinkController controller)
		{	
			controller.OnProcessingFinish +=new ProcessingEventHandler(this.MessageSinkController_OnProcessingFinish);
			controller.OnNotifyUser += new MessageSinkControllerNotifyUserHandler(MessageSinkController_OnNotifyUser);
		
		}

		/// <summary>
		/// A success posts a "sent to" message and a skip is only logged. Any other result code
		/// posts a failure message. Both posts go through BeginInvoke to ActivityMessage, which
		/// feeds the desktop alert.
		/// </summary>
		private void MessageSinkController_OnProcessingFinish(object sender, ProcessingEventArgs args)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			IMessageSinkController msc = (IMessageSinkController) sender;
			if (args.Result == ResultCode.Success)
			{
				StringBuilder msg = new StringBuilder();
                msg.AppendFormat(resourcesFormStrings.GetString("SentTo.Text"), Path.GetFileName(args.File), msc.GetName());
                
                object[] argumentList = { msg.ToString() };
                DBG.VERBOSE(msg.ToString());
				BeginInvoke(this.mDelegateActivityMessage, argumentList);
			}
            else if( args.Result == ResultCode.Skipped )
            {
                DBG.VERBOSE( "Nothing to do for " + Path.GetFileName(args.File));
            }
            else
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendFormat(resourcesFormStrings.GetString("BackUpFailed.Text"),Path.GetFileName(args.File), msc.GetName());
                
                object[] argumentList = { msg.ToString() };
                DBG.VERBOSE(msg.ToString());
                BeginInvoke(this.mDelegateActivityMessage, argumentList);
            }
		}
	
		/// <summary>
		/// dwTime is the tick count of the last input. The wall-clock time is set only when that
		/// tick changes, so the recorded time is when this poll first noticed new input, up to one
		/// timer interval late. A failed call only logs a warning.
		/// </summary>
		private void CheckForUserInput()
		{

			if (User32.GetLastInputInfo(out mLastUserInputInfo))
			{
				if (mLastUserInputInfo.dwTime != mLastUserActivityTickCount)
				{
					mLastUserActivityTickCount = mLastUserInputInfo.dwTime;
					mLastUserActivity = DateTime.Now;
				}
			}
			else
				Galvilix.Utility.DBG.WARNING("User32.GetLastInputInfo failed");


		}

		/// <summary>
		/// When back-off is on, input is polled first so UpdateStatus computes with fresh activity.
		/// The status update is posted with BeginInvoke, and InvalidOperationException is ignored,
		/// for example once the window handle is gone.
		/// </summary>
		private void mIconAnimator_Tick(object sender, System.EventArgs e)
		{
            if( mEnableBackoff )
                CheckForUserInput();
			try
			{
				this.BeginInvoke(this.mDelegateStatusChanged);
			}
			catch (InvalidOperationException){}
		}

		/// <summary>
		/// The build type string picks the welcome page or the monitor. ObjectDisposedException
		/// from a disposed form is logged rather than thrown from the click.
		/// </summary>
		private void mNotifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				if (VersionInfo.GetBuildType() == "ixtanix")
					ShowBMUWelcomePage();
				else
					ShowBackupMonitor();
			}
			catch (ObjectDisposedException ode)
			{
				DBG.ERROR(ode.ToString());
			}
		}

		private void mOpenManagerMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (VersionInfo.GetBuildType() == "ixtanix")
					ShowBMUWelcomePage();
				else
					ShowBackupMonitor();
			}
			catch (ObjectDisposedException ode)
			{
				DBG.ERROR(ode.ToString());
			}
		}

		private void mSuspendBackupsMenuItem_Click(object sender, System.EventArgs e)
		{
			DoSuspendOrResumeBackups();
		}

		/// <summary>
		/// Uses the menu checkmark as the pause state. UpdateSystemTrayIcon checks it only when the
		/// status is Paused, so the action follows the last status shown.
		/// </summary>
		public void DoSuspendOrResumeBackups()
		{
			if (!this.mSuspendBackupsMenuItem.Checked)
				DoSuspendBackups();
			else
				DoResumeBackups();
		}

		private void mExitMenuItem_Click(object sender, System.EventArgs e)
		{
			DoExit();
		}

		/// <summary>
		/// After confirmation, a hosted in-process service is stopped through DoOnStop. Otherwise
		/// the installed service is stopped with DoStopService, which blocks, before the
		/// application exits. Exiting therefore also stops backups.
		/// </summary>
		public void DoExit()
		{
            DialogResult result = MessageBox.Show(this, String.Format(resourcesFormStrings.GetString("ConfirmExitMessage.Text"), "\r\n\r\n"), resourcesFormStrings.GetString("ConfirmExitCaption.Text"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			if (result == DialogResult.OK)
			{
				DBG.INFO("Exit Menu item selected.  Exiting...");
                if (mBMUService != null)
                    mBMUService.DoOnStop();
                else
                    DoStopService();
				Application.Exit();
			}
		}

		public void DoClose()
		{
				if (mGartelixMain != null)
					mGartelixMain.Close();
				ShowCloseWindowMessage();
		}

		public void ShowCloseWindowMessage()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			string message = resourcesFormStrings.GetString("CloseWindowMessage.Text");
			string caption = resourcesFormStrings.GetString("CloseWindowCaption.Text");

			NotifyIcon.ShowBalloon(caption, String.Format(message, "\r\r"), NotifyIconEx.NotifyInfoFlags.Info, 10000, Guid.Empty);
		}
	
		private void mShowAlertsMenuItem_Click(object sender, System.EventArgs e)
		{
            DoShowAlerts();
		}

        /// <summary>
        /// Toggles the checkmark, mirrors it to the main window and saves it. Then the alert window
        /// is created or disposed to match. The field is nulled after disposal so
        /// CreateDesktopAlertWindow's assertion holds the next time it runs.
        /// </summary>
        public void DoShowAlerts()
        {
            this.mShowAlertsMenuItem.Checked = !this.mShowAlertsMenuItem.Checked;

            if (mGartelixMain != null)
                mGartelixMain.UpdateShowAlertsCheck(mShowAlertsMenuItem.Checked);

            mUserSettings.SaveSettingStr("Behavior", "ShowDesktopAlerts", this.mShowAlertsMenuItem.Checked.ToString());

            if (this.mShowAlertsMenuItem.Checked)
            {
                if (mDesktopAlert == null)
                    CreateDesktopAlertWindow();
            }
            else
            {
                if (mDesktopAlert != null)
                {
                    mDesktopAlert.Dispose();
                    mDesktopAlert = null;
                }
            }
        }


		private void mHelpMenuItem_Click(object sender, System.EventArgs e)
		{
			DoHelp();
		}

		public void DoHelp()
		{
			CheapHelp.ShowHelp(Galvilix.Utility.ConfigManager.Instance.PathToConfig("docs\\"+CheapHelp.GetHelpFileName()));
		}

		/// <summary>
		/// When the user closes the alert window, alerts are switched off persistently: the menu
		/// item, the main window and the saved setting are all updated.
		/// </summary>
		private void mDesktopAlert_Closed(object sender, System.EventArgs e)
		{
			mShowAlertsMenuItem.Checked = false;
			
			if(mGartelixMain != null)
				mGartelixMain.UpdateShowAlertsCheck(false);

			mUserSettings.SaveSettingStr("Behavior", "ShowDesktopAlerts", false.ToString());

			Trace.Assert(mDesktopAlert != null);
			mDesktopAlert.Dispose();
			mDesktopAlert = null;
		}

		/// <summary>
		/// Nulling the field makes the next ShowBMUWelcomePage build a new page instead of using a
		/// closed one.
		/// </summary>
		private void mWelcomePage_Closed(object sender, System.EventArgs e)
		{
			//need to free up window reference here
			mWelcomePage = null;
			Galvilix.Interop.Shell32.FlushMemory();
		}

		/// <summary>
		/// Nulling the field makes DoDesktopAlert, UpdateStatus and the other checks treat the main
		/// window as absent, and makes ShowBackupMonitor build a new one.
		/// </summary>
		private void mGartelixMain_Closed(object sender, System.EventArgs e)
		{
			//need to free up window reference here
			mGartelixMain = null;
			Galvilix.Interop.Shell32.FlushMemory();
		}

		/// <summary>
		/// The order matters. Settings come before alerts and the tray icon, which read them. The
		/// tray icon comes before remoting, whose failure path shows a balloon. Delegates come
		/// before attaching, whose events post to them, and attaching sets mStoppedService before
		/// DoStartUpTasks reads it. The timer is started and UpdateStatus called once so the icon
		/// does not wait a full second.
		/// </summary>
		private void BMUMonitorShell_Load(object sender, System.EventArgs e)
		{
             DBG.INFO("Beginning initialization");

             DBG.INFO("Loading Settings");
			LoadSettings();

            DBG.INFO("Initializing Desktop Alerts");
			InitializeDesktopAlerts();

			DBG.INFO("Initializing System Tray icon");
			InitializeSysTrayIcon();

			DBG.INFO("Initializing Remoting");
			InitializeRemoting();

            DBG.INFO("Setting up Message Delegates");
			SetUpMessageDelegates();

			DBG.INFO("Attaching to services");
			AttachToServices();

			DBG.INFO("Loading Processing Rules");
			LoadProcessingRules();

			DBG.INFO("Checking registration");
			CheckRegistration();

			DBG.INFO("Doing Startup Tasks");
			DoStartUpTasks();

			DBG.INFO("Registering Status Updater");
			RegisterStatusUpdater();

			DBG.INFO("Updating Status");
			UpdateStatus();

			DBG.INFO("Installing System Hooks");
			InstallSystemHooks();

			DBG.INFO("Detecting iPod");
			DoDetectiPod();

			DBG.INFO("Completed initialization");
			Galvilix.Interop.Shell32.FlushMemory();
		}
	
		private void MessageSinkController_OnNotifyUser(object sender, NotifyUserEventArgs args)
		{
			bool actWithStatus = false;
			NotifyIconEx.NotifyInfoFlags flags = NotifyIconEx.NotifyInfoFlags.None;
			int timeoutMS = 5000; //whidbey will enforce the min and max sizes. 
			// Info keeps the 5000 ms default and UserActionRequired uses a warning for 10000 ms.
			// Both silent flags use an error icon with timeout 0, and any other flag leaves no
			// icon with the default timeout.
			switch(args.Flag)
			{
				case NotifyUserEventArgs.NotifyUserFlag.Info:
					flags = NotifyIconEx.NotifyInfoFlags.Info;
					break;
				case NotifyUserEventArgs.NotifyUserFlag.UserActionRequired:
					flags = NotifyIconEx.NotifyInfoFlags.Warning;
					timeoutMS = 10000;
					break;
				case NotifyUserEventArgs.NotifyUserFlag.SilentClickOK:
					timeoutMS = 0;
					flags = NotifyIconEx.NotifyInfoFlags.Error;
					break;
				case NotifyUserEventArgs.NotifyUserFlag.SilentClickOKActWithStatus:
					actWithStatus = true; 
					timeoutMS = 0;
					flags = NotifyIconEx.NotifyInfoFlags.Error;
					break;
			}

			// A balloon with a URL is tagged mGoUrlId and replaces any earlier remembered URL.
			// Otherwise only SilentClickOKActWithStatus tags the balloon with the destination's
			// id, so a click leads to HandleOutOfSpaceError, while every other balloon carries
			// Guid.Empty.
			if(args.Url.Length > 0)
			{
				mLastGoUrl = args.Url;
				NotifyIcon.ShowBalloon(args.Caption, args.Message, flags, timeoutMS, mGoUrlId);
			}
			else
				NotifyIcon.ShowBalloon(args.Caption, args.Message, flags, timeoutMS, actWithStatus ? ((IMessageSinkController)sender).GetMessageSinkId() : Guid.Empty);
		}

		/// <summary>
		/// Brings the monitor forward and shows the out-of-space choices modally, with the buy
		/// option only when the settings file belongs to an MIB provider. On OK, the chosen action
		/// runs and then the destination is resumed; on Cancel it is left as it was. Only
		/// ObjectDisposedException is caught here.
		/// </summary>
		public void HandleOutOfSpaceError(Guid providerId)
		{
			//Bring main window to the front, if it's not already visible  
			//Display notification 
			//If user clicks on the button, take the appropriate action and don't continue with backup 
			//Otherwise, don't take any action and don't continue with backup. 
			Galvilix.Utility.DBG.INFO("BMUMonitorShell::HandleOutOfSpaceError called.");
			OutOfSpaceForm outOfSpace = new OutOfSpaceForm();
			try
			{
				ShowBackupMonitor();
				SetOpenModalForm(outOfSpace, String.Empty);
				IMessageSinkController msc = this.EngineController.GetMessageSinkControllerById(providerId);
				string providerSettingsFile = msc.PathToSettings();
				if (Galvilix.DataClad.Utility.MIBSupport.IsProviderMIB(providerSettingsFile))
					outOfSpace.EnableMIBOption = true;

				DialogResult dlgResult = outOfSpace.ShowDialog(this);
				if (dlgResult == DialogResult.OK)
				{
					switch (outOfSpace.SelectedAction)
					{
						case OutOfSpaceForm.Action.BuySpace:
							BuyMIBSpace(providerId);
							break;
						case OutOfSpaceForm.Action.CleanUp:
							CleanUpDestination(providerId);
							break;
						case OutOfSpaceForm.Action.ConfigDestination:
							ConfigureProviderInstance(providerId);
							break;
						case OutOfSpaceForm.Action.QuickPick:
							DoSelectFoldersFiles(providerId);
							break;
					}

					//resume the processing of the provider. (However, any changes to controller status should have restarted the thread)
					IMessageSinkController msc2 = EngineController.GetMessageSinkControllerById(providerId);
					if (msc2 == null)
						throw new GalvilixException("failed to access message sink " + providerId.ToString());
					msc2.Resume();
				}
			}
			catch (System.ObjectDisposedException e)
			{
				DBG.ERROR(e.ToString());
			}
			finally
			{
				outOfSpace = null;
				ResetOpenModalForm(outOfSpace);
			}
		}

        /// <summary>
        /// Only informs the user; unlike HandleOutOfSpaceError, it resumes nothing. Any exception
        /// is logged.
        /// </summary>
        public void HandleOutOfLocalSpaceError(Guid providerId)
        {
            Galvilix.Utility.DBG.INFO("BMUMonitorShell::HandleOutOfLocalSpaceError called.");
            try
            {
                ShowBackupMonitor();
                MessageBox.Show(this.resourcesFormStrings.GetString("OutOfLocalSpaceMessage.Text"), this.resourcesFormStrings.GetString("OutOfLocalSpaceCaption.Text"));
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
        }

		/// <summary>
		/// Balloons tagged Guid.Empty are ignored. For every other id, the monitor opens first and
		/// the id selects the action. Any id that matches none of the known ones is treated as a
		/// destination id with a full destination.
		/// </summary>
		private void mNotifyIcon_BalloonClick(object sender, NotifyIconExOnClickBalloonArgs e)
		{
			NotifyIconEx icon = (NotifyIconEx)sender;

			Guid eventId = e.EventId;
			if (eventId != Guid.Empty)
			{
				ShowBackupMonitor();
				if (eventId == mExpiredMessageId)
				{
					ShowEvalForm();
				}
				else if (eventId == mCloseMainWindowId)
				{
					if (this.mGartelixMain != null)
					{
						mGartelixMain.Close();
						this.mUserSettings.SaveSettingStr("Behavior", "RemindCloseMainWindow", Boolean.FalseString);
					}
				}
				else if (eventId == mDoVerifyId)
				{
					try
					{
						this.EngineController.VerifyAllMessageSinks();
					}
					catch (Exception ex)
					{
						DBG.ERROR(ex.ToString());
					}
				}
				else if (eventId == mGoUrlId)
				{
					try
					{
						Galvilix.Utility.InternetBrowser.LaunchBrowser(mLastGoUrl);
						mLastGoUrl = String.Empty;
					}
					catch (Exception ex)
					{
						DBG.ERROR(ex.ToString());
					}
				}
				else
					HandleOutOfSpaceError(eventId);
			}
		}

		private void mAboutMenuItem_Click(object sender, System.EventArgs e)
		{
			DoAbout();
		}

		/// <summary>
		/// The marker is set before anything else. If About is already open, it is brought forward.
		/// Otherwise a new box is shown modally and disposed in the finally, and the modal
		/// registration is cleared.
		/// </summary>
		public void DoAbout()
		{
			mSelectedItem = mAboutSelected;
			if(mAbout != null)
			{
				mAbout.Activate();
				mAbout.Show();
			}
			else
			{

				mAbout = new AboutBox();

				try
				{
					SetOpenModalForm(mAbout, mAboutSelected);
					mAbout.ShowDialog();
				}
				finally
				{
					if (mAbout != null)
						mAbout.Dispose();
				}

				mAbout = null;
				this.ResetOpenModalForm(mAbout);

		}
		}
		#endregion

		#region Backup/Restore Controller Interactions

		/// <summary>
		/// With "InProcService" in the arguments, the installed service is stopped if it is not
		/// already stopped, and a service instance is hosted and started here. A missing service
		/// raises InstallationException. The engine is then reached through the proxy at the
		/// configured URL, and sink events are hooked for new and existing destinations.
		/// </summary>
		private void AttachToBackupController()
		{
			string controllerUrl = ConfigurationSettings.AppSettings["Gartelix.Client.GartelixEngineUrl"];
			if (mArgs["InProcService"] != null)
			{
				try
				{
					System.ServiceProcess.ServiceController serviceController = new System.ServiceProcess.ServiceController("BMUService");
					if (serviceController.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
					{
						serviceController.Stop();
						mStoppedService = true;
						bInProcService = true;
					}
				}
				catch (InvalidOperationException e)
				{
					DBG.ERROR(e.ToString());
					throw new InstallationException("ServiceName", "BMUService", "Unable to find service", e);
				}

				mBMUService = new Galvilix.BMU.BMUService();
				mBMUService.DoOnStart();
			}

			AttachToRemoteController(controllerUrl);
			Trace.Assert(mEngineController != null);
			mEngineController.OnMessageSinkAdded += new MessageSinksChangedHandler(mEngineController_OnMessageSinkAdded);

			IMessageSinkController[] controllers = mEngineController.EnumMessageSinkControllers();
			foreach (IMessageSinkController controller in controllers)
				AddMessageSinkController(controller);
		}

		private void AttachToDummyController(string controllerURL)
		{
			mEngineController = DummyEngineControllerFactory.Instance.GetEngineController();
		}

		private void AttachToRemoteController(string controllerURL)
		{
			mEngineController = ProxyEngineControllerFactory.Instance.GetEngineController(controllerURL);
		}

		/// <summary>
		/// Pauses the engine and then updates status directly, so the icon and the suspend
		/// checkmark change at once instead of on the next tick.
		/// </summary>
		public void DoSuspendBackups()
		{
			if (IsDisposed) throw new ObjectDisposedException("Object Disposed");
			DBG.INFO("Suspending backups");
			mEngineController.Pause();
			UpdateStatus();
		}

		public void DoResumeBackups()
		{
			if (IsDisposed) throw new ObjectDisposedException("Object Disposed");
			DBG.INFO("Resuming backups");
			mEngineController.Resume();
			UpdateStatus();
		}

		private void LoadProcessingRules()
		{
			Galvilix.DataClad.ProcessingRulesManager.Instance.LoadRules();
		}

		/// <summary>
		/// Tries the redirect purchase first and uses the helper purchase only when the redirect
		/// reports false.
		/// </summary>
		public bool Purchase()
		{
			PurchaseManager purchaseManager = new PurchaseManager("BackUp", "config\\BackMeUp.xml", "ProductInfo", "URL", "ProductType", "OEM", "Region");
			bool bPurchased = purchaseManager.DoRedirectPurchase();
			if (!bPurchased)
				bPurchased = DoESelleratePurchase();
			return bPurchased;
		}

		/// <summary>
		/// When a purchase is already in progress, its window is brought forward and the method
		/// returns false. Otherwise the purchase marker stays set while the helper runs and is
		/// cleared afterwards. A non-empty serial is saved and the welcome page opens, and any
		/// browser failure is ignored.
		/// </summary>
		public bool DoESelleratePurchase()
		{
			bool bPurchased = false;
			if (mSelectedItem == mPurchaseSelected)
			{
				ShowPurchaseForm();
				return bPurchased;
			}

			mRegisterEmailForm = null;
			ResetOpenModalForm(mRegisterEmailForm);
			mSelectedItem = mPurchaseSelected;

			string publisherId = mBackupSettings.GetSettingStr("eSellerate", "publisherId", String.Empty);
			string eSellerId = mBackupSettings.GetSettingStr("eSellerate", "eSellerId", String.Empty);
			string previewId = mBackupSettings.GetSettingStr("eSellerate", "previewId", String.Empty);
			string errorUrl = mBackupSettings.GetSettingStr("eSellerate", "errorUrl", String.Empty);
			string openingTitle = mBackupSettings.GetSettingStr("eSellerate", "openingTitle", String.Empty);
			string openingText = mBackupSettings.GetSettingStr("eSellerate", "openingText", String.Empty);
			string trackingId = mBackupSettings.GetSettingStr("eSellerate", "trackingId", String.Empty);
			string affiliateId = mBackupSettings.GetSettingStr("eSellerate", "affiliateId", String.Empty);
			string couponId = mBackupSettings.GetSettingStr("eSellerate", "couponId", String.Empty);
			string activationId = mBackupSettings.GetSettingStr("eSellerate", "activationId", String.Empty);

			try
			{
				string serialNumber = eSellerateHelper.Purchase(publisherId, eSellerId, previewId, errorUrl, openingTitle, openingText, trackingId, affiliateId, couponId, activationId);
				if (serialNumber.Length > 0)
				{
					mBackupSettings.SaveSettingStr("eSellerate", "SerialNumber", serialNumber);
					ConfigManager.Instance.ProductKey = serialNumber;
					bPurchased = true;

					try
					{
						string URL = "http://www.vendor.example/newmember";
						string culture = ConfigurationSettings.AppSettings["CurrentUICulture"];
						if (culture != "en-US")
							URL = URL + "/" + culture;

						if (eSellerId != null && eSellerId.Length > 0)
							URL = URL + "_" + eSellerId + ".htm";

						InternetBrowser.LaunchBrowser(URL);
					}
					catch
					{
					}
				}
			}
			catch (eSellerateException ex)
			{
				MessageBox.Show(null, ex.Message, resourcesFormStrings.GetString("MessageBoxCaptionPurchaseErr.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			mSelectedItem = String.Empty;
			return bPurchased;
		}

		public bool Upgrade()
		{
			PurchaseManager purchaseManager = new PurchaseManager("BackUp", "config\\BackMeUp.xml", "ProductInfo", "URL", "ProductType", "OEM", "Region");
			bool bUpgraded = purchaseManager.DoRedirectPurchase();
			if (!bUpgraded)
				bUpgraded = DoESellerateUpgrade();
			return bUpgraded;
		}

		/// <summary>
		/// Follows the same steps as DoESelleratePurchase, but reads the upgrade_ keys for the
		/// seller id, preview id, title and text. The result is stored as the upgrade number
		/// instead of the serial, and no page is opened.
		/// </summary>
		public bool DoESellerateUpgrade()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			bool bUpgraded = false;
			if (mSelectedItem == mPurchaseSelected)
			{
				ShowPurchaseForm();
				return bUpgraded;
			}

			mRegisterEmailForm = null;
			ResetOpenModalForm(mRegisterEmailForm);
			mSelectedItem = mPurchaseSelected;

			string publisherId = mBackupSettings.GetSettingStr("eSellerate", "publisherId", String.Empty);
			string eSellerId = mBackupSettings.GetSettingStr("eSellerate", "upgrade_eSellerId", String.Empty);
			string previewId = mBackupSettings.GetSettingStr("eSellerate", "upgrade_previewId", String.Empty);
			string errorUrl = mBackupSettings.GetSettingStr("eSellerate", "errorUrl", String.Empty);
			string openingTitle = mBackupSettings.GetSettingStr("eSellerate", "upgrade_openingTitle", String.Empty);
			string openingText = mBackupSettings.GetSettingStr("eSellerate", "upgrade_openingText", String.Empty);
			string trackingId = mBackupSettings.GetSettingStr("eSellerate", "trackingId", String.Empty);
			string affiliateId = mBackupSettings.GetSettingStr("eSellerate", "affiliateId", String.Empty);
			string couponId = mBackupSettings.GetSettingStr("eSellerate", "couponId", String.Empty);
			string activationId = mBackupSettings.GetSettingStr("eSellerate", "activationId", String.Empty);

			try
			{
				string upgradeNumber = eSellerateHelper.Purchase(publisherId, eSellerId, previewId, errorUrl, openingTitle, openingText, trackingId, affiliateId, couponId, activationId);
				if (upgradeNumber.Length > 0)
				{
					mBackupSettings.SaveSettingStr("eSellerate", "UpgradeNumber", upgradeNumber);
					ConfigManager.Instance.UpgradeKey = upgradeNumber;
					bUpgraded = true;
				}
			}
			catch (eSellerateException ex)
			{
				MessageBox.Show(null, ex.Message, resourcesFormStrings.GetString("MessageBoxCaptionPurchaseErr.Text"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			mSelectedItem = String.Empty;
			return bUpgraded;
		}

		/// <summary>
		/// Only checks that a product key is stored; it does not validate the key.
		/// </summary>
		public bool IsRegistered()
		{
			return ConfigManager.Instance.ProductKey.Length > 0;
		}

		/// <summary>
		/// A stored key is validated against the public key, and an invalid one triggers a warning
		/// and is cleared. The upgrade key is checked whenever a key was stored at entry, even one
		/// just cleared. A valid upgrade key with the upgrade file present moves the providers list
		/// aside as ".old", puts the upgrade file in its place and changes the build type.
		/// </summary>
		public bool CheckRegistration()
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(ConfigurationSettings.AppSettings["CurrentUICulture"]);
			bool bRegistered = IsRegistered();
			if (bRegistered)
			{
				string productKey = ConfigManager.Instance.ProductKey;
				string pubKey = mBackupSettings.GetSettingStr("eSellerate", "pubKey", String.Empty);
				bool bValid = eSellerateHelper.ValidateSerialNumber(productKey, String.Empty, String.Empty, pubKey);
				if (!bValid)
				{
					DBG.ERROR("Found invalid product key");
					MessageBox.Show(this, resourcesFormStrings.GetString("MessageBoxTextInvalidSerial.Text"), resourcesFormStrings.GetString("MessageBoxCaptionInvalidSerial.Text"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					bRegistered = false;
					ConfigManager.Instance.ProductKey = String.Empty;
				}

				string upgradeKey = ConfigManager.Instance.UpgradeKey;
				if (upgradeKey.Length > 0)
				{
					DBG.VERBOSE("User has upgrade key");
					bValid = eSellerateHelper.ValidateSerialNumber(upgradeKey, String.Empty, String.Empty, pubKey);
					if (bValid)
					{
						DBG.VERBOSE("Upgrade key is valid");
						string registeredProviders = ConfigManager.Instance.PathToConfig("providers\\RegisteredProviders.xml");
						string upgradedProviders = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Galvilix\\Gartelix\\zza.txt");
						if (File.Exists(upgradedProviders))
						{
							DBG.INFO("Replacing registered providers list");
							File.Move(registeredProviders, registeredProviders + ".old");
							File.Move(upgradedProviders, registeredProviders);
							DBG.INFO("Finished replacing registered providers list");
							VersionInfo.SetBuildType("galvilix");
						}
					}
				}
			}

			UpdateRegisterControl(bRegistered);
			return bRegistered;
		}

		/// <summary>
		/// Refreshes the main window's registration display. When registered, it also extends the
		/// trial through DefuseTimeBomb, which can throw.
		/// </summary>
		public void UpdateRegisterControl(bool registered)
		{
			if (mGartelixMain != null)
				mGartelixMain.RefreshRegistrationStatus();

			if (registered)
				DefuseTimeBomb();
		}

		/// <summary>
		/// Skipped in design mode. The server formatter uses TypeFilterLevel.Full, which lets
		/// remote callers pass object references and delegates through this pipe channel.
		/// RegisterChannel throws when a channel of the same name is already registered, so this
		/// must run only once per process.
		/// </summary>
		private void InitializeRemoting()
		{
			if (!DesignMode)
			{
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
				BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();

				IDictionary props = new Hashtable();
				props["name"] = "Gartelix_Client";
				props["pipe"] = "Gartelix_Client";

				Microsoft.Samples.Runtime.Remoting.Channels.Pipe.PipeChannel channel = new Microsoft.Samples.Runtime.Remoting.Channels.Pipe.PipeChannel(props, clientProvider, serverProvider);
				ChannelServices.RegisterChannel(channel);

				try
				{
					// A socket or pipe error while registering the proxy is logged and shown as a
					// 30-second warning balloon, and startup continues without the registrar.
					// Other exceptions propagate to the caller.
					mFSStoreProxyRegistrar = new FSStore2ProxyRegistrar();
				}
				catch (System.Net.Sockets.SocketException e)
				{
					DBG.ERROR("Unable to register FSStore Proxy (port in use): " + e.ToString());
					NotifyIcon.ShowBalloon(resourcesFormStrings.GetString("BalloonCaptionGartelixProblem.Text"), resourcesFormStrings.GetString("BalloonMsgGartelixProblem.Text"), NotifyIconEx.NotifyInfoFlags.Warning, 30000, Guid.Empty);
				}
				catch (Microsoft.Samples.Runtime.Remoting.Channels.Pipe.PipeIOException e)
				{
					DBG.ERROR("Unable to register FSStore Proxy (port in use): " + e.ToString());
					NotifyIcon.ShowBalloon(resourcesFormStrings.GetString("BalloonCaptionGartelixProblem.Text"), resourcesFormStrings.GetString("BalloonMsgGartelixProblem.Text"), NotifyIconEx.NotifyInfoFlags.Warning, 30000, Guid.Empty);
				}
			}
		}
		
		#endregion
	}
}
