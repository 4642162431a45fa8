/*
 * Tests the restore paths: the shell starting the separate restore program, and the
 * RestoreNamespace screen that lists and restores deleted files. Each instance starts a Trial
 * through a field initializer so copying passes run. BackedUp builds a source folder, a plan and a
 * rule, starts the service and the shell, and waits for the first backup. Delete removes sources
 * and asks for a verify pass, then polls the plan's SQLite manifest until deletions appear.
 * Dispose tears down in order: screens, restore processes, shell, service, then the plan's files,
 * source folder, rules file and trial.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;
using Xunit;

namespace GalleVia.Tests
{
	// Restore: the restore program started by the shell, and the deleted-files restore screen.
	public class RestoreTests : IDisposable
	{
		/// <summary>
		/// The rules file is written by BackedUp and deleted in Dispose.
		/// </summary>
		static readonly string RulesPath = ConfigManager.Instance.AppDataPath("BackupRules.xml");
		readonly ProcessingRules mRules = new ProcessingRules();
		readonly List<Process> mRestores = new List<Process>();
		readonly List<Form> mForms = new List<Form>();
		/// <summary>
		/// Created anew for each test instance, since xUnit constructs the class once per test.
		/// </summary>
		readonly Trial mTrial = new Trial();
		Plan mPlan;
		string mSource;
		Process mService;
		BMUMonitorShell mShell;

		static string Text(string key) { return Program.Strings.GetString(key); }

		// A plan backing up a new source folder holding a.txt, b.txt, sub/c.txt, sub/deep/d.txt and a red picture, once backed up.
		void BackedUp()
		{
			mPlan = new Plan("Documents", 0);
			mSource = Path.Combine(Path.GetTempPath(), "src-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(mSource, "sub/deep"));
			foreach (string file in new string[] { "a.txt", "b.txt", "sub/c.txt", "sub/deep/d.txt" })
				File.WriteAllText(Path.Combine(mSource, file), file);
			using (Bitmap picture = new Bitmap(200, 100))
			{
				using (Graphics g = Graphics.FromImage(picture))
					g.Clear(Color.Red);
				picture.Save(Path.Combine(mSource, "pic.png"));
			}
			// One rule ties the plan's id to the new source folder.
			ProcessingRulesHelper.AddRuleWithFilters(mRules, Guid.NewGuid(), true, true, "Backup", "test", "Include", new Guid(mPlan.Id), new string[] { mSource });
			mRules.WriteXml(RulesPath);
			mService = Program.StartService();
			mShell = Program.StartShell();
			Program.Ui(delegate() { mShell.ShowBackupMonitor(); });
			// Waits for the picture and the deepest file to reach the destination, and for the
			// main window to have a selected plan.
			Program.WaitFor(() => File.Exists(Stored("pic.png")) && File.Exists(Stored("sub/deep/d.txt")) && Program.Field(Program.Field(mShell, "mGartelixMain"), "mSelectedBackupPlan") != null, "the first backup and its panel");
		}

		/// <summary>
		/// The absolute source path is appended under Dest without its leading '/':
		/// /tmp/src-X/a.txt maps to Dest/tmp/src-X/a.txt.
		/// </summary>
		string Stored(string file) { return Path.Combine(mPlan.Dest, Path.Combine(mSource, file).TrimStart('/')); }

		// Deletes the sources and waits for a pass to record the deletions.
		void Delete(params string[] files)
		{
			foreach (string file in files)
				File.Delete(Path.Combine(mSource, file));
			Program.Ui(delegate() { mShell.DoVerifyBackups(); });
			// The manifest lives at InstanceDir/<plan id>/manifest.db3 and is opened with the
			// "sqlite" provider.
			IManifest manifest = SqlManifestFactory.Instance.GetManifest(Path.Combine(ConfigManager.Instance.InstanceDir, mPlan.Id, "manifest.db3"), "sqlite", false);
			// Any deletion date in the source folder or sub is enough; sub/deep is not polled.
			Program.WaitFor(() => manifest.EnumDeletedDatesForDirectory(mSource).Length + manifest.EnumDeletedDatesForDirectory(Path.Combine(mSource, "sub")).Length > 0, "the deletions to be recorded");
		}

		RestoreNamespace OpenScreen(string path, IMessageSinkController[] sinks)
		{
			return Program.Ui(delegate()
			{
				// Passing null for sinks uses the engine controller's sinks; a test passes an
				// empty array instead.
				RestoreNamespace screen = new RestoreNamespace(mShell, path, DateTime.MinValue, sinks ?? mShell.EngineController.EnumMessageSinkControllers());
				// Kept so Dispose disposes every screen on the UI thread.
				mForms.Add(screen);
				screen.Show();
				return screen;
			});
		}

		static T Get<T>(Form form, string name) { return (T)Program.Field(form, name); }

		static void Invoke(Form form, string handler, object args)
		{
			// Calls a private event handler directly, with the form as sender.
			Program.Ui(delegate() { form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, args }); });
		}

		Process RestoreProgram()
		{
			// The shell keeps the last restore process id in the static field mProcIdRestore.
			Process p = Process.GetProcessById((int)typeof(BMUMonitorShell).GetField("mProcIdRestore", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
			mRestores.Add(p);
			// Waits until the process's command line names GartelixRestore.exe.
			Program.WaitFor(() => CommandLine(p).Contains("GartelixRestore.exe"), "the restore program to start");
			return p;
		}

		// Answers the next message box; returns its caption and text.
		static Func<string> AnswerBox()
		{
			// Set on the UI thread when the box is answered; tests read it after the call that
			// showed the box has returned.
			string box = null;
			Program.Answer(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				box = f.Text;
				// Joins the caption and every private string field with "|", e.g. "Caption|Text",
				// so tests use StartsWith(caption + "|") and Contains(text).
				foreach (FieldInfo field in f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
					if (field.FieldType == typeof(string))
						box += "|" + field.GetValue(f);
				f.DialogResult = DialogResult.OK;
			});
			return () => box;
		}

		/// <summary>
		/// Linux /proc cmdline separates arguments with NUL characters, turned here into spaces.
		/// </summary>
		static string CommandLine(Process p) { return File.ReadAllText("/proc/" + p.Id + "/cmdline").Replace('\0', ' ').Trim(); }

		public void Dispose()
		{
			Program.Ui(delegate() { mForms.ForEach(f => f.Dispose()); });
			foreach (Process p in mRestores)
				Program.Stop(p);
			if (mShell != null)
				Program.StopShell(mShell);
			if (mService != null)
				Program.Stop(mService);
			if (mPlan != null)
			{
				mPlan.Dispose();
				Directory.Delete(Path.Combine(ConfigManager.Instance.InstanceDir, mPlan.Id), true);
				// The error database's name uses the plan id in lower case.
				File.Delete(ConfigManager.Instance.AppDataPath(mPlan.Id.ToLower()) + "-errors.db3");
				Directory.Delete(mSource, true);
			}
			File.Delete(RulesPath);
			mTrial.Dispose();
		}

		[Fact]
		public void Restore_StartsTheRestoreProgramForTheSelectedPlan_AndAgainForATimeWhileItRuns()
		{
			BackedUp();
			Program.Ui(delegate() { ((GartelixMain)Program.Field(mShell, "mGartelixMain")).DoRestore(); });
			Process first = RestoreProgram();
			Assert.EndsWith("GartelixRestore.exe /job:" + mPlan.Id, CommandLine(first));
			// Mono has no Win32 calls to bring the running one forward, so the code's catch starts another.
			Program.Ui(delegate() { mShell.DoRestore(DateTime.UtcNow.AddDays(-2).AddHours(-1)); });
			// A second process with a different id.
			Process second = RestoreProgram();
			Assert.NotEqual(first.Id, second.Id);
			// The 5 characters after "/job:" are skipped; the rest is read as hexadecimal UTC
			// ticks. DoRestore was given two days and one hour ago, yet the assertion expects a
			// time within the minute before two days ago.
			string job = CommandLine(second).Substring(CommandLine(second).IndexOf("/job:") + 5);
			DateTime since = new DateTime(Int64.Parse(job, NumberStyles.AllowHexSpecifier), DateTimeKind.Utc);
			Assert.InRange(since, DateTime.UtcNow.AddDays(-2).AddMinutes(-1), DateTime.UtcNow.AddDays(-2));
		}

		[Fact]
		public void Restore_WithoutTheRestoreProgram_ShowsTheConfigurationError()
		{
			string exe = Path.Combine(Program.InstallDir, "GartelixRestore.exe");
			mShell = Program.StartShell();
			// Moved away after the shell has started and moved back in finally, so a failure
			// leaves the install folder intact.
			File.Move(exe, exe + ".away");
			try
			{
				Func<string> box = AnswerBox();
				Program.Ui(delegate() { mShell.DoRestore(); });
				Assert.StartsWith(Text("MessageBoxCaptionConfigErr.Text") + "|", box());
				Assert.Contains(Text("MessageBoxTextConfigErr.Text"), box());
			}
			finally
			{
				File.Move(exe + ".away", exe);
			}
		}

		[Fact]
		public void RestoreScreen_ListsTheDeletedFilesWithThumbnails_AndRestoresTheCheckedOne()
		{
			BackedUp();
			Delete("a.txt", "sub/c.txt", "pic.png", "sub/deep/d.txt");
			RestoreNamespace screen = OpenScreen(mSource, null);
			ListView list = Get<ListView>(screen, "mListView");
			// Deleted files from subfolders are listed too: four items.
			Program.WaitFor(() => list.Items.Count == 4, "the deleted files");
			Program.Ui(delegate()
			{
				Assert.Equal(new string[] { "a.txt", "c.txt", "d.txt", "pic.png" }, new List<ListViewItem>(list.Items.Cast()).ConvertAll(i => i.Text).ToArray().Sorted());
				// Today is the only bolded date, the day of the deletions.
				Assert.Equal(new DateTime[] { DateTime.Today }, Get<MonthCalendar>(screen, "mMonthCalendar").BoldedDates);
				// The picture shows its own thumbnail (red), the others a scaled icon.
				ListViewItem pic = list.FindItemWithText("pic.png");
				// Pixel (24, 24) of the picture's thumbnail must be red, the colour it was drawn
				// in.
				Assert.Equal(Color.Red.ToArgb(), ((Bitmap)list.LargeImageList.Images[pic.ImageIndex]).GetPixel(24, 24).ToArgb());
				// Index 1 of the view box switches to Details without changing the item count.
				Get<ComboBox>(screen, "mViewTypeComboBox").SelectedIndex = 1;
				Assert.Equal(View.Details, list.View);
				Assert.Equal(4, list.Items.Count);
				list.FindItemWithText("a.txt").Checked = true;
				// mButton2 starts the restore; its text becomes the Exit text on the result page.
				Get<Button>(screen, "mButton2").PerformClick();
			});
			Program.WaitFor(() => Get<Button>(screen, "mButton2").Text == Text("Exit.Text"), "the result page");
			Assert.Equal("a.txt", File.ReadAllText(Path.Combine(mSource, "a.txt")));
			// Only the checked file is restored.
			Assert.False(File.Exists(Path.Combine(mSource, "sub/c.txt")));
			Assert.StartsWith(Text("RestoreComplete.Text").ToUpper() + "\r\n" + String.Format(Text("RestoreToFolderComplete.Text"), mSource), Program.Ui(() => Get<LinkLabel>(screen, "mDescLinkLabel").Text));
		}

		[Fact]
		public void RestoreScreen_SelectAllAndNone_NothingChecked_AndRestoreErrorsAndMessagesAreListed()
		{
			BackedUp();
			Delete("a.txt", "b.txt");
			RestoreNamespace screen = OpenScreen(mSource, null);
			ListView list = Get<ListView>(screen, "mListView");
			Program.WaitFor(() => list.Items.Count == 2, "the deleted files");
			// Handlers are invoked directly with null event args.
			Invoke(screen, "mSelectAllLinkLabel_LinkClicked", null);
			Assert.Equal(2, Program.Ui(() => list.CheckedItems.Count));
			Invoke(screen, "mSelectNoneLinkLabel_LinkClicked", null);
			Assert.Equal(0, Program.Ui(() => list.CheckedItems.Count));
			Func<string> box = AnswerBox();
			Program.Ui(delegate() { Get<Button>(screen, "mButton2").PerformClick(); });
			// Restoring with nothing checked shows the no-items box instead.
			Assert.StartsWith(Text("NoRestoreItemsSelectedCaption.Text") + "|", box());

			// b.txt's stored copy is gone; a.txt was made again, so the copy goes beside it.
			File.Delete(Stored("b.txt"));
			File.WriteAllText(Path.Combine(mSource, "a.txt"), "new a");
			Invoke(screen, "mSelectAllLinkLabel_LinkClicked", null);
			Program.Ui(delegate() { Get<Button>(screen, "mButton2").PerformClick(); });
			Program.WaitFor(() => Get<Button>(screen, "mButton2").Text == Text("Exit.Text"), "the result page");
			Assert.Equal("new a", File.ReadAllText(Path.Combine(mSource, "a.txt")));
			// The restored copy is named "a (1).txt" beside the recreated file.
			Assert.Equal("a.txt", File.ReadAllText(Path.Combine(mSource, "a (1).txt")));
			Program.Ui(delegate()
			{
				ListView messages = Get<ListView>(screen, "mRestoreMsgList");
				Assert.True(messages.Visible);
				// Messages are listed b.txt's failure first, then a.txt's success.
				Assert.Equal(new string[] { Path.Combine(mSource, "b.txt") + " Failed", Path.Combine(mSource, "a.txt") + " Success" },
					new List<ListViewItem>(messages.Items.Cast()).ConvertAll(i => i.Text + " " + i.SubItems[1].Text).ToArray());
				// Back shows the list again.
				Get<Button>(screen, "mButton1").PerformClick();
				Assert.True(list.Visible);
			});
		}

		[Fact]
		public void RestoreScreen_WithNoPlanForThePath_SaysSoAndCloses()
		{
			mShell = Program.StartShell();
			Func<string> box = AnswerBox();
			// An empty sink array and the temp folder give a path that no plan covers.
			RestoreNamespace screen = OpenScreen(Path.GetTempPath(), new IMessageSinkController[0]);
			Assert.Contains(Text("NoPlansForPathMsg.Text"), box());
			Program.WaitFor(() => !screen.Visible, "the screen to close");
		}
	}

	static class ListExtensions
	{
		/// <summary>
		/// Yields the untyped collection's items as ListViewItem, so a List&lt;ListViewItem&gt; can
		/// be built from it.
		/// </summary>
		public static IEnumerable<ListViewItem> Cast(this ListView.ListViewItemCollection items)
		{
			foreach (ListViewItem item in items)
				yield return item;
		}
	}
}
