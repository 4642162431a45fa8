/*
 * Checks how the monitor shell starts: with the service running it shows the tray text and a main
 * window with one activity panel per plan, and without the service it reports NotResponding until
 * one starts. The Engine proxy is put into the shell's private engine-controller field by
 * reflection, so the tray text and the suspend item can be checked for chosen statuses with no
 * service at all. Each test starts its own shell. Its finally block puts back any swapped
 * controller before stopping the shell and service.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.DataClad;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using Xunit;

namespace GalleVia.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Assertions compare against resource strings rather than literals, so they hold whatever
		/// the resource text is.
		/// </summary>
		static string Text(string key) { return Program.Strings.GetString(key); }

		/// <summary>
		/// Returns an empty array while the main window does not exist yet, so WaitFor conditions
		/// can call this before the window is created.
		/// </summary>
		static BackupDestinationActivityPanel[] Panels(BMUMonitorShell shell)
		{
			object main = Program.Field(shell, "mGartelixMain");
			if (main == null)
				return new BackupDestinationActivityPanel[0];
			// The copy into a typed array expects every child of the list box to be a
			// BackupDestinationActivityPanel.
			Control list = (Control)Program.Field(main, "mMessageSinkPanelListBox");
			BackupDestinationActivityPanel[] panels = new BackupDestinationActivityPanel[list.Controls.Count];
			list.Controls.CopyTo(panels, 0);
			return panels;
		}

		/// <summary>
		/// Reads the Text of a private control of the panel, looked up by field name.
		/// </summary>
		static string Label(BackupDestinationActivityPanel panel, string name)
		{
			return ((Control)Program.Field(panel, name)).Text;
		}

		[Fact]
		public void Start_ShowsTrayAndMainWindowWithAPanelPerPlan()
		{
			// The item counts, 3 and 1, feed the plural and singular checks below. The plans are
			// disposed only after the finally block has stopped the shell and service.
			using (Plan docs = new Plan("Documents", 3))
			using (Plan photos = new Plan("Photos", 1))
			{
				Process service = Program.StartService();
				BMUMonitorShell shell = Program.StartShell();
				try
				{
					// ConfigureIfNecessary runs before ShowBackupMonitor, and both run together in
					// one UI call.
					Program.Ui(delegate() { shell.ConfigureIfNecessary(); shell.ShowBackupMonitor(); });
					// Panels fill in asynchronously, so the test waits for both panels, a
					// non-empty free-space label on each, and the up-to-date tray text before
					// asserting anything.
					Program.WaitFor(() => Panels(shell).Length == 2 && Array.TrueForAll(Panels(shell), p => Label(p, "mFreeSpaceLabel").Length > 0) && shell.NotifyIcon.Text == Text("BackupUpToDate.Text"), "two filled panels and the idle tray text");
					Program.Ui(delegate()
					{
						BackupDestinationActivityPanel[] panels = Panels(shell);
						// Sorting by name puts Documents first and Photos second whatever order
						// the list box holds them in.
						Array.Sort(panels, (a, b) => String.Compare(a.DestinationName, b.DestinationName));
						Assert.Equal("Documents", panels[0].DestinationName);
						// Three items take the plural resource key and one item takes the singular
						// key.
						Assert.StartsWith("3 " + Text("Items.Text"), Label(panels[0], "mFilesBackedUpLabel"));
						Assert.StartsWith("1 " + Text("Item.Text"), Label(panels[1], "mFilesBackedUpLabel"));
						Assert.EndsWith(" free", Label(panels[1], "mFreeSpaceLabel"));
						Form main = (Form)Program.Field(shell, "mGartelixMain");
						Assert.True(main.Visible);
						Assert.Equal(Text("Actions.Text"), main.Menu.MenuItems[0].Text);
					});
					// Reading from offset 0 searches the whole current log file.
					string log = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
					Assert.Contains("Completed initialization", Program.ReadFrom(log, 0));
				}
				finally
				{
					Program.StopShell(shell);
					Program.Stop(service);
				}
			}
		}

		[Fact]
		public void ServiceDown_ShellRunsNotResponding_ThenAttachesWhenTheServiceStarts()
		{
			using (Plan plan = new Plan("Documents", 2))
			{
				BMUMonitorShell shell = Program.StartShell("/silent");
				Process service = null;
				try
				{
					// The fixed wait gives the shell time to try to attach before NotResponding
					// and the empty plan list are checked.
					System.Threading.Thread.Sleep(2000);
					Assert.Equal(StatusCode.NotResponding, Program.Ui(() => shell.Status));
					Assert.Equal(0, Program.Ui(() => shell.EngineController.EnumMessageSinkControllers().Length));
					service = Program.StartService();
					// One message-sink controller is expected because exactly one plan exists.
					Program.WaitFor(() => shell.Status == StatusCode.Idle && shell.EngineController.EnumMessageSinkControllers().Length == 1, "the engine to attach");
					Assert.Equal(Text("BackupUpToDate.Text"), Program.Ui(() => shell.NotifyIcon.Text));
				}
				finally
				{
					Program.StopShell(shell);
					if (service != null)
						Program.Stop(service);
				}
			}
		}

		// The engine as the shell sees it: Idle, with one plan of the given status (none when that is Idle too).
		sealed class Engine : RealProxy
		{
			/// <summary>
			/// The status that plan proxies report. The controller proxy itself always reports
			/// Idle, and when this value is plain Idle it hands out no plans.
			/// </summary>
			readonly StatusCode mPlan;
			public Engine(Type type, StatusCode plan) : base(type) { mPlan = plan; }
			/// <summary>
			/// Static, so it is shared by every proxy. PathToSettings returns it.
			/// </summary>
			public static string Settings;
			/// <summary>
			/// The number of GetName calls that throw before any succeeds. With 1, the first call
			/// tests 1 &gt; 0, leaves 0 and throws. The next tests 0 &gt; 0, leaves -1 and falls
			/// through to return "Documents".
			/// </summary>
			public static int NameFailures;

			/// <summary>
			/// Every call on the transparent proxy arrives here and is answered by method name.
			/// Methods not matched get a null return value.
			/// </summary>
			public override IMessage Invoke(IMessage message)
			{
				IMethodCallMessage call = (IMethodCallMessage)message;
				object result = null;
				// GetProxiedType tells the controller proxy apart from the plan proxies built for
				// EnumMessageSinkControllers.
				if (call.MethodName == "GetStatus")
					result = GetProxiedType() == typeof(IEngineController) ? StatusCode.Idle : mPlan;
				else if (call.MethodName == "EnumMessageSinkControllers")
					result = mPlan == StatusCode.Idle ? new IMessageSinkController[0] : new IMessageSinkController[] { (IMessageSinkController)new Engine(typeof(IMessageSinkController), mPlan).GetTransparentProxy() };
				else if (call.MethodName == "GetName" && NameFailures-- > 0)
					return new ReturnMessage(new System.Runtime.Remoting.RemotingException("the service went away"), call);
				else if (call.MethodName == "GetName" || call.MethodName == "PathToSettings")
					result = call.MethodName == "GetName" ? "Documents" : Settings;
				// No out arguments are returned, and the caller's logical call context is passed
				// back.
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		/// <summary>
		/// Each row gives a plan status, the resource key the tray text must match, and the
		/// expected Enabled of the suspend item. Null skips the menu check.
		/// </summary>
		[Theory]
		[InlineData(StatusCode.Idle, "MessageBoxNoBackupFoundCaption.Text", true)]
		[InlineData(StatusCode.InProgress | StatusCode.Processing | StatusCode.TransferringMask, "BackupInProgress.Text", true)]
		[InlineData(StatusCode.InProgress | StatusCode.CatchingUp | StatusCode.CheckingMask, "BackupPending.Text", true)]
		[InlineData(StatusCode.Paused | StatusCode.PausedMask | StatusCode.ErrDestSpaceFull | StatusCode.UIRMask, "ErrorOccured.Text", null)]
		public void TrayTextAndSuspendItemFollowTheEngineStatus(StatusCode plan, string key, bool? suspendEnabled)
		{
			BMUMonitorShell shell = Program.StartShell("/silent");
			// The shell's own controller is saved in attached and written back in finally, so the
			// shell is stopped with the controller it started with.
			FieldInfo engine = typeof(BMUMonitorShell).GetField("mEngineController", BindingFlags.NonPublic | BindingFlags.Instance);
			object attached = engine.GetValue(shell);
			try
			{
				// Only the engine controller field is replaced; the test then waits for the tray
				// text to follow the proxy's status.
				Program.Ui(() => engine.SetValue(shell, new Engine(typeof(IEngineController), plan).GetTransparentProxy()));
				Program.WaitFor(() => shell.NotifyIcon.Text == Text(key), "the tray text of the status");
				MenuItem suspend = (MenuItem)Program.Field(shell, "mSuspendBackupsMenuItem");
				// The suspend item is expected to be unchecked in every case it is checked.
				if (suspendEnabled != null)
					Assert.Equal(new bool[] { suspendEnabled.Value, false }, Program.Ui(() => new bool[] { suspend.Enabled, suspend.Checked }));
			}
			finally
			{
				Program.Ui(() => engine.SetValue(shell, attached));
				Program.StopShell(shell);
			}
		}

		[Fact]
		public void MainWindow_APlanWhosePanelFailsOnce_ShowsOnTheNextStatus()
		{
			using (Plan plan = new Plan("Documents", 1))
			{
				BMUMonitorShell shell = Program.StartShell("/silent");
				FieldInfo engine = typeof(BMUMonitorShell).GetField("mEngineController", BindingFlags.NonPublic | BindingFlags.Instance);
				object attached = engine.GetValue(shell);
				// PathToSettings will return the plan's real settings file, so the panel can read
				// its data.
				Engine.Settings = plan.File;
				// The first GetName throws a RemotingException. The panel must still appear on a
				// later status update.
				Engine.NameFailures = 1;
				try
				{
					// Combining IdleMask keeps the status from equalling plain Idle, so
					// EnumMessageSinkControllers hands out one plan proxy.
					Program.Ui(() => engine.SetValue(shell, new Engine(typeof(IEngineController), StatusCode.Idle | StatusCode.IdleMask).GetTransparentProxy()));
					Program.Ui(() => shell.ShowBackupMonitor());
					Program.WaitFor(() => Panels(shell).Length == 1 && Panels(shell)[0].DestinationName == "Documents", "the plan's panel");
				}
				finally
				{
					Program.Ui(() => engine.SetValue(shell, attached));
					Program.StopShell(shell);
				}
			}
		}
	}
}
