/*
 * Runs registration, purchase, trial and update flows through the shell on Program's shared UI
 * thread, and checks dialogs, banner text, stored keys, the browser log and the program's log. The
 * constructor records the browser log as empty and the log's current length, so each test sees
 * only its own output. Dispose stops the shell, writes back both config files and removes the
 * registry values, so the next test starts from the same state. Calls that open a modal dialog are
 * posted with BeginInvoke; the test thread finds the dialog with WaitForForm or Box, answers it,
 * then EndInvoke waits for the handler to finish.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.Utility;
using Microsoft.Win32;
using Xunit;

namespace GalleVia.Tests
{
	// Registration, purchase, trial and updates, driven through the shell and the main window. The tests' browser
	// (Browser.Command in the tests' config) notes the pages it opens in Program.BrowserLog.
	public class RegistrationAndUpdateTests : IDisposable
	{
		/// <summary>
		/// Same app setting as Program.RegistryBase; Dispose deletes the key values under it.
		/// </summary>
		static readonly string RegistryBase = ConfigurationManager.AppSettings["Gartelix.RegistryBase"];
		static readonly string Settings = Path.Combine(Program.InstallDir, "config/BackMeUp.xml");
		static readonly string UpdateInfo = Path.Combine(Program.InstallDir, "config/update.xml");
		/// <summary>
		/// Snapshots taken at construction; tests change ForceRegister, the purchase URL or delete
		/// update.xml, and Dispose writes these texts back.
		/// </summary>
		readonly string mSettings = File.ReadAllText(Settings);
		readonly string mUpdateInfo = File.ReadAllText(UpdateInfo);
		readonly string mLog = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
		readonly long mLogStart;
		BMUMonitorShell mShell;

		public RegistrationAndUpdateTests()
		{
			File.Delete(Program.BrowserLog);
			// Log reads only past this offset, so earlier tests' lines never satisfy this test's
			// Contains checks.
			mLogStart = File.Exists(mLog) ? new FileInfo(mLog).Length : 0;
		}

		public void Dispose()
		{
			// StopShell also unregisters the "Gartelix_Client" remoting channel, so the next
			// test's shell does not find it still registered.
			if (mShell != null)
				Program.StopShell(mShell);
			File.Delete(Program.BrowserLog);
			File.WriteAllText(Settings, mSettings);
			File.WriteAllText(UpdateInfo, mUpdateInfo);
			// The key may be absent; DeleteValue with false ignores values that were never
			// written.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryBase, true))
				if (key != null)
					foreach (string name in new string[] { "ProductKey", "UpgradeKey", "TimeBomb" })
						key.DeleteValue(name, false);
		}

		static string Text(string key) { return Program.Strings.GetString(key); }
		static T Field<T>(object o, string name) { return (T)Program.Field(o, name); }

		/// <summary>
		/// One URL per line, each ending in "\n"; empty until the first page opens.
		/// </summary>
		string Opened { get { return File.Exists(Program.BrowserLog) ? File.ReadAllText(Program.BrowserLog) : ""; } }

		string Log { get { return Program.ReadFrom(mLog, mLogStart); } }

		Form StartMain(params string[] args)
		{
			mShell = Program.StartShell(args);
			Program.Ui(delegate() { mShell.ShowBackupMonitor(); });
			// The main window is a private field of the shell, read on the UI thread after
			// ShowBackupMonitor has created it.
			return Program.Ui(() => Field<Form>(mShell, "mGartelixMain"));
		}

		// Runs a UI action that may open a modal dialog without waiting for it.
		IAsyncResult Post(Action a) { return mShell.BeginInvoke(a); }

		/// <summary>
		/// Polls every 200 ms for up to 30 s; only visible forms of type T count, and if several
		/// match, the last one in OpenForms wins.
		/// </summary>
		static T WaitForForm<T>(Func<T, bool> match, string what) where T : Form
		{
			T found = null;
			Program.WaitFor(delegate()
			{
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible && match((T)f))
						found = (T)f;
				return found != null;
			}, what);
			return found;
		}

		static Form Box(string caption)
		{
			// Matches on the form's type name and the localized caption looked up by resource key.
			return WaitForForm<Form>(f => f.GetType().Name == "MessageBoxForm" && f.Text == Text(caption), "the box " + caption);
		}

		/// <summary>
		/// Setting DialogResult closes the modal box, which lets the posted call that opened it
		/// return.
		/// </summary>
		static void Answer(Form box, DialogResult answer) { Program.Ui(delegate() { box.DialogResult = answer; }); }

		/// <summary>
		/// Only second-level items are searched; a missing item throws with the resource key as the
		/// message.
		/// </summary>
		static MenuItem Menu(Form main, string key)
		{
			foreach (MenuItem top in main.Menu.MenuItems)
				foreach (MenuItem item in top.MenuItems)
					if (item.Text == Text(key))
						return item;
			throw new InvalidOperationException(key);
		}

		static string Banner(Form main)
		{
			// Returns null while the panel is hidden, so comparing it with the expected banner
			// text fails instead of reading a hidden label.
			return Program.Ui(() => Field<Control>(main, "mFreeTrialExpiredPanel").Visible ? Field<Control>(main, "mFreeTrialExpiredButton").Text : null);
		}

		static EvalForm WaitForEvalForm() { return WaitForForm<EvalForm>(f => true, "the eval form"); }

		static string Label(Form f, string name) { return Program.Ui(() => Field<Control>(f, name).Text); }

		static void Click(Form f, string button) { Program.Ui(delegate() { Field<Button>(f, button).PerformClick(); }); }

		/// <summary>
		/// Accepts the form being either disposed or merely hidden after the click.
		/// </summary>
		static void CloseWithCentreButton(EvalForm eval)
		{
			Click(eval, "mCenterBtn");
			Program.WaitFor(() => eval.IsDisposed || !eval.Visible, "the eval form to close");
		}

		[Fact]
		public void Register_FromHelpMenu_SerialIsSavedThenRefusedAndCleared()
		{
			Form main = StartMain("/silent");
			// Posted, because the click handler does not return until the register form and the
			// box after it are closed.
			IAsyncResult done = Post(delegate() { Menu(main, "Register.Text").PerformClick(); });
			RegisterEmailForm form = WaitForForm<RegisterEmailForm>(f => true, "the register form");
			Program.Ui(delegate()
			{
				Button ok = (Button)form.AcceptButton;
				// The accept button starts disabled and must enable once serial, email and the
				// business box are filled.
				Assert.False(ok.Enabled);
				Field<TextBox>(form, "mSerialText").Text = " ABCD-1234 ";
				Field<TextBox>(form, "mEmailText").Text = "me@example.org";
				Field<CheckBox>(form, "mBusinessCheck").Checked = true;
				Assert.True(ok.Enabled);
				ok.PerformClick();
			});
			Form box = Box("MessageBoxCaptionInvalidSerial.Text");
			// The serial is stored trimmed, " ABCD-1234 " becoming "ABCD-1234", before the
			// invalid-serial box is answered.
			Assert.Equal("ABCD-1234", ConfigManager.Instance.ProductKey);
			Answer(box, DialogResult.OK);
			mShell.EndInvoke(done);
			// After the box closes and EndInvoke returns, the refused key has been cleared to "".
			Assert.Equal("", ConfigManager.Instance.ProductKey);
			Assert.False(Program.Ui(() => mShell.IsRegistered()));
			Assert.Equal(Text("FreeTrialExpired.Text"), Banner(main));
			// No TimeBomb value was written in this test, so the trial is expected to count as
			// expired.
			Assert.True(TimeBomb.Expired(RegistryBase));
			Assert.Contains("ERROR: BMUMonitorShell.SendEmailCompanyInfo: ", Log);
			Assert.Contains("ERROR: Found invalid product key", Log);
		}

		[Fact]
		public void Purchase_FromHelpMenuBannerAndUpgrade_AnswersUnpaid_RedirectsOnlyWithAConfiguredAddress()
		{
			Form main = StartMain("/silent");
			// With no purchase URL configured the menu item returns unregistered and opens no
			// page.
			Assert.False(Program.Ui(delegate() { Menu(main, "Purchase.Text").PerformClick(); return mShell.IsRegistered(); }));
			Assert.DoesNotContain("INFO: Opening", Log);
			// Writing the URL into BackMeUp.xml lets the banner button and Upgrade open it;
			// Dispose restores the file.
			new XMLSettings.Settings("", Settings).SaveSettingStr("ProductInfo", "URL", "http://localhost/buy");
			Program.Ui(delegate() { Field<Button>(main, "mFreeTrialExpiredButton").PerformClick(); });
			Program.WaitFor(() => Opened == "http://localhost/buy\n", "the purchase page");
			Assert.False(Program.Ui(() => mShell.Upgrade()));
			Program.WaitFor(() => Opened == "http://localhost/buy\nhttp://localhost/buy\n", "the purchase page again");
			// Splitting on the phrase and subtracting one counts its occurrences: menu, banner
			// button and Upgrade give 3 occurrences, 4 pieces.
			Assert.Equal(3, Log.Split(new string[] { "Purchase not completed" }, StringSplitOptions.None).Length - 1);
			Assert.Equal("", ConfigManager.Instance.ProductKey);
			Assert.Equal("", ConfigManager.Instance.UpgradeKey);
			Assert.Equal(Text("FreeTrialExpired.Text"), Banner(main));
		}

		[Fact]
		public void TrialExpired_StartBalloonClickOpensMainWindowAndEvalFormWithExpiredTexts()
		{
			mShell = Program.StartShell("/silent");
			NotifyIconEx icon = Program.Ui(() => mShell.NotifyIcon);
			// The balloon shown at start is the expired-trial one when the icon's current event id
			// equals the shell's expired message id.
			Assert.Equal(Field<Guid>(mShell, "mExpiredMessageId"), Field<Guid>(icon, "mBalloonEventId"));
			Assert.Contains("Balloon: " + Text("BalloonCaptionTrialExpired.Text"), Log);
			// A balloon click is simulated by invoking NotifyIcon's protected OnBalloonTipClicked
			// on the icon's inner mIcon; posted so the test thread is free to find the eval form.
			Post(delegate() { typeof(NotifyIcon).GetMethod("OnBalloonTipClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Program.Field(icon, "mIcon"), new object[] { EventArgs.Empty }); });
			EvalForm eval = WaitForEvalForm();
			Form main = Program.Ui(() => Field<Form>(mShell, "mGartelixMain"));
			Assert.True(Program.Ui(() => main.Visible));
			Assert.Equal(Text("FreeTrialExpired.Text"), Banner(main));
			Assert.Equal(Text("EvalExpired.Text"), Label(eval, "mLabel1"));
			Assert.Equal(Text("TrackFiles.Text"), Label(eval, "mLabel2"));
			Assert.Equal(Text("ViewPendingFiles.Text"), Label(eval, "mCenterBtn"));
			Assert.Equal(Text("EvaluationPeriodExpired.Text"), Label(eval, "mEvaluationVersionLabel"));
			CloseWithCentreButton(eval);
			Assert.True(Program.Ui(() => main.Visible));
		}

		[Fact]
		public void TrialRemaining_ForceRegisterOpensEvalFormOnLoadWithTheDaysLeft()
		{
			// A 10-day time bomb made just before the shell starts; the banner and eval label are
			// expected to show 9 days.
			TimeBomb.CreateRegistryTimeBomb(RegistryBase, 10);
			new XMLSettings.Settings("", Settings).SaveSettingStr("Behavior", "ForceRegister", "True");
			mShell = Program.StartShell("/silent");
			// With days left, the start balloon is not the expired one.
			Assert.NotEqual(Field<Guid>(mShell, "mExpiredMessageId"), Field<Guid>(Program.Ui(() => mShell.NotifyIcon), "mBalloonEventId"));
			Post(delegate() { mShell.ShowBackupMonitor(); });
			EvalForm eval = WaitForEvalForm();
			Assert.Equal(String.Format(Text("FreeTrialRemaining.Text"), 9), Banner(Program.Ui(() => Field<Form>(mShell, "mGartelixMain"))));
			Assert.Equal(Text("HaveSerialNo.Text"), Label(eval, "mLabel1"));
			Assert.Equal(Text("UseTrialVersion.Text"), Label(eval, "mCenterBtn"));
			Assert.Equal(String.Format(Text("EvaluationPeriodRemaining.Text"), 9, Text("Days.Text")), Label(eval, "mEvaluationVersionLabel"));
			CloseWithCentreButton(eval);
		}

		[Fact]
		public void EvalForm_EnterSerialCancelAndBuyNow_LeaveItOpenAndUnregistered()
		{
			Form main = StartMain("/silent");
			Post(delegate() { mShell.ShowEvalForm(); });
			EvalForm eval = WaitForEvalForm();
			Post(delegate() { Field<Button>(eval, "mEnterSerialBtn").PerformClick(); });
			RegisterEmailForm form = WaitForForm<RegisterEmailForm>(f => true, "the register form");
			// Cancel after typing a serial must save nothing; checked below by comparing the
			// settings file with its snapshot.
			Program.Ui(delegate() { Field<TextBox>(form, "mSerialText").Text = "ABCD-1234"; ((Button)form.CancelButton).PerformClick(); });
			Program.WaitFor(() => form.IsDisposed, "the register form to close");
			// With no purchase URL, Buy Now only logs "Purchase not completed" and the eval form
			// stays open.
			Click(eval, "mBuyNowBtn");
			Assert.Contains("Purchase not completed", Log);
			Assert.DoesNotContain("invalid product key", Log);
			Assert.True(Program.Ui(() => eval.Visible));
			Assert.Equal(mSettings, File.ReadAllText(Settings));
			Assert.Equal("", ConfigManager.Instance.ProductKey);
			CloseWithCentreButton(eval);
		}

		[Fact]
		public void UpdateOnCommandLine_TheProgramTakesIt_AlertSlidesIntoTheCornerAndItsLinkOpensTheUrl()
		{
			// Starts the real program as a separate mono process with update arguments; it is
			// killed in finally, so a timeout does not leave it running.
			Process app = Program.Run("GalleVia.exe", "/silent /Update:True \"/Desc:Faster backups\" /Url:http://localhost/galle/2.0 /Ver:2.0.0.0");
			try
			{
				Program.WaitFor(() => Log.Contains("INFO: Update is available: http://localhost/galle/2.0"), "the program to show the update");
			}
			finally
			{
				Program.Stop(app);
			}
			// The alert is then shown in this process, where its private controls can be read.
			mShell = Program.StartShell("/silent");
			Program.Ui(delegate() { mShell.ShowUpdateAlert("Faster backups", "http://localhost/galle/2.0", "2.0.0.0"); });
			UpdateAlertForm alert = WaitForForm<UpdateAlertForm>(f => true, "the update alert");
			// Waits until the slide animation has put the alert's bottom-right corner on the
			// working area's bottom-right corner.
			Program.WaitFor(() => alert.Bottom == Screen.GetWorkingArea(alert).Bottom && alert.Right == Screen.GetWorkingArea(alert).Right, "the alert to slide into the corner");
			Assert.Equal("Faster backups", Label(alert, "mDescriptionLabel"));
			Assert.Equal(String.Format(Text("AboutMessageVersion.Text"), "2.0.0.0"), Label(alert, "mVersionLabel"));
			LinkLabel link = Field<LinkLabel>(alert, "mLink");
			// A link click is simulated by invoking LinkLabel's protected OnLinkClicked with the
			// first link.
			Program.Ui(delegate() { typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) }); });
			Program.WaitFor(() => Opened == "http://localhost/galle/2.0\n" && alert.IsDisposed, "the update page and the alert to close");
		}

		/// <summary>
		/// step 1 writes an update.xml with a newer version, 0 keeps the original file, null
		/// deletes it so the check fails and shows the error box.
		/// </summary>
		[Theory]
		[InlineData(1, "UpdateAvailable.Text")]
		[InlineData(0, "NoUpdates.Text")]
		[InlineData(null, "MessageBoxInvalidSerialNoCaption.Text")]
		public void CheckUpdates_FromHelpMenu_NewerAsksAndOpensItsUrl_SameSaysNone_UnreachableShowsTheError(int? step, string caption)
		{
			// For a program version 3.x, step 1 writes version "4.0", one major version above.
			Version program = typeof(BMUMonitorShell).Assembly.GetName().Version;
			if (step == null)
				File.Delete(UpdateInfo);
			if (step == 1)
				File.WriteAllText(UpdateInfo, "<update version=\"" + new Version(program.Major + 1, 0) + "\" url=\"http://localhost/galle/new\" />");
			Form main = StartMain("/silent");
			IAsyncResult done = Post(delegate() { Menu(main, "CheckUpdates.Text").PerformClick(); });
			// Yes on the update box leads to its URL opening; the other two boxes are only
			// dismissed with OK.
			Answer(Box(caption), step == 1 ? DialogResult.Yes : DialogResult.OK);
			mShell.EndInvoke(done);
			if (step == 1)
				Program.WaitFor(() => Opened == "http://localhost/galle/new\n", "the new version's page");
			else
				Assert.DoesNotContain("INFO: Opening", Log);
		}
	}
}
