/*
 * Runs the backup engine end to end with the real service process and shell. Each test builds
 * plans whose temporary source folders and rules are gathered in mPlans, mFolders and mRules.
 * Start then writes the rules file and launches the service and shell, in that order. The test
 * drives the shell on its UI thread and polls panel labels, log files, destination folders and
 * sink statuses until the expected state shows. Dispose stops the shell, then the service, deletes
 * each plan's instance folder and errors database, the source folders and the rules file, and
 * writes the saved preferences back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using Xunit;

namespace GalleVia.Tests
{
	// The engine's backup pass, errors, verify, clean-up, password and out of space, with the real service and shell.
	public class BackupPassTests : IDisposable
	{
		readonly List<Plan> mPlans = new List<Plan>();
		readonly List<string> mFolders = new List<string>();
		readonly ProcessingRules mRules = new ProcessingRules();
		readonly Trial mTrial = new Trial();
		/// <summary>
		/// Lives in the per-user data folder and is deleted in Dispose.
		/// </summary>
		static readonly string RulesPath = ConfigManager.Instance.AppDataPath("BackupRules.xml");
		static readonly string PrefsPath = Path.Combine(Program.InstallDir, "config/UserPrefs.xml");
		/// <summary>
		/// Read when the test object is built and written back in Dispose, so any preference a test
		/// changes is undone.
		/// </summary>
		readonly string mPrefs = File.ReadAllText(PrefsPath);
		Process mService;
		BMUMonitorShell mShell;

		/// <summary>
		/// Resource text by key; expected labels and log lines are built from it rather than from
		/// literal text.
		/// </summary>
		static string Text(string key) { return Program.Strings.GetString(key); }

		// A plan backing up a new source folder with the given files (name = content) through one Include rule.
		Plan NewPlan(string name, out string source, params string[] files)
		{
			Plan plan = new Plan(name, 0);
			mPlans.Add(plan);
			source = Folder();
			foreach (string file in files)
			{
				// Creates any subfolder first, for names such as "sub/c.txt". Each file's content
				// is its own name, so a copy can be checked by reading it: the stored "p2.jpg"
				// must read "p2.jpg".
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(source, file)));
				File.WriteAllText(Path.Combine(source, file), file);
			}
			Rule(plan, "Include", source, true);
			return plan;
		}

		string Folder()
		{
			// The GUID keeps folders from different tests and runs apart.
			string folder = Path.Combine(Path.GetTempPath(), "src-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			mFolders.Add(folder);
			return folder;
		}

		void Rule(Plan plan, string action, string path, bool enabled)
		{
			// The plan's Id, as a Guid, ties the rule to that plan; a disabled rule is still
			// recorded but is expected to copy nothing.
			ProcessingRulesHelper.AddRuleWithFilters(mRules, Guid.NewGuid(), enabled, true, "Backup", "test", action, new Guid(plan.Id), new string[] { path });
		}

		void Start()
		{
			// Written only here, before the service and shell start, so rules added to mRules
			// after Start stay in memory.
			mRules.WriteXml(RulesPath);
			mService = Program.StartService();
			mShell = Program.StartShell();
			Program.Ui(delegate() { mShell.ShowBackupMonitor(); });
		}

		public void Dispose()
		{
			// Both checks allow for a test that returns before Start, or one that has already
			// stopped the service and cleared mService.
			if (mShell != null)
				Program.StopShell(mShell);
			if (mService != null)
				Program.Stop(mService);
			foreach (Plan plan in mPlans)
			{
				plan.Dispose();
				if (Directory.Exists(Path.Combine(ConfigManager.Instance.InstanceDir, plan.Id)))
					Directory.Delete(Path.Combine(ConfigManager.Instance.InstanceDir, plan.Id), true);
				// Same name the errors test opens: the lower-cased plan id plus "-errors.db3".
				// File.Delete does nothing when the file is missing.
				File.Delete(ConfigManager.Instance.AppDataPath(plan.Id.ToLower()) + "-errors.db3");
			}
			foreach (string folder in mFolders)
				Directory.Delete(folder, true);
			File.Delete(RulesPath);
			File.WriteAllText(PrefsPath, mPrefs);
			mTrial.Dispose();
		}

		IMessageSinkController Sink(Plan plan) { return mShell.EngineController.GetMessageSinkControllerById(new Guid(plan.Id)); }

		/// <summary>
		/// The destination mirrors the full source path under plan.Dest. The leading '/' is trimmed
		/// because Path.Combine returns an absolute second path alone: Dest "/tmp/dst" and source
		/// "/tmp/src-x" give "/tmp/dst/tmp/src-x".
		/// </summary>
		static string Stored(Plan plan, string source) { return Path.Combine(plan.Dest, source.TrimStart('/')); }

		BackupDestinationActivityPanel Panel(Plan plan)
		{
			// Reaches through the shell's private mGartelixMain to its panel list and matches a
			// panel by plan name. It gives null while no panel exists yet; Label then gives "", so
			// a wait simply keeps polling.
			Control list = (Control)Program.Field(Program.Field(mShell, "mGartelixMain"), "mMessageSinkPanelListBox");
			foreach (BackupDestinationActivityPanel panel in list.Controls)
				if (panel.DestinationName == plan.Name)
					return panel;
			return null;
		}

		string Label(Plan plan, string name)
		{
			BackupDestinationActivityPanel panel = Panel(plan);
			return panel == null ? "" : ((Control)Program.Field(panel, name)).Text;
		}

		/// <summary>
		/// Compares a prefix that stops before the time, so any last-update time matches. The
		/// placeholder is removed: "Last update: {0}" becomes "Last update: ".
		/// </summary>
		bool ShowsComplete(Plan plan) { return Label(plan, "mStatusLabel").StartsWith(Text("BackupComplete.Text") + "\n" + Text("LastUpdateTime.Text").Replace("{0}", "")); }

		// Acts on the first visible T from the UI thread while the code under test shows it modally.
		static void OnDialog<T>(Action<T> act) where T : Form
		{
			// The timer is made on the UI thread, so its Tick runs there while the dialog's modal
			// loop pumps messages. It polls every 200 ms and is disposed before act runs, so act
			// runs once. Call this before the call that shows the dialog, since that call blocks.
			Program.Ui(delegate()
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
						if (form is T && form.Visible)
						{
							timer.Dispose();
							act((T)form);
							return;
						}
				};
				timer.Start();
			});
		}

		[Fact]
		public void Pass_CopiesTheIncludedNewAndChangedFiles_AndPanelsShowBackupComplete()
		{
			string docs, photos, off = Folder();
			// Expected copies are a.txt, "b {draft}.txt" and sub/c.txt. The *.tmp rule drops
			// skip.tmp and the folder rule drops private/e.txt. Thumbs.db is also expected absent,
			// though no rule here names it.
			Plan docsPlan = NewPlan("Documents", out docs, "a.txt", "b {draft}.txt", "sub/c.txt", "sub/skip.tmp", "Thumbs.db", "private/e.txt");
			Plan photosPlan = NewPlan("Photos", out photos, "p1.jpg", "p2.jpg");
			File.WriteAllText(Path.Combine(off, "d.txt"), "d");
			Rule(docsPlan, "Exclude", "*.tmp", true);
			Rule(docsPlan, "Exclude", Path.Combine(docs, "private"), true);
			// A disabled Include for the off folder; d.txt must never reach the destination.
			Rule(docsPlan, "Include", off, false);
			Start();
			Program.WaitFor(() => ShowsComplete(docsPlan) && ShowsComplete(photosPlan), "both panels to show the backup complete");
			// Strips the stored root and its separator to get relative paths. The ordinal sort
			// makes the order fixed, since Directory.GetFiles promises none.
			Assert.Equal(new string[] { "a.txt", "b {draft}.txt", "sub/c.txt" }, Array.ConvertAll(Directory.GetFiles(Stored(docsPlan, docs), "*", SearchOption.AllDirectories), f => f.Substring(Stored(docsPlan, docs).Length + 1)).Sorted());
			Assert.False(Directory.Exists(Stored(docsPlan, off)));
			Assert.Equal("p2.jpg", File.ReadAllText(Stored(photosPlan, Path.Combine(photos, "p2.jpg"))));
			Program.WaitFor(() => Label(docsPlan, "mFilesBackedUpLabel").StartsWith("3 " + Text("Items.Text")), "the count of the files backed up");
			// The plan file's LastUpdateTime is parsed with the invariant culture and must fall
			// within the last minute.
			Assert.InRange(DateTime.Parse(new XMLSettings.Settings("", docsPlan.File).GetSettingStr("Instance", "LastUpdateTime", ""), System.Globalization.CultureInfo.InvariantCulture), DateTime.Now.AddMinutes(-1), DateTime.Now);

			// While suspended changed files wait; after resuming they are copied with the pass's status sequence.
			List<StatusCode> statuses = new List<StatusCode>();
			// Subscribed before the suspend, so the Paused status is the first one recorded. The
			// lock is there because the events may arrive on another thread than the one that
			// reads the list.
			Sink(docsPlan).OnStatusChanged += (s, e) => { lock (statuses) statuses.Add(e.Status); };
			Program.Ui(delegate() { mShell.DoSuspendBackups(); });
			File.WriteAllText(Path.Combine(docs, "a.txt"), "changed a");
			File.WriteAllText(Path.Combine(docs, "b {draft}.txt"), "changed b");
			Program.Ui(delegate() { mShell.DoVerifyBackups(); });
			// A file that must stay uncopied can't be waited for, so the test waits a fixed 2 s.
			// The stored a.txt must still hold its old content, "a.txt".
			Thread.Sleep(2000);
			Assert.Equal("a.txt", File.ReadAllText(Stored(docsPlan, Path.Combine(docs, "a.txt"))));
			Program.Ui(delegate() { mShell.DoResumeBackups(); });
			Program.WaitFor(() => File.ReadAllText(Stored(docsPlan, Path.Combine(docs, "a.txt"))) == "changed a", "the changed file to be copied");
			// The pass counts as ended when the last status recorded is Idle|IdleMask. The last
			// four statuses are then checked as the full sequence.
			Program.WaitFor(() => { lock (statuses) return statuses.Count > 0 && statuses[statuses.Count - 1] == (StatusCode.Idle | StatusCode.IdleMask); }, "the pass to end");
			Assert.Equal("changed b", File.ReadAllText(Stored(docsPlan, Path.Combine(docs, "b {draft}.txt"))));
			lock (statuses)
			{
				Assert.Equal(StatusCode.Paused | StatusCode.PausedMask, statuses[0]);
				Assert.Equal(new StatusCode[] { StatusCode.InProgress | StatusCode.CatchingUp | StatusCode.CheckingMask, StatusCode.BackingUp | StatusCode.TransferringMask,
					StatusCode.Idle | StatusCode.RunningMask | StatusCode.CompleteMask, StatusCode.Idle | StatusCode.IdleMask }, statuses.GetRange(statuses.Count - 4, 4).ToArray());
			}
			// The shell saw this pass: a name with braces is reported as it is, not taken for a format.
			string log = Program.ReadFrom(RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now), 0);
			Assert.Contains(String.Format(Text("SentTo.Text"), "a.txt", "Documents"), log);
			Assert.Contains(String.Format(Text("SentTo.Text"), "b {draft}.txt", "Documents"), log);
		}

		[Fact]
		public void TrialExpired_PassCopiesNothing_TheFilesWait_UntilATrialIsInForce()
		{
			// Ends the trial so the first pass runs with it expired. The using block further down
			// puts a new trial in force only until the copy is seen.
			mTrial.Dispose();
			string source;
			Plan plan = NewPlan("Documents", out source, "a.txt", "b.txt");
			Start();
			string log = RollingTextWriterTraceListener.CurrentLogFileName("GartelixService.exe.log", DateTime.Now);
			Program.WaitFor(() => Program.ReadFrom(log, 0).Contains("Plan " + new Guid(plan.Id) + ": the trial has expired"), "the log to say why nothing is copied");
			Program.WaitFor(() => Label(plan, "mFilesPendingLabel").StartsWith("2 " + Text("Items.Text")) && mShell.NotifyIcon.Text == Text("BackupPending.Text"), "the files waiting");
			Assert.Empty(Directory.GetFiles(plan.Dest, "*", SearchOption.AllDirectories));
			using (new Trial())
			{
				Program.Ui(delegate() { mShell.DoVerifyBackups(); });
				Program.WaitFor(() => ShowsComplete(plan) && File.Exists(Stored(plan, Path.Combine(source, "b.txt"))), "the files copied in the trial");
			}
		}

		[Fact]
		public void UnreadableFile_IsRecordedInTheErrorsDb_AndThePanelShowsTheErrorLink()
		{
			string source;
			Plan plan = NewPlan("Documents", out source, "a.txt", "b.txt");
			Start();
			// Waits until no error link is shown, so the link seen later can only come from the
			// bad file.
			Program.WaitFor(() => ShowsComplete(plan) && !((Control)Program.Field(Panel(plan), "mFileErrorLinkLabel")).Visible, "the backup without errors");
			// Reading /proc/self/mem from its start fails with an I/O error, also for root.
			string bad = Path.Combine(source, "bad.bin");
			// A symbolic link named bad.bin inside the source; ln must exit with 0.
			Assert.Equal(0, Process.Start("ln", "-s /proc/self/mem " + bad).WaitForExitAndCode());
			Program.Ui(delegate() { mShell.DoVerifyBackups(); });
			string link = String.Format(Text("HadErrors.Text"), 1, Text("File.Text"));
			Program.WaitFor(() => ((Control)Program.Field(Panel(plan), "mFileErrorLinkLabel")).Visible && Label(plan, "mFileErrorLinkLabel") == link, "the error link");
			// Assert.Single fails unless the plan's errors database holds exactly one item, and
			// returns that item.
			AutoBackupErrorItem error = (AutoBackupErrorItem)Assert.Single(new SQLiteFileError(ConfigManager.Instance.AppDataPath(plan.Id.ToLower()) + "-errors.db3").GetAll());
			Assert.Equal(bad, error.FileName);
			Assert.Equal((int)ErrorDefinitions.FileErrorResultCode.ReadError, error.ErrorID);
			Assert.Equal(1, Sink(plan).GetFileErrorCount());
		}

		[Fact]
		public void Verify_RecopiesWhatIsMissing()
		{
			string source;
			Plan plan = NewPlan("Documents", out source, "a.txt", "b.txt");
			Start();
			Program.WaitFor(() => ShowsComplete(plan), "the first backup");
			File.Delete(Stored(plan, Path.Combine(source, "a.txt")));
			Program.Ui(delegate() { mShell.DoVerifyBackups(); });
			Program.WaitFor(() => File.Exists(Stored(plan, Path.Combine(source, "a.txt"))), "verify to copy the missing file");
			// Once the plan stays idle after the pass, the panel notes the backup finished and its timer stops.
			string log = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
			// Only log text written after this length counts; it is 0 when the log does not exist
			// yet.
			long before = File.Exists(log) ? new FileInfo(log).Length : 0;
			Program.WaitFor(() => Program.ReadFrom(log, before).Contains("Backup Completed on Documents") && !((System.Windows.Forms.Timer)Program.Field(Panel(plan), "mFinishedTimer")).Enabled, "the finished notice");
		}

		[Fact]
		public void CleanUp_MarksTheChosenFiles_AndAutoDeleteDeletesThemForGood()
		{
			string source;
			Plan plan = NewPlan("Documents", out source, "a.txt", "b.txt");
			Start();
			Program.WaitFor(() => ShowsComplete(plan), "the first backup");
			int listed = 0;
			// Registered before CleanUpDestination, which shows the form modally. listed is
			// therefore set by the time the assertion runs. The first listed item is taken to be
			// a.txt.
			OnDialog<PruneBackupsForm>(form =>
			{
				ListView list = (ListView)Program.Field(form, "mListView");
				listed = list.Items.Count;
				list.Items[0].Checked = true;
				((Button)form.AcceptButton).PerformClick();
			});
			Program.Ui(delegate() { mShell.CleanUpDestination(new Guid(plan.Id)); });
			Assert.Equal(2, listed);
			Assert.True(File.Exists(Stored(plan, Path.Combine(source, "a.txt"))), "marking alone deletes nothing");
			// Set up before DoAutoDelete so the message box it brings up gets OK.
			Program.AnswerMessageBox(DialogResult.OK);
			Program.Ui(delegate() { mShell.DoAutoDelete(); });
			Assert.False(File.Exists(Stored(plan, Path.Combine(source, "a.txt"))));
			// The next pass copies the changed b.txt but not the purged, unchanged a.txt.
			File.WriteAllText(Path.Combine(source, "b.txt"), "changed b");
			Program.Ui(delegate() { mShell.DoVerifyBackups(); });
			Program.WaitFor(() => File.ReadAllText(Stored(plan, Path.Combine(source, "b.txt"))) == "changed b", "the changed file");
			Assert.False(File.Exists(Stored(plan, Path.Combine(source, "a.txt"))));
		}

		[Fact]
		public void OutOfSpace_PausesThePlanWithTheTaskAndBalloon_AndHandlingItResumesThePlan()
		{
			string source;
			Plan plan = NewPlan("Small", out source);
			// Mounts a 64 KiB tmpfs on the destination. If that fails, the test returns before try
			// and before Start, passing without checks, and Dispose's null checks skip the shell
			// and service.
			if (Process.Start("mount", "-t tmpfs -o size=64k tmpfs " + plan.Dest).WaitForExitAndCode() != 0)
				return; // mounting needs root
			try
			{
				// Two files of 30000 bytes (60000) fit in 65536 bytes; a third brings the total to
				// 90000, so the next pass runs out of space.
				for (int i = 1; i <= 2; i++)
					File.WriteAllBytes(Path.Combine(source, "p" + i + ".jpg"), new byte[30000]);
				Start();
				Program.WaitFor(() => ShowsComplete(plan), "the first backup");
				File.WriteAllBytes(Path.Combine(source, "p3.jpg"), new byte[30000]);
				Program.Ui(delegate() { mShell.DoVerifyBackups(); });
				// UserIntervention.Text is formatted with "\n", which puts its second part on its
				// own line under Paused.Text.
				Program.WaitFor(() => Label(plan, "mStatusLabel").StartsWith(Text("Paused.Text") + String.Format(Text("UserIntervention.Text"), "\n")), "the paused panel asking for the user");
				Assert.StartsWith(Text("Paused.Text") + "\n", Label(plan, "mStatusLabel"));
				IMessageSinkController sink = Sink(plan);
				Assert.Equal(StatusCode.Paused | StatusCode.PausedMask | StatusCode.ErrDestSpaceFull | StatusCode.UIRMask, sink.GetStatus());
				Assert.IsType<OutOfSpaceUserInterventionTask>(Assert.Single(((ProxyMessageSinkController)sink).HUD.GetUserInterventionTasks()));
				// The balloon shown carries the plan's Guid as its event id, read from
				// NotifyIconEx's private field.
				Assert.Equal(new Guid(plan.Id), Program.Field(mShell.NotifyIcon, "mBalloonEventId"));
				Assert.Equal(2, Directory.GetFiles(Stored(plan, source)).Length);

				// Clicking the balloon opens the out-of-space choices; the user cleans up p1.jpg and the plan goes on.
				bool asked = false;
				bool fits = false;
				// The nested OnDialog is armed while the out-of-space form is open. After OK
				// closes that form, the clean-up choice is expected to bring up the prune dialog,
				// which then ticks its first item and accepts.
				OnDialog<OutOfSpaceForm>(form =>
				{
					asked = true;
					fits = form.ClientRectangle.Contains(((Button)Program.Field(form, "mOKButton")).Bounds) && form.ClientRectangle.Contains(((Button)Program.Field(form, "mCancelButton")).Bounds);
					((RadioButton)Program.Field(form, "mCleanUpRadioButton")).Checked = true;
					OnDialog<PruneBackupsForm>(prune => { ((ListView)Program.Field(prune, "mListView")).Items[0].Checked = true; ((Button)prune.AcceptButton).PerformClick(); });
					form.DialogResult = DialogResult.OK;
				});
				// Calls the shell's private balloon-click handler by reflection with the plan's
				// Guid, as a click on the balloon would.
				Program.Ui(delegate() { typeof(BMUMonitorShell).GetMethod("mNotifyIcon_BalloonClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(mShell, new object[] { mShell.NotifyIcon, new NotifyIconExOnClickBalloonArgs(new Guid(plan.Id)) }); });
				Assert.True(asked);
				Assert.True(fits, "OK and Cancel lie inside the Out of Space window");
				Program.WaitFor(() => ShowsComplete(plan) && sink.GetStatus() == (StatusCode.Idle | StatusCode.IdleMask), "the resumed plan to complete");
				Assert.Empty(((ProxyMessageSinkController)sink).HUD.GetUserInterventionTasks());
				Assert.Equal(new string[] { "p2.jpg", "p3.jpg" }, Array.ConvertAll(Directory.GetFiles(Stored(plan, source)), Path.GetFileName).Sorted());
			}
			finally
			{
				// Stopped here, while the mount still exists, and cleared so Dispose does not stop
				// it again.
				Program.Stop(mService);
				mService = null;
				Process.Start("umount", plan.Dest).WaitForExit();
			}
		}
	}

	static class TestExtensions
	{
		/// <summary>
		/// Waits for the process to exit and returns its exit code, so a call can be checked in one
		/// expression.
		/// </summary>
		public static int WaitForExitAndCode(this Process p)
		{
			p.WaitForExit();
			return p.ExitCode;
		}

		public static string[] Sorted(this string[] items)
		{
			// Sorts in place and returns the same array. The ordinal order does not depend on the
			// culture.
			Array.Sort(items, StringComparer.Ordinal);
			return items;
		}
	}
}
