/*
 * Drives the shell, and the program's own Main, through the welcome page, registered window
 * messages, the configure-drive wizard, a second start, device arrival, back-off and the alert
 * forms. Call reaches non-public members by reflection and Until waits up to 30 s. Modal runs an
 * action on the UI thread while cancelling and recording each modal dialog the action opens.
 * MainRunner runs Main in a separate application domain and is driven through a remoting proxy.
 * ConfigKept and the finally blocks put back the config file, registry keys, services and shells
 * that the tests change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.DataClad.Utility;
using Galvilix.Interop;
using Galvilix.Utility;
using Microsoft.Win32;
using Xunit;

namespace GalleVia.Tests
{
	public class WelcomeDevicesAndAlertsTests
	{
		/// <summary>
		/// Covers public and non-public, instance and static members, so Call and the field lookups
		/// find private handlers and static fields alike.
		/// </summary>
		internal const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		/// <summary>
		/// The registry key path is read from the test's app settings. The back-off and trial tests
		/// read and delete this key.
		/// </summary>
		static readonly string RegistryBase = System.Configuration.ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
		static string Text(string key) { return Program.Strings.GetString(key); }

		internal static object Call(object o, string method, params object[] args)
		{
			// The method is found by name alone, so it must not be overloaded within these flags.
			// Unwrapping TargetInvocationException lets failures of the invoked member surface as
			// themselves.
			try { return o.GetType().GetMethod(method, Any).Invoke(o, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		internal static void Until(Func<bool> condition, string what)
		{
			// The condition is tested before any sleep, so a true condition returns at once.
			// Otherwise it is tested every 100 ms until 30 s have passed.
			for (DateTime end = DateTime.Now.AddSeconds(30); !condition(); Thread.Sleep(100))
				if (DateTime.Now > end)
					throw new TimeoutException("Timed out waiting for " + what);
		}

		static T Field<T>(object o, string name) { return (T)Program.Field(o, name); }

		/// <summary>
		/// Raises OnLinkClicked with the label's first link, or with null when the label has none.
		/// </summary>
		static void Click(LinkLabel link) { Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links.Count > 0 ? link.Links[0] : null)); }

		// Keeps config/BackMeUp.xml of the install folder as it was.
		sealed class ConfigKept : IDisposable
		{
			/// <summary>
			/// Snapshotted in the constructor and written back in Dispose. Set writes straight into
			/// the same file, so changes last only while the object is in use.
			/// </summary>
			readonly string mPath = ConfigManager.Instance.PathToConfig("config\\BackMeUp.xml");
			readonly string mText;
			public ConfigKept() { mText = File.ReadAllText(mPath); }
			public void Set(string section, string key, string value) { new XMLSettings.Settings("", mPath).SaveSettingStr(section, key, value); }
			public void Dispose() { File.WriteAllText(mPath, mText); }
		}

		static int LogCount(string text)
		{
			string log = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
			// Occurrences are the split pieces minus one: text found twice splits the log into 3
			// pieces, giving 2.
			return Program.ReadFrom(log, 0).Split(new string[] { text }, StringSplitOptions.None).Length - 1;
		}

		static Process StartServiceReady()
		{
			string log = RollingTextWriterTraceListener.CurrentLogFileName("GartelixService.exe.log", DateTime.Now);
			// Counts pieces, not occurrences: 0 with no log file, and one more for each publish
			// line. Comparing against the count taken before the start ignores earlier publish
			// lines.
			Func<int> published = () => File.Exists(log) ? File.ReadAllText(log).Split(new string[] { "engine published at" }, StringSplitOptions.None).Length : 0;
			int before = published();
			Process service = Program.StartService();
			Until(() => published() > before, "the service");
			return service;
		}

		// Runs the action on the shell's UI thread and cancels every modal dialog it opens. Returns "Type:Text" of each dialog.
		internal static List<string> Modal(Control ui, Action action, Func<Func<List<Form>>, List<Form>> onUi)
		{
			List<string> seen = new List<string>();
			List<Form> known = new List<Form>();
			Func<List<Form>> newDialogs = delegate()
			{
				List<Form> modal = new List<Form>();
				foreach (Form f in Application.OpenForms)
					if (f.Modal && f.Visible && !known.Contains(f))
						modal.Add(f);
				return modal;
			};
			// Dialogs already open before the action are marked known, so only dialogs the action
			// opens are recorded and cancelled.
			known.AddRange(onUi(newDialogs));
			bool done = false;
			Exception error = null;
			// BeginInvoke lets the action block in a modal loop on the UI thread while the test
			// thread keeps polling for its dialogs.
			ui.BeginInvoke((MethodInvoker)delegate()
			{
				// An exception from the action is captured and rethrown on the test thread once
				// done is set.
				try { action(); }
				catch (Exception e) { error = e; }
				done = true;
			});
			Until(delegate()
			{
				foreach (Form form in onUi(newDialogs))
				{
					known.Add(form);
					seen.Add(form.GetType().Name + ":" + form.Text);
					// DialogResult is set through the form's own BeginInvoke, which ends its
					// ShowDialog and lets the action continue.
					form.BeginInvoke((MethodInvoker)delegate() { form.DialogResult = DialogResult.Cancel; });
				}
				// The loop ends only after the action has returned, so every dialog opened on the
				// way has been seen and cancelled.
				return done;
			}, "the action and its dialogs");
			if (error != null)
				throw error;
			return seen;
		}

		static List<string> Modal(BMUMonitorShell shell, Action action) { return Modal(shell, action, f => Program.Ui(f)); }

		static Form Main(BMUMonitorShell shell) { return Field<Form>(shell, "mGartelixMain"); }

		// Closes the windows the shell opened, then stops it.
		static void Stop(BMUMonitorShell shell)
		{
			Program.Ui(delegate()
			{
				foreach (string window in new string[] { "mWelcomePage", "mGartelixMain" })
					if (Field<Form>(shell, window) != null)
						Field<Form>(shell, window).Close();
			});
			Program.StopShell(shell);
		}

		[Fact]
		public void WelcomePage_OpenManagerAndDoubleClickShowIt_ButtonsHoverAndClose()
		{
			using (ConfigKept config = new ConfigKept())
			{
				// The build type is set before the shell starts; with it, Open Manager shows the
				// welcome page rather than the main window.
				VersionInfo.SetBuildType("ixtanix");
				BMUMonitorShell shell = Program.StartShell("/silent");
				try
				{
					Program.Ui(delegate() { Field<MenuItem>(shell, "mOpenManagerMenuItem").PerformClick(); });
					Form welcome = Program.Ui(() => Field<Form>(shell, "mWelcomePage"));
					Program.Ui(delegate()
					{
						Assert.IsType<BMUWelcomePage>(welcome);
						Assert.True(welcome.Visible);
						Assert.Null(Main(shell));
						// Hovering each button must put that button's summary label and
						// description resources into the shared labels, using the key pattern m +
						// name + SummaryLabel.Text.
						foreach (string button in new string[] { "Restore", "Catalog", "ControlPanel", "Backup" })
						{
							Call(Field<Button>(welcome, "m" + button + "Button"), "OnMouseHover", EventArgs.Empty);
							Assert.Equal(Text("m" + button + "SummaryLabel.Text"), Field<Label>(welcome, "mSummaryLabel").Text);
							Assert.Equal(Text("m" + button + "SummaryDesc.Text"), Field<Label>(welcome, "mSummaryDesc").Text);
						}
					});
					// The Backup button opens at least one modal dialog, which Modal cancels.
					Assert.NotEmpty(Modal(shell, () => Field<Button>(welcome, "mBackupButton").PerformClick()));
					Program.Ui(delegate()
					{
						Field<Button>(welcome, "mControlPanelButton").PerformClick();
						Assert.True(Main(shell).Visible);
					});
					// The balloon count is taken before the welcome page closes, so exactly one
					// new close-reminder balloon is expected.
					int balloons = LogCount("Balloon: " + Text("CloseWindowCaption.Text"));
					Program.Ui(delegate() { welcome.Close(); });
					Program.Ui(delegate()
					{
						Assert.Null(Main(shell));
						Assert.Null(Field<Form>(shell, "mWelcomePage"));
						Assert.Equal(balloons + 1, LogCount("Balloon: " + Text("CloseWindowCaption.Text")));
						// After both windows are gone, a tray double-click must reopen the welcome
						// page without creating the main window.
						Call(shell, "mNotifyIcon_DoubleClick", shell, EventArgs.Empty);
						Assert.True(Field<Form>(shell, "mWelcomePage").Visible);
						Assert.Null(Main(shell));
					});
				}
				finally
				{
					Stop(shell);
				}
			}
		}

		/// <summary>
		/// Copies the current domain's setup, overriding the configuration file when one is given.
		/// The runner is created inside the new domain and used through a proxy. Start returns once
		/// Main is up or has ended.
		/// </summary>
		static MainRunner RunMain(out AppDomain domain, string configFile, params string[] args)
		{
			AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
			if (configFile != null)
				setup.ConfigurationFile = configFile;
			domain = AppDomain.CreateDomain("GalleVia " + String.Join(" ", args), null, setup);
			MainRunner runner = (MainRunner)domain.CreateInstanceAndUnwrap(typeof(MainRunner).Assembly.FullName, typeof(MainRunner).FullName);
			runner.Start(args);
			return runner;
		}

		/// <summary>
		/// The runner is stopped first so Main's message loop ends before the domain is unloaded.
		/// </summary>
		static void EndMain(AppDomain domain, MainRunner runner)
		{
			runner.Stop();
			AppDomain.Unload(domain);
		}

		[Fact]
		public void Main_IxtanixStartShowsTheWelcomePage_QuitMessageEndsTheProgram()
		{
			using (ConfigKept config = new ConfigKept())
			{
				VersionInfo.SetBuildType("ixtanix");
				AppDomain domain;
				MainRunner runner = RunMain(out domain, null);
				try
				{
					string[] forms = runner.VisibleForms();
					Assert.Contains("BMUWelcomePage", forms);
					Assert.DoesNotContain("GartelixMain", forms);
					// The quit message must end Main itself, without an error.
					runner.Send("QuitGartelixAutoBackup", 0, 0);
					Assert.True(runner.WaitEnded(), "Main did not end on the quit message");
					Assert.Null(runner.Error);
				}
				finally
				{
					EndMain(domain, runner);
				}
			}
		}

		[Fact]
		public void Main_DalvetiaConfigureDrive_RunsConfigDriveOnlyWhileTheEngineHasNoPlans()
		{
			using (ConfigKept config = new ConfigKept())
			{
				VersionInfo.SetBuildType("dalvetia");
				Process service = StartServiceReady();
				AppDomain domain;
				try
				{
					// With no plans on the engine, the drive argument must open exactly one
					// create-backup wizard whose destination reads E:\, even though the argument
					// gave a lowercase e.
					MainRunner runner = RunMain(out domain, null, "/configureDrive:e");
					try
					{
						Assert.Null(runner.Error);
						Assert.Equal(new string[] { "ConfigWizardForm:" + Text("CreateBackup.Text") + ":E:\\" }, runner.Dialogs());
					}
					finally
					{
						EndMain(domain, runner);
					}
					using (Plan plan = new Plan("Documents", 1))
					{
						// The service is restarted so it loads the new plan. After that the same
						// argument must open nothing, and Main must keep running past 1 s.
						Program.Stop(service);
						service = StartServiceReady();
						runner = RunMain(out domain, null, "/configureDrive:e");
						try
						{
							Assert.Null(runner.Error);
							Assert.Empty(runner.Dialogs());
							Assert.False(runner.WaitEnded(1000));
						}
						finally
						{
							EndMain(domain, runner);
						}
					}
				}
				finally
				{
					Program.Stop(service);
				}
			}
		}

		[Fact]
		public void DalvetiaMessage_WParam1_MainWindowForAPlannedDrive_ConfigDriveOtherwise_WParam2_StorePage()
		{
			string browsed = Program.BrowserLog;
			File.Delete(browsed);
			using (Plan plan = new Plan("Drive E", 0))
			{
				new XMLSettings.Settings("", plan.File).SaveSettingStr("ProviderSettings", "dest", @"E:\Backups");
				Process service = StartServiceReady();
				AppDomain domain;
				// Main is started with the test's own configuration file and the silent argument,
				// so no main window shows at first.
				MainRunner runner = RunMain(out domain, AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, "/silent");
				try
				{
					Assert.DoesNotContain("GartelixMain", runner.VisibleForms());
					// wParam 1 with a drive that a plan backs up opens the main window with no
					// dialog. F has no plan, so the wizard opens and is recorded, which makes the
					// result non-empty.
					Assert.Equal("", runner.Send("ConfigureDalvetiaDrive", 1, 'e'));
					Assert.Contains("GartelixMain", runner.VisibleForms());
					Assert.NotEqual("", runner.Send("ConfigureDalvetiaDrive", 1, 'F'));
					Assert.Equal("", runner.Send("ConfigureDalvetiaDrive", 2, 0));
					// The wait lasts until the log ends in a newline, so the page line has been
					// fully written.
					Until(() => File.Exists(browsed) && File.ReadAllText(browsed).EndsWith("\n"), "the store page");
					Assert.Equal("http://store.vendor.example", File.ReadAllText(browsed).Trim());
					Assert.Equal("", runner.Send("QuitGartelixAutoBackup", 0, 0));
					Assert.True(runner.WaitEnded(), "Main did not end on the quit message");
				}
				finally
				{
					EndMain(domain, runner);
					Program.Stop(service);
					File.Delete(browsed);
				}
			}
		}

		[Fact]
		public void ConfigDrive_NeverRunsTwiceAtOnce_AndRunsAgainAfterwards()
		{
			BMUMonitorShell shell = Program.StartShell("/silent");
			try
			{
				FieldInfo running = typeof(BMUMonitorShell).GetField("mConfiguratorIsRunning", Any);
				// While the flag is set, ConfigDrive must open nothing. Once it is cleared, the
				// wizard opens and the flag is reset afterwards, so a third call opens it again.
				Program.Ui(delegate() { running.SetValue(shell, true); });
				Assert.Empty(Modal(shell, () => shell.ConfigDrive('E')));
				Program.Ui(delegate() { running.SetValue(shell, false); });
				Assert.NotEmpty(Modal(shell, () => shell.ConfigDrive('E')));
				Assert.False(Program.Ui(() => (bool)running.GetValue(shell)));
				Assert.NotEmpty(Modal(shell, () => shell.ConfigDrive('E')));
			}
			finally
			{
				Stop(shell);
			}
		}

		[Fact]
		public void SecondStart_BringsTheRunningCopysMainWindowForward()
		{
			// The expected log line is built from the main window's title resource.
			string raised = "Another instance was started: brought '" + new System.Resources.ResourceManager(typeof(GartelixMain)).GetString("$this.Text") + "' forward";
			// Both counts are taken first, so only lines written by these starts count.
			int starts = LogCount("Completed initialization"), raises = LogCount(raised);
			Process first = Program.Run("GalleVia.exe", "");
			try
			{
				Until(() => LogCount("Completed initialization") > starts, "the first start");
				Thread.Sleep(2000);
				Process second = Program.Run("GalleVia.exe", "");
				// The second start must exit with code 0 and bring the first copy's window
				// forward. The initialization count rises by one only, so the second start never
				// initializes.
				Assert.True(second.WaitForExit(30000), "the second start did not exit");
				Assert.Equal(0, second.ExitCode);
				Until(() => LogCount(raised) > raises, "the main window to come forward");
				Assert.False(first.HasExited);
				Assert.Equal(starts + 1, LogCount("Completed initialization"));
			}
			finally
			{
				Program.Stop(first);
			}
		}

		[Fact]
		public void DeviceWatcher_OverTheShellsWindow_RaisesNotifyWithTheDriveLetter_AnArrivalReachesTheEngine()
		{
			Process service = StartServiceReady();
			BMUMonitorShell shell = Program.StartShell("/silent");
			// The buffer is filled as a DEV_BROADCAST_VOLUME, and the finally block frees it.
			IntPtr volume = Marshal.AllocHGlobal(20);
			string log = Galvilix.Utility.RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
			long before = new FileInfo(log).Length;
			try
			{
				DeviceEventWatcher watcher = Program.Ui(() => Field<DeviceEventWatcher>(shell, "mDeviceEventWatcher"));
				// The watcher must listen on the shell's own window handle.
				Assert.Equal(Program.Ui(() => shell.Handle), watcher.Handle);
				List<string> seen = new List<string>();
				watcher.Notify += delegate(object sender, DeviceEventArgs a) { seen.Add(a.Event.ToString("x") + " " + a.DriveLetter); };
				// The fields are size, device type, reserved, unit mask and flags. The unit mask 1
				// << ('E' - 'A') is 1 << 4 = 16, which selects drive E.
				Marshal.WriteInt32(volume, 0, 18);
				Marshal.WriteInt32(volume, 4, 2);
				Marshal.WriteInt32(volume, 8, 0);
				Marshal.WriteInt32(volume, 12, 1 << ('E' - 'A'));
				Marshal.WriteInt16(volume, 16, 0);
				Program.Ui(delegate()
				{
					// WndProc is called directly with a device-arrival message, as the window
					// would receive it.
					Call(watcher, "WndProc", Message.Create(shell.Handle, (int)WindowsMessage.WM_DEVICECHANGE, (IntPtr)WindowsMessage.DBT_DEVICEARRIVAL, volume));
				});
				// The event is formatted in hex, so arrival reads 8000, followed by the drive
				// letter from the mask.
				Assert.Equal(new string[] { "8000 E" }, seen.ToArray());
				// Only the log text written after the saved length is searched.
				Assert.Contains("Device Arrived: E:\\", Program.ReadFrom(log, before));
			}
			finally
			{
				Marshal.FreeHGlobal(volume);
				Stop(shell);
				Program.Stop(service);
			}
		}

		static object BackOffUntil()
		{
			// Null when the key or value is absent.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryBase))
				return key == null ? null : key.GetValue("BackOffUntil");
		}

		// Xvfb has no window manager, so nothing activates windows: the test hands the main window WM_ACTIVATE.
		static void Activate(Form form, bool active)
		{
			Call(form, "WndProc", Message.Create(form.Handle, 0x0006, (IntPtr)(active ? 1 : 0), IntPtr.Zero));
			Assert.Equal(active, ((GartelixMain)form).IsActive);
		}

		[Fact]
		public void BackOff_WritesBackOffUntilFromTheLastInput_ZeroWhileTheMainWindowIsActive()
		{
			using (ConfigKept config = new ConfigKept())
			using (Plan plan = new Plan("Documents", 0))
			{
				config.Set("Behavior", "EnableBackOff", "True");
				Registry.LocalMachine.DeleteSubKeyTree(RegistryBase, false); // as installed: the service's start makes the key
				// The folder gets a unique name, and the include rule ties it to the plan.
				string source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "src-" + Guid.NewGuid())).FullName;
				Galvilix.DataClad.DataAccess.ProcessingRules rules = new Galvilix.DataClad.DataAccess.ProcessingRules();
				Galvilix.DataClad.ProcessingRulesHelper.AddRuleWithFilters(rules, Guid.NewGuid(), true, true, "Backup", "test", "Include", new Guid(plan.Id), new string[] { source });
				// The rules file is written before the service starts.
				rules.WriteXml(ConfigManager.Instance.AppDataPath("BackupRules.xml"));
				Process service = StartServiceReady();
				BMUMonitorShell shell = Program.StartShell("/silent");
				try
				{
					// The service creates the key and the value, so the test first waits for them
					// and for Idle.
					Program.WaitFor(() => BackOffUntil() != null && shell.Status == StatusCode.Idle, "BackOffUntil and the engine");
					TimeBomb.CreateRegistryTimeBomb(RegistryBase, 30); // a trial, removed with the key at the end
					Program.Ui(delegate() { shell.ShowBackupMonitor(); Activate(Main(shell), true); });
					// While the main window is active the value must be 0.
					Program.WaitFor(() => Convert.ToInt64(BackOffUntil()) == 0, "BackOffUntil 0 while the main window is active");
					DateTime before = DateTime.Now;
					Program.Ui(delegate()
					{
						Rectangle area = Main(shell).RectangleToScreen(Main(shell).ClientRectangle);
						// Two cursor moves inside the window count as user input.
						Cursor.Position = new Point(area.Left + 20, area.Top + 40);
						Cursor.Position = new Point(area.Left + 30, area.Top + 50);
					});
					Thread.Sleep(1500);
					DateTime after = DateTime.Now;
					Program.Ui(delegate() { Activate(Main(shell), false); });
					Program.WaitFor(() => Convert.ToInt64(BackOffUntil()) != 0, "BackOffUntil once the main window is no longer active");
					long until = Convert.ToInt64(BackOffUntil());
					// The value must be the last input plus 10 s, in ticks. If before is at T and
					// after at T + 1.5 s, until must fall between T + 10 s and T + 11.5 s.
					Assert.InRange(until, before.AddSeconds(10).Ticks, after.AddSeconds(10).Ticks);
					// The engine holds its passes until then.
					string stored = Path.Combine(plan.Dest, source.TrimStart('/'), "a.txt");
					File.WriteAllText(Path.Combine(source, "a.txt"), "a");
					Program.Ui(delegate() { shell.DoVerifyBackups(); });
					Thread.Sleep(2000);
					// Two seconds after asking for a pass, still before until, the file must not
					// be stored yet.
					Assert.True(DateTime.Now.Ticks < until && !File.Exists(stored), "no pass before BackOffUntil");
					Program.WaitFor(() => File.Exists(stored), "the pass after BackOffUntil");
					Assert.True(DateTime.Now.Ticks >= until);
				}
				finally
				{
					Stop(shell);
					Program.Stop(service);
					Registry.LocalMachine.DeleteSubKeyTree(RegistryBase, false);
					File.Delete(ConfigManager.Instance.AppDataPath("BackupRules.xml"));
					Directory.Delete(source, true);
					// The plan's instance folder is removed only if one was created.
					if (Directory.Exists(Path.Combine(ConfigManager.Instance.InstanceDir, plan.Id)))
						Directory.Delete(Path.Combine(ConfigManager.Instance.InstanceDir, plan.Id), true);
				}
			}
		}

		/// <summary>
		/// Each plan's error database sits in app data and is named after the plan's GUID.
		/// </summary>
		static string ErrorsFile(Plan plan) { return ConfigManager.Instance.AppDataPath(new Guid(plan.Id).ToString()) + "-errors.db3"; }

		[Fact]
		public void AlertScreens_LinksCallTheShell_ErrorLogOfTheFirstPlanWithErrors_RemindLater()
		{
			// The test expects the trial under the registry key to count as expired before it
			// begins.
			Assert.True(TimeBomb.Expired(RegistryBase));
			using (Plan clean = new Plan("Clean", 1))
			using (Plan failing = new Plan("Failing", 1))
			{
				// Only the Failing plan has an error recorded, so the error log must open for that
				// plan.
				new SQLiteFileError(ErrorsFile(failing)).Add("/home/user/locked.doc", ErrorDefinitions.FileErrorResultCode.AccessDenied, "denied");
				Process service = StartServiceReady();
				BMUMonitorShell shell = Program.StartShell("/silent");
				try
				{
					Program.WaitFor(() => shell.EngineController.EnumMessageSinkControllers().Length == 2, "the plans");
					SummaryAlertForm summary = Program.Ui(() => new SummaryAlertForm(shell));
					// GOTO_DASHBOARD makes the first link open the error log of the first plan
					// with errors. Display fades the form in, hence the wait for full opacity.
					Program.Ui(delegate() { summary.Link1Type = LinkType.GOTO_DASHBOARD; summary.Display(); });
					Program.WaitFor(() => summary.Opacity == 1, "the summary to fade in");
					List<string> dialogs = Modal(shell, () => Click(summary.MsgLinkLabel1));
					Assert.Equal(1, dialogs.Count);
					Assert.StartsWith("ErrorLogDlg:", dialogs[0]);
					Assert.Contains("Failing", dialogs[0]);
					// The click must hide the summary and show the main window.
					Program.Ui(delegate() { Assert.False(summary.Visible); Assert.True(Main(shell).Visible); summary.Close(); });

					ExpireAlertForm expire = Program.Ui(() => new ExpireAlertForm(shell, 5, true));
					Program.Ui(delegate()
					{
						ComponentResourceManager designer = new ComponentResourceManager(typeof(ExpireAlertForm));
						// The descriptions are formatted from the form's designer resources, with
						// the day count 5 and the form's own title.
						Assert.Equal(String.Format(designer.GetString("mDesc.Text"), 5), Field<Label>(expire, "mDesc").Text);
						Assert.Equal(String.Format(designer.GetString("mDesc2.Text"), expire.Text), Field<Label>(expire, "mDesc2").Text);
						expire.Display();
						Assert.True(expire.Visible);
						Assert.Equal(1.0, expire.Opacity);
					});
					// Remind Later opens no dialog and disposes the form.
					Assert.Empty(Modal(shell, () => Click(Field<LinkLabel>(expire, "mRemindLaterLinkLabel"))));
					Assert.True(Program.Ui(() => expire.IsDisposed));
					int balloons = LogCount("Balloon: " + Text("BalloonCaptionTrialExpired.Text"));
					Program.Ui(delegate()
					{
						// The reminder timer is found among the shell's components by its 300000
						// ms (five minute) interval. A tick must show one trial-expired balloon.
						System.Windows.Forms.Timer reminder = null;
						foreach (IComponent c in Field<IContainer>(shell, "components").Components)
							if (c is System.Windows.Forms.Timer && ((System.Windows.Forms.Timer)c).Interval == 300000)
								reminder = (System.Windows.Forms.Timer)c;
						Assert.True(reminder.Enabled);
						Call(reminder, "OnTick", EventArgs.Empty);
					});
					Assert.Equal(balloons + 1, LogCount("Balloon: " + Text("BalloonCaptionTrialExpired.Text")));

					expire = Program.Ui(() => new ExpireAlertForm(shell, 0, false));
					Program.Ui(delegate()
					{
						// With 0 days and false, the form must show the files-not-protected text
						// and hide the offer link. More Info opens the evaluation form.
						Assert.Equal(Text("FilesNotProtected.Text"), Field<Label>(expire, "mDesc").Text);
						Assert.False(Field<LinkLabel>(expire, "mOfferLinkLabel").Visible);
						expire.Display();
					});
					dialogs = Modal(shell, () => Field<Button>(expire, "mMoreInfoButton").PerformClick());
					Assert.Equal(1, dialogs.Count);
					Assert.StartsWith("EvalForm:", dialogs[0]);
					Assert.True(Program.Ui(() => expire.IsDisposed));
				}
				finally
				{
					Stop(shell);
					Program.Stop(service);
					File.Delete(ErrorsFile(failing));
				}
			}
		}

		[Fact]
		public void SummaryAlert_LinkTypes()
		{
			BMUMonitorShell shell = Program.StartShell("/silent");
			try
			{
				SummaryAlertForm summary = Program.Ui(() => new SummaryAlertForm(shell));
				Program.Ui(delegate() { summary.Display(); });
				// With the default link type, the first link opens nothing and hides the summary
				// without creating the main window.
				Assert.Empty(Modal(shell, () => Click(summary.MsgLinkLabel1)));
				Program.Ui(delegate() { Assert.False(summary.Visible); Assert.Null(Main(shell)); });
				Program.Ui(delegate() { summary.Link1Type = LinkType.GOTO_CONFIGUREWIZARD; summary.Show(); });
				// GOTO_CONFIGUREWIZARD makes the same link open a dialog, and the second link
				// opens the evaluation form.
				Assert.NotEmpty(Modal(shell, () => Click(summary.MsgLinkLabel1)));
				Program.Ui(delegate() { summary.Show(); });
				List<string> dialogs = Modal(shell, () => Click(summary.MsgLinkLabel2));
				Assert.Equal(1, dialogs.Count);
				Assert.StartsWith("EvalForm:", dialogs[0]);
				Program.Ui(delegate() { Assert.False(summary.Visible); summary.Close(); });
			}
			finally
			{
				Stop(shell);
			}
		}
	}

	// Runs GalleVia's own Main in an application domain of its own (the quit message's Application.Exit then ends only
	// that domain's message loop). Modal dialogs that open (the create-backup wizard) are noted and cancelled.
	public class MainRunner : MarshalByRefObject
	{
		/// <summary>
		/// Read from the test thread through the proxy and written by CancelDialogs, so every
		/// access takes its lock.
		/// </summary>
		readonly List<string> mDialogs = new List<string>();
		/// <summary>
		/// Written by the thread that runs Main and read by the polling threads.
		/// </summary>
		volatile bool mEnded;
		Exception mError;

		/// <summary>
		/// A null lease keeps the runner alive until its domain unloads, so the test's proxy does
		/// not expire during long waits.
		/// </summary>
		public override object InitializeLifetimeService() { return null; }

		/// <summary>
		/// Null until Main has created the shell.
		/// </summary>
		static BMUMonitorShell Shell { get { return (BMUMonitorShell)typeof(BMUMonitorApp).GetField("mBMUMonitorShell", WelcomeDevicesAndAlertsTests.Any).GetValue(null); } }

		public void Start(string[] args)
		{
			Thread main = new Thread(delegate()
			{
				try { typeof(BMUMonitorApp).GetMethod("Main", WelcomeDevicesAndAlertsTests.Any).Invoke(null, new object[] { args }); }
				catch (TargetInvocationException e) { mError = e.InnerException; }
				mEnded = true;
			});
			// Windows Forms needs a single-threaded apartment for Main's thread.
			main.SetApartmentState(ApartmentState.STA);
			main.Start();
			// A background thread, so the dialog loop never keeps the domain's process alive.
			new Thread(CancelDialogs) { IsBackground = true }.Start();
			// Start returns once Main has ended or the shell's static quit-message id is non-zero.
			WelcomeDevicesAndAlertsTests.Until(() => mEnded || (uint)typeof(BMUMonitorShell).GetField("sQuitGartelixMessage", WelcomeDevicesAndAlertsTests.Any).GetValue(null) != 0, "Main to start");
		}

		void CancelDialogs()
		{
			List<Form> cancelled = new List<Form>();
			// Every 200 ms until Main ends, new modal forms are recorded and cancelled on the
			// shell's thread. Each entry is type, title and, when present, the text of an mDest
			// control found at any depth.
			while (!mEnded)
			{
				BMUMonitorShell shell = Shell;
				if (shell != null && shell.IsHandleCreated && !shell.IsDisposed)
					try
					{
						shell.Invoke((MethodInvoker)delegate()
						{
							foreach (Form f in Application.OpenForms)
								if (f.Modal && f.Visible && !cancelled.Contains(f))
								{
									cancelled.Add(f);
									Control[] dest = f.Controls.Find("mDest", true);
									lock (mDialogs)
										mDialogs.Add(f.GetType().Name + ":" + f.Text + (dest.Length > 0 ? ":" + dest[0].Text : ""));
									Form form = f;
									form.BeginInvoke((MethodInvoker)delegate() { form.DialogResult = DialogResult.Cancel; });
								}
						});
					}
					catch (Exception) { }
				Thread.Sleep(200);
			}
		}

		public string Error { get { return mError == null ? null : mError.ToString(); } }

		public string[] Dialogs() { lock (mDialogs) return mDialogs.ToArray(); }

		public bool WaitEnded(int milliseconds = 30000)
		{
			// Defaults to 30 s and returns whether Main has ended by then.
			for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); !mEnded && DateTime.Now < end; )
				Thread.Sleep(100);
			return mEnded;
		}

		public string[] VisibleForms()
		{
			// Runs on the shell's thread and lists the type names of the visible forms.
			return (string[])Shell.Invoke((Func<string[]>)delegate()
			{
				List<string> names = new List<string>();
				foreach (Form f in Application.OpenForms)
					if (f.Visible)
						names.Add(f.GetType().Name);
				return names.ToArray();
			});
		}

		// Hands the shell the registered window message; returns "" or what the message led to (dialogs, errors).
		public string Send(string name, int wParam, int lParam)
		{
			BMUMonitorShell shell = Shell;
			List<string> result = WelcomeDevicesAndAlertsTests.Modal(shell, delegate()
			{
				// RegisterWindowMessage returns the same id the shell registered for the name, so
				// WndProc handles the message as if another program had posted it.
				Message m = Message.Create(shell.Handle, (int)User32.RegisterWindowMessage(name), (IntPtr)wParam, (IntPtr)lParam);
				WelcomeDevicesAndAlertsTests.Call(shell, "WndProc", m);
			}, OnUi);
			return String.Join(";", result.ToArray());
		}

		// After the quit message the shell is gone: no more dialogs to look for.
		static List<Form> OnUi(Func<List<Form>> f)
		{
			try { return (List<Form>)Shell.Invoke(f); }
			catch (Exception) { return new List<Form>(); }
		}

		public void Stop()
		{
			// The quit message is sent only while Main is running, and a failure to send it is
			// ignored.
			if (!mEnded)
				try { Send("QuitGartelixAutoBackup", 0, 0); } catch (Exception) { }
			WaitEnded();
			// This runs inside the child domain, so the channel released here belongs to that
			// domain, before AppDomain.Unload.
			IChannel channel = ChannelServices.GetChannel("Gartelix_Client");
			if (channel != null)
				ChannelServices.UnregisterChannel(channel);
		}
	}
}
