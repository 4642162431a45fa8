/*
 * Exercises the tray commands, menus and explorer bar of the main window on one shell attached to
 * a live service with a Documents plan of 3 items and a Photos plan of 2. xUnit builds a new
 * instance for each test, so every test gets its own service, shell and plans. Dispose tears all
 * of this down and writes back the saved UserPrefs.xml text, so preference changes do not reach
 * the next test. Private controls are reached by field name, menu items through the
 * DotNetBarManager, and button clicks through ButtonItem's non-public RaiseClick.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Galvilix.BMU.Tools;
using Galvilix.DataClad.Utility;
using Xunit;

namespace GalleVia.Tests
{
	/// <summary>The main window and tray jobs, on a running shell attached to the service with two plans.</summary>
	public class TrayAndMainWindowTests : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so both plans exist and the service
		/// has started before StartShell.
		/// </summary>
		readonly Plan mDocs = new Plan("Documents", 3);
		readonly Plan mPhotos = new Plan("Photos", 2);
		readonly Process mService = Program.StartService();
		readonly BMUMonitorShell mShell;
		/// <summary>
		/// Captured before any test changes preferences; Dispose writes this text back.
		/// </summary>
		readonly string mPrefs = File.ReadAllText(Path.Combine(Program.InstallDir, "config/UserPrefs.xml"));

		public TrayAndMainWindowTests()
		{
			mShell = Program.StartShell();
			Program.Ui(() => mShell.ShowBackupMonitor());
			// Tests start only once the window exists, both panels are listed and the engine
			// reports Idle.
			Program.WaitFor(() => Main != null && Panels == 2 && mShell.Status == StatusCode.Idle, "the main window with two plans");
		}

		public void Dispose()
		{
			Program.StopShell(mShell);
			Program.Stop(mService);
			mDocs.Dispose();
			mPhotos.Dispose();
			File.WriteAllText(Path.Combine(Program.InstallDir, "config/UserPrefs.xml"), mPrefs);
			File.Delete(Program.BrowserLog);
		}

		/// <summary>
		/// Null once the main window has closed, which tests wait for.
		/// </summary>
		GartelixMain Main { get { return (GartelixMain)Program.Field(mShell, "mGartelixMain"); } }
		int Panels { get { return ((Control)Program.Field(Main, "mMessageSinkPanelListBox")).Controls.Count; } }
		static string Text(string key) { return Program.Strings.GetString(key); }
		/// <summary>
		/// Menu items belong to the DotNetBarManager rather than to the form, so they are looked up
		/// by name there.
		/// </summary>
		ButtonItem MenuItem(string name) { return (ButtonItem)((DotNetBarManager)Program.Field(Main, "mDotNetBarManager")).GetItem(name); }
		ButtonItem Explorer(string field) { return (ButtonItem)Program.Field(Main, field); }
		/// <summary>
		/// A new settings reader is built on each call, so assertions read what the shell has saved
		/// to the file.
		/// </summary>
		string Pref(string key) { return new XMLSettings.Settings("", Path.Combine(Program.InstallDir, "config/UserPrefs.xml")).GetSettingStr("Behavior", key, null); }

		/// <summary>
		/// RaiseClick is non-public. It is invoked by reflection to fire the button's Click
		/// handlers as a user click would.
		/// </summary>
		static void Click(ButtonItem item)
		{
			typeof(ButtonItem).GetMethod("RaiseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, null);
		}

		[Fact]
		public void SuspendThenResume_PausesTheEngineAndSwapsTheButton()
		{
			// Suspend goes through the shell and resume through the explorer button, so both paths
			// are shown to reach the same state and text.
			Program.Ui(() => mShell.DoSuspendOrResumeBackups());
			Program.WaitFor(() => mShell.Status == StatusCode.Paused && mShell.NotifyIcon.Text == Text("GartelixSuspended.Text") && Explorer("mPauseBackupsButtonItem").Text == Text("ResumeBackup.Text"), "paused");
			Program.Ui(() => Click(Explorer("mPauseBackupsButtonItem")));
			Program.WaitFor(() => mShell.Status == StatusCode.Idle && mShell.NotifyIcon.Text == Text("BackupUpToDate.Text") && Explorer("mPauseBackupsButtonItem").Text == Text("PauseBackup.Text"), "resumed");
		}

		[Fact]
		public void ShowAlerts_TogglesTheSettingTheWindowAndTheMenuCheck()
		{
			// The alert setting starts True: the first call turns it off (setting False, no alert
			// window, unchecked) and the second turns it back on.
			Program.Ui(() => mShell.DoShowAlerts());
			Program.Ui(delegate()
			{
				Assert.Equal("False", Pref("ShowDesktopAlerts"));
				Assert.Null(Program.Field(mShell, "mDesktopAlert"));
				Assert.False(MenuItem("mShowAlertsMenuItem").Checked);
			});
			Program.Ui(() => mShell.DoShowAlerts());
			Program.Ui(delegate()
			{
				Assert.Equal("True", Pref("ShowDesktopAlerts"));
				Assert.True(MenuItem("mShowAlertsMenuItem").Checked);
				Form alert = (Form)Program.Field(mShell, "mDesktopAlert");
				// Closing the alert window clears mDesktopAlert and writes ShowDesktopAlerts back
				// to False, so closing counts as turning alerts off.
				mShell.DoDesktopAlert("file.txt sent to Documents");
				Assert.True(alert.Visible);
				alert.Close();
				Assert.Null(Program.Field(mShell, "mDesktopAlert"));
				Assert.Equal("False", Pref("ShowDesktopAlerts"));
			});
		}

		[Fact]
		public void AutoDelete_AsksFirst_CancelLeavesItOff_OkSavesItAndCleansUp()
		{
			// The answer is set before DoAutoDelete, so its confirmation box gets Cancel and the
			// setting stays False.
			Program.AnswerMessageBox(DialogResult.Cancel);
			Program.Ui(() => mShell.DoAutoDelete());
			Assert.Equal("False", Pref("AutoDelete"));
			Program.AnswerMessageBox(DialogResult.OK);
			// OK turns the setting on and checks the menu item. The third call turns it off again.
			Program.Ui(() => mShell.DoAutoDelete());
			Assert.Equal("True", Pref("AutoDelete"));
			Assert.True(Program.Ui(() => MenuItem("mAutoDeleteMenuItem").Checked));
			Program.Ui(() => mShell.DoAutoDelete());
			Assert.Equal("False", Pref("AutoDelete"));
		}

		[Fact]
		public void About_ShowsNameAndVersion()
		{
			string text = null;
			// When the About box shows, the handler calls DoAbout again while the box is open,
			// gathers the text of every control and closes the box.
			Program.Answer(f => f is AboutBox, delegate(Form f)
			{
				mShell.DoAbout();
				foreach (Control c in f.Controls)
					text += c.Text;
				f.Close();
			});
			Program.Ui(() => mShell.DoAbout());
			Assert.Contains(typeof(BMUMonitorShell).Assembly.GetName().Version.ToString(), text);
			// A non-zero version keeps the Contains check from passing on a default version
			// string.
			Assert.NotEqual(new Version(0, 0, 0, 0), typeof(BMUMonitorShell).Assembly.GetName().Version);
			// Closing the box clears the shell's mAbout reference.
			Assert.Null(Program.Field(mShell, "mAbout"));
		}

		[Fact]
		public void ExitCancelled_KeepsRunning_RestartServiceFailsWithoutAServiceManager()
		{
			Program.AnswerMessageBox(DialogResult.Cancel);
			// Cancel at the exit prompt must leave the shell undisposed.
			Program.Ui(() => mShell.DoExit());
			Assert.False(Program.Ui(() => mShell.IsDisposed));
			// DoRestartService returns false here and leaves bRestarting false on the main window.
			Assert.False(Program.Ui(() => mShell.DoRestartService()));
			Assert.False((bool)Program.Ui(() => Program.Field(Main, "bRestarting")));
		}

		[Fact]
		public void MenuBar_TextsFromResources_CloseKeepsTheProgramInTheTray()
		{
			Program.Ui(delegate()
			{
				Assert.Equal(Text("VerifyBackups.Text"), MenuItem("mVerifyBackupsMenuItem").Text);
				Assert.Equal(Text("About.Text"), MenuItem("mAboutMenuItem").Text);
				Assert.True(MenuItem("mRegisterMenuItem").Visible);
				Assert.Equal(Text("FreeTrialExpired.Text"), ((Control)Program.Field(Main, "mFreeTrialExpiredButton")).Text);
				// The third item of the first menu is the close item. Closing it clears the main
				// window while the shell stays alive.
				Main.Menu.MenuItems[0].MenuItems[2].PerformClick();
			});
			Program.WaitFor(() => Main == null, "the main window to close");
			Assert.False(Program.Ui(() => mShell.IsDisposed));
		}

		[Fact]
		public void ExplorerBar_InternetDiskAndAutoSyncOpenTheirPages_AFailedLauncherStartIsReported()
		{
			Program.Ui(() => Click(Explorer("mInternetDiskButtonItem")));
			Program.Ui(() => Click(Explorer("mAutoSyncButtonItem")));
			// Each page the shell opens adds one line to the browser log, so two lines mean both
			// clicks opened a page.
			Program.WaitFor(() => File.Exists(Program.BrowserLog) && File.ReadAllLines(Program.BrowserLog).Length == 2, "two pages");
			string[] pages = File.ReadAllLines(Program.BrowserLog);
			Assert.Contains(pages, page => page.EndsWith("/InternetDisk/idisk"));
			Assert.Contains(pages, page => page.EndsWith("/AutoSync"));
			// An install folder holding no launcher makes the next AutoSync start fail, and the
			// shell reports this in a message box.
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\Gartelix\\AutoSync\\CurrentVersion"))
				key.SetValue("InstallDir", Path.GetTempPath());
			try
			{
				string caption = null;
				// Any form whose type name contains MessageBox gets its caption recorded and is
				// answered OK.
				Program.Answer(f => f.GetType().FullName.Contains("MessageBox"), delegate(Form f) { caption = f.Text; f.DialogResult = DialogResult.OK; });
				Program.Ui(() => Click(Explorer("mAutoSyncButtonItem")));
				Assert.Equal(Text("AutoSyncLaunchErrorCaption.Text"), caption);
			}
			finally
			{
				// The whole tree created above is removed even if an assertion fails.
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree("Software\\Gartelix");
			}
		}

		[Fact]
		public void DoubleClick_RestoresTheMinimisedWindow()
		{
			Program.Ui(delegate()
			{
				Main.WindowState = FormWindowState.Minimized;
				// The double-click handler is invoked directly by reflection with a null sender.
				typeof(BMUMonitorShell).GetMethod("mNotifyIcon_DoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mShell, new object[] { null, EventArgs.Empty });
				Assert.Equal(FormWindowState.Normal, Main.WindowState);
				Assert.True(Main.Visible);
			});
		}

		[Fact]
		public void SelectedPlan_ShowsItsGroup_PadlockOnlyForASecurePlan()
		{
			// Only Photos is marked secure. Selecting each panel must set the group text to the
			// plan name and show the padlock image and change-password button for Photos alone.
			new XMLSettings.Settings("", mPhotos.File).SaveSettingStr("ProviderSettings", "secure", "True");
			Program.Ui(delegate()
			{
				Galvilix.DataClad.UI.PanelListBox list = (Galvilix.DataClad.UI.PanelListBox)Program.Field(Main, "mMessageSinkPanelListBox");
				ExplorerBarGroupItem group = (ExplorerBarGroupItem)Program.Field(Main, "mProviderInstanceGroup");
				foreach (BackupDestinationActivityPanel panel in list.Controls)
				{
					list.SelectPanel(panel);
					bool secure = panel.DestinationName == "Photos";
					Assert.Equal(panel.DestinationName, group.Text);
					Assert.True(group.Visible);
					Assert.Equal(secure, group.Image != null);
					Assert.Equal(secure, Explorer("mChangePasswordButtonItem").Visible);
				}
			});
		}

		[Fact]
		public void BalloonClickForTheCloseReminder_ClosesTheWindowAndStopsReminding()
		{
			Program.Ui(delegate()
			{
				// Passing the id of the close reminder's balloon must close the main window and
				// save RemindCloseMainWindow as False.
				Guid id = (Guid)Program.Field(mShell, "mCloseMainWindowId");
				typeof(BMUMonitorShell).GetMethod("mNotifyIcon_BalloonClick", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(mShell, new object[] { mShell.NotifyIcon, new Galvilix.Utility.NotifyIconExOnClickBalloonArgs(id) });
			});
			Program.WaitFor(() => Main == null, "the main window to close");
			Assert.Equal("False", Pref("RemindCloseMainWindow"));
		}

		[Fact]
		public void ServiceStops_WindowDisablesPauseAndWaits_ServiceBack_DialogCloses()
		{
			// Stopping the service must disable Pause and show the wait form. A new service must
			// re-enable Pause, close the form and bring back both panels.
			Program.Stop(mService);
			Program.WaitFor(() => !Explorer("mPauseBackupsButtonItem").Enabled && Program.Field(Main, "mServiceNotAvailableWaitForm") != null, "the wait dialog");
			Process service = Program.StartService();
			try
			{
				Program.WaitFor(() => Explorer("mPauseBackupsButtonItem").Enabled && Program.Field(Main, "mServiceNotAvailableWaitForm") == null && Panels == 2, "the service to answer again");
			}
			finally
			{
				Program.Stop(service);
			}
		}

		[Fact]
		public void WaitDialog_ServiceBackBeforeTheDialogShows_ClosesAtOnce()
		{
			// The event is already signalled, so the dialog sees the handle set as soon as it
			// shows. It must close with Cancel and leave Cancelled false.
			WaitOnHandleDialogBox box = Program.Ui(() => new WaitOnHandleDialogBox(mShell, new System.Threading.ManualResetEvent(true), "waiting", true));
			// Show is modal, so it is started with BeginInvoke on the window's thread while the
			// test thread waits up to 10 s for it to return.
			IAsyncResult shown = Main.BeginInvoke((Func<DialogResult>)(() => box.Show(Main)));
			Assert.True(shown.AsyncWaitHandle.WaitOne(10000), "the dialog stays open");
			Assert.Equal(DialogResult.Cancel, Main.EndInvoke(shown));
			Assert.False(Program.Ui(() => box.Cancelled));
		}

		[Fact]
		public void MessageList_Dispose_ReleasesItsListView()
		{
			Program.Ui(delegate()
			{
				MessageListBox box = new MessageListBox(false);
				// A message is added first so that the list view holds content when the box is
				// disposed.
				Main.UpdateMessage(box, "a.txt sent to Documents");
				box.Dispose();
				Assert.True(box.IsDisposed && box.mListView.IsDisposed);
			});
		}
	}
}
