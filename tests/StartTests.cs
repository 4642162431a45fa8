using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using Xunit;

namespace GalleVia.Tests
{
	public class StartTests
	{
		static string Text(string key) { return Program.Strings.GetString(key); }

		static BackupDestinationActivityPanel[] Panels(BMUMonitorShell shell)
		{
			object main = Program.Field(shell, "mGartelixMain");
			if (main == null)
				return new BackupDestinationActivityPanel[0];
			Control list = (Control)Program.Field(main, "mMessageSinkPanelListBox");
			BackupDestinationActivityPanel[] panels = new BackupDestinationActivityPanel[list.Controls.Count];
			list.Controls.CopyTo(panels, 0);
			return panels;
		}

		static string Label(BackupDestinationActivityPanel panel, string name)
		{
			return ((Control)Program.Field(panel, name)).Text;
		}

		[Fact]
		public void Start_ShowsTrayAndMainWindowWithAPanelPerPlan()
		{
			using (Plan docs = new Plan("Documents", 3))
			using (Plan photos = new Plan("Photos", 1))
			{
				Process service = Program.StartService();
				BMUMonitorShell shell = Program.StartShell();
				try
				{
					Program.Ui(delegate() { shell.ConfigureIfNecessary(); shell.ShowBackupMonitor(); });
					Program.WaitFor(() => Panels(shell).Length == 2 && Array.TrueForAll(Panels(shell), p => Label(p, "mFreeSpaceLabel").Length > 0) && shell.NotifyIcon.Text == Text("BackupUpToDate.Text"), "two filled panels and the idle tray text");
					Program.Ui(delegate()
					{
						BackupDestinationActivityPanel[] panels = Panels(shell);
						Array.Sort(panels, (a, b) => String.Compare(a.DestinationName, b.DestinationName));
						Assert.Equal("Documents", panels[0].DestinationName);
						Assert.StartsWith("3 " + Text("Items.Text"), Label(panels[0], "mFilesBackedUpLabel"));
						Assert.StartsWith("1 " + Text("Item.Text"), Label(panels[1], "mFilesBackedUpLabel"));
						Assert.EndsWith(" free", Label(panels[1], "mFreeSpaceLabel"));
						Form main = (Form)Program.Field(shell, "mGartelixMain");
						Assert.True(main.Visible);
						Assert.Equal(Text("Actions.Text"), main.Menu.MenuItems[0].Text);
					});
					string log = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
					Assert.Contains("Completed initialization", File.ReadAllText(log));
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
					System.Threading.Thread.Sleep(2000);
					Assert.Equal(StatusCode.NotResponding, Program.Ui(() => shell.Status));
					Assert.Equal(0, Program.Ui(() => shell.EngineController.EnumMessageSinkControllers().Length));
					service = Program.StartService();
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

		[Fact]
		public void SecondStart_ExitsAndLeavesTheFirstRunning()
		{
			Process first = Program.Run("GalleVia.exe", "/silent");
			try
			{
				string log = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
				long before = File.Exists(log) ? new FileInfo(log).Length : 0;
				Program.WaitFor(() => File.Exists(log) && Program.ReadFrom(log, before).Contains("Completed initialization"), "the first start");
				Process second = Program.Run("GalleVia.exe", "/silent");
				Assert.True(second.WaitForExit(30000), "the second start did not exit");
				Assert.Equal(0, second.ExitCode);
				Assert.False(first.HasExited);
				Assert.Contains("Another instance is running (process " + first.Id + ")", Program.ReadFrom(log, before));
			}
			finally
			{
				Program.Stop(first);
			}
		}

		[Theory]
		[InlineData(StatusCode.Idle, "MessageBoxNoBackupFoundCaption.Text", true, false)]
		[InlineData(StatusCode.Paused, "GartelixSuspended.Text", true, true)]
		[InlineData(StatusCode.InProgress | StatusCode.Processing, "BackupInProgress.Text", true, false)]
		[InlineData(StatusCode.InProgress | StatusCode.CatchingUp, "BackupPending.Text", true, false)]
		[InlineData(StatusCode.ErrDestSpaceFull, "ErrorOccured.Text", null, null)]
		public void TrayTextAndSuspendItemFollowTheStatus(StatusCode status, string key, bool? suspendEnabled, bool? suspendChecked)
		{
			BMUMonitorShell shell = Program.StartShell("/silent");
			try
			{
				Program.Ui(delegate()
				{
					typeof(BMUMonitorShell).GetMethod("UpdateSystemTrayIcon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(shell, new object[] { status });
					Assert.Equal(Text(key), shell.NotifyIcon.Text);
					MenuItem suspend = (MenuItem)Program.Field(shell, "mSuspendBackupsMenuItem");
					if (suspendEnabled != null)
					{
						Assert.Equal(suspendEnabled.Value, suspend.Enabled);
						Assert.Equal(suspendChecked.Value, suspend.Checked);
					}
				});
			}
			finally
			{
				Program.StopShell(shell);
			}
		}
	}
}
