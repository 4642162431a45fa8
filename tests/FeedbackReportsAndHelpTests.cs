/*
 * Tests the shell's feedback form, error report path and help links. Feedback and crash tests
 * compare a report file that appears in the install's reports folder against the plan file, the
 * rules and the logs. Feedback runs on the shell's thread through BeginInvoke so its modal forms
 * can be found with Open and driven with Program.Ui. The crash test runs a whole program loop in a
 * separate application domain through CrashRun, while the ignored-exception test calls the same
 * static handlers directly in the test domain. Help tests read the address the tests' browser
 * command writes to Program.BrowserLog.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.Controls;
using Galvilix.Utility;
using ICSharpCode.SharpZipLib.BZip2;
using Xunit;

namespace GalleVia.Tests
{
	public class FeedbackReportsAndHelpTests
	{
		/// <summary>
		/// Reports that were sent are expected here; the failing-submit test blocks this path with
		/// a file.
		/// </summary>
		static readonly string Outbox = Path.Combine(Program.InstallDir, "reports");

		// The tests' browser (Browser.Command in the tests' config) notes the addresses it is given in Program.BrowserLog.
		sealed class Browser : IDisposable
		{
			/// <summary>
			/// Deleted on creation and disposal so Opened only sees an address written during this
			/// test.
			/// </summary>
			public Browser() { File.Delete(Program.BrowserLog); }

			public string Opened()
			{
				// Waits for a trailing newline as well as the file, so a half-written line is not
				// read.
				Program.WaitFor(() => File.Exists(Program.BrowserLog) && File.ReadAllText(Program.BrowserLog).EndsWith("\n"), "the browser to be started");
				return File.ReadAllText(Program.BrowserLog).Trim();
			}

			public void Dispose() { File.Delete(Program.BrowserLog); }
		}

		static T Open<T>(Func<Form, bool> match) where T : Form
		{
			T found = null;
			// Polls until a visible form of type T satisfies the predicate, and returns the first
			// one in OpenForms order.
			Program.WaitFor(() => (found = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is T && f.Visible && match(f)) as T) != null, "a " + typeof(T).Name);
			return found;
		}

		static Form MessageBox(string captionKey)
		{
			// The message box is told apart by its caption, which must equal the localized string
			// for the key.
			return Open<Form>(f => f.GetType().Name == "MessageBoxForm" && f.Text == Program.Strings.GetString(captionKey));
		}

		/// <summary>
		/// An empty list when the reports folder does not exist yet.
		/// </summary>
		static string[] Reports() { return Directory.Exists(Outbox) ? Directory.GetFiles(Outbox) : new string[0]; }

		static string NewReport(string[] before)
		{
			// Exactly one new file must have appeared since the list was taken; Single throws on
			// none or several.
			string report = Reports().Except(before).Single();
			string text = File.ReadAllText(report);
			// Deleted once read, so reports do not pile up between tests.
			File.Delete(report);
			return text;
		}

		static void Type(Form form, string field, string text)
		{
			Program.Ui(() => ((TextBox)Program.Field(form, field)).Text = text);
		}

		static bool OKEnabled(Form form) { return Program.Ui(() => ((Button)Program.Field(form, "mOKButton")).Enabled); }

		// Runs Help > Send feedback on the shell's thread; the event is set when it has returned.
		static ManualResetEvent SendFeedback(BMUMonitorShell shell)
		{
			ManualResetEvent done = new ManualResetEvent(false);
			// Queued on the shell's thread because the feedback form is modal; the test thread
			// keeps running to drive it.
			shell.BeginInvoke(new MethodInvoker(delegate() { shell.DoSendFeedback(); done.Set(); }));
			return done;
		}

		[Fact]
		public void SendFeedback_SendsMessagePlansRulesAndBothLogs_ThenThanks()
		{
			string rules = ConfigManager.Instance.AppDataPath("BackupRules.xml");
			// A rules file is made only if none exists, and only then deleted afterwards, so an
			// existing one is kept.
			bool madeRules = !File.Exists(rules);
			if (madeRules)
				File.WriteAllText(rules, "<ProcessingRules />");
			using (Plan plan = new Plan("Documents", 1))
			{
				Process service = Program.StartService();
				BMUMonitorShell shell = Program.StartShell("/silent");
				string[] before = Reports();
				try
				{
					string serviceLog = RollingTextWriterTraceListener.CurrentLogFileName("GartelixService.exe.log", DateTime.Now);
					// Feedback is sent only after the service's log shows the plan loaded, so the
					// service log in the report contains that line.
					Program.WaitFor(() => Program.ReadFrom(serviceLog, 0).ToUpper().Contains("LOADED PLAN " + plan.Id), "the service to load the plan");
					ManualResetEvent done = SendFeedback(shell);
					FeedbackForm form = Open<FeedbackForm>(f => true);
					Assert.False(OKEnabled(form));
					// Whitespace and line breaks alone do not count as a message, so OK stays
					// disabled.
					Type(form, "mMessageTextBox", "  \r\n ");
					Assert.False(OKEnabled(form));
					Type(form, "mMessageTextBox", "Backups are slow");
					Type(form, "mEmailTextBox", "me@example.org");
					Assert.True(OKEnabled(form));
					Program.Ui(() => ((Button)Program.Field(form, "mOKButton")).PerformClick());
					Form thanks = MessageBox("MessageBoxCaptionFeedbackThanks.Text");
					Program.Ui(() => thanks.Close());
					// DoSendFeedback has returned once the thanks box is closed.
					Assert.True(done.WaitOne(30000));
					string report = NewReport(before);
					Assert.Contains("===== Message =====\r\nBackups are slow", report);
					Assert.Contains("===== E-mail =====\r\nme@example.org", report);
					// Each plan file is copied whole under a heading carrying its ID.
					Assert.Contains("===== Instance " + plan.Id + " =====\r\n" + File.ReadAllText(plan.File), report);
					Assert.Contains("===== Processing Rules =====\r\n" + File.ReadAllText(rules), report);
					// Each log check searches only from its heading onwards, so text found
					// elsewhere in the report does not count.
					Assert.Contains("Completed initialization", report.Substring(report.IndexOf("===== UI Log =====")));
					Assert.Contains("LOADED PLAN " + plan.Id, report.Substring(report.IndexOf("===== Service Log =====")).ToUpper());
				}
				finally
				{
					Program.StopShell(shell);
					Program.Stop(service);
					if (madeRules)
						File.Delete(rules);
				}
			}
		}

		[Fact]
		public void SendFeedback_WhenSubmitFails_SavesTheReportAsBzipAndTellsWhere()
		{
			// The report server is down: a file stands where the outbox folder should be made.
			string kept = Outbox + "-" + Guid.NewGuid();
			if (Directory.Exists(Outbox))
				Directory.Move(Outbox, kept);
			// A plain file at the outbox path makes creating the folder fail.
			File.WriteAllText(Outbox, "");
			BMUMonitorShell shell = Program.StartShell("/silent");
			string saved = null;
			try
			{
				ManualResetEvent done = SendFeedback(shell);
				FeedbackForm form = Open<FeedbackForm>(f => true);
				Type(form, "mMessageTextBox", "Nothing gets through");
				Program.Ui(() => ((Button)Program.Field(form, "mOKButton")).PerformClick());
				Form problem = MessageBox("MessageBoxFeedbackProblemCaption.Text");
				// The message box's text is read from its private field so it can be compared
				// exactly.
				string told = Program.Ui(() => (string)problem.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(problem));
				Program.Ui(() => problem.Close());
				Assert.True(done.WaitOne(30000));
				DateTime now = DateTime.Now;
				// The name uses year, month and day without zero padding, taken after the send, so
				// a run across midnight would expect the wrong name.
				saved = ConfigManager.Instance.AppDataPath(String.Format("Gartelix-{0}-{1}-{2}.log.bzip", now.Year, now.Month, now.Day));
				// The message names the saved file and uses "\n" for the line break slot.
				Assert.Equal(String.Format(Program.Strings.GetString("FeedbackProblem.Text"), saved, "\n"), told);
				// Removing ".bzip" (5 characters) gives the plain log name, which must not be left
				// behind.
				Assert.False(File.Exists(saved.Substring(0, saved.Length - 5)));
				MemoryStream text = new MemoryStream();
				using (Stream input = File.OpenRead(saved))
					BZip2.Decompress(input, text, false);
				string report = System.Text.Encoding.UTF8.GetString(text.ToArray());
				// The decompressed report starts with the error line before the normal sections.
				Assert.StartsWith("Feedback Error: ", report);
				Assert.Contains("===== Message =====\r\nNothing gets through", report);
			}
			finally
			{
				Program.StopShell(shell);
				File.Delete(Outbox);
				if (Directory.Exists(kept))
					Directory.Move(kept, Outbox);
				if (saved != null)
					File.Delete(saved);
			}
		}

		/// <summary>
		/// Private static handlers of the app class, called directly by the ignored-exception test.
		/// </summary>
		static readonly MethodInfo UiHandler = CrashRun.Handler("Application_ThreadException");
		static readonly MethodInfo DomainHandler = CrashRun.Handler("CurrentDomain_UnhandledException");

		// The program's main thread in an application domain of its own, as in GalleVia.exe: Mono's Application.Exit
		// ends the loop of the domain's first UI thread, which here is this one and not the tests' UI thread.
		public class CrashRun : MarshalByRefObject
		{
			public static MethodInfo Handler(string name) { return typeof(BMUMonitorApp).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static); }

			Thread mMain;
			Exception mFailed;

			public void Crash(string message)
			{
				// The log listener is added inside this domain, so the report can include the UI
				// log.
				DBG.AddListener("GalleVia.exe.log");
				mMain = new Thread(delegate()
				{
					BMUMonitorShell shell = new BMUMonitorShell(ArgumentsParser.Parse(new string[] { "/silent" }));
					// Showing and hiding the shell creates its window handle, which BeginInvoke
					// below needs.
					shell.Show();
					shell.Hide();
					// The handler finds the shell through this static field, so it is set before
					// the exception is raised.
					typeof(BMUMonitorApp).GetField("mBMUMonitorShell", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, shell);
					shell.BeginInvoke(new MethodInvoker(delegate()
					{
						// The handler runs from inside the loop, as a real crash on the UI thread
						// would; an exception from it is kept for SendAndExit.
						try { Handler("Application_ThreadException").Invoke(null, new object[] { shell, new ThreadExceptionEventArgs(new InvalidOperationException(message)) }); }
						catch (Exception e) { mFailed = e; }
					}));
					// Returns only when the program ends the loop after the report is sent.
					Application.Run();
					ChannelServices.UnregisterChannel(ChannelServices.GetChannel("Gartelix_Client"));
				});
				// Windows Forms needs a single-threaded apartment; as a background thread it does
				// not keep the process alive if the loop never ends.
				mMain.SetApartmentState(ApartmentState.STA);
				mMain.IsBackground = true;
				mMain.Start();
			}

			// Clicks Send on the error report form; true when the program's loop then ended without a failure.
			public bool SendAndExit()
			{
				ErrorReportForm form = null;
				// Up to 150 tries 200 ms apart, about 30 seconds, for the report form to be
				// visible.
				for (int i = 0; i < 150 && (form = Application.OpenForms.OfType<ErrorReportForm>().FirstOrDefault(f => f.Visible)) == null; i++)
					Thread.Sleep(200);
				// Clicked through Invoke on the form's own thread.
				form.Invoke(new MethodInvoker(((Button)form.AcceptButton).PerformClick));
				return mMain.Join(30000) && mFailed == null;
			}
		}

		[Fact]
		public void CrashOnTheUiThread_ErrorReportFormSendsTheReport_ThenTheProgramExits()
		{
			using (Plan plan = new Plan("Documents", 1))
			{
				string[] before = Reports();
				AppDomainSetup setup = new AppDomainSetup();
				// The domain loads the program's assemblies from the install folder with the
				// tests' configuration.
				setup.ApplicationBase = Program.InstallDir;
				setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
				AppDomain program = AppDomain.CreateDomain("GalleVia", null, setup);
				try
				{
					// The run is created inside the new domain and used here through a proxy.
					CrashRun run = (CrashRun)program.CreateInstanceAndUnwrap(typeof(CrashRun).Assembly.FullName, typeof(CrashRun).FullName);
					run.Crash("crash-6");
					Assert.True(run.SendAndExit(), "the program did not exit");
					string report = NewReport(before);
					Assert.Contains("System.InvalidOperationException: crash-6", report);
					Assert.Contains("===== Instance " + plan.Id + " =====", report);
					Assert.Contains("===== UI Log =====", report);
				}
				finally
				{
					// Unloaded even on failure, taking the program's thread and forms with it.
					AppDomain.Unload(program);
				}
			}
		}

		[Fact]
		public void ExternalArithmeticThreadAbortAndIOExceptions_AreOnlyLogged()
		{
			string log = RollingTextWriterTraceListener.CurrentLogFileName("GalleVia.exe.log", DateTime.Now);
			// Only log text written after this length is checked.
			long start = new FileInfo(log).Length;
			// Win32Exception derives from ExternalException, which is logged as ignored.
			UiHandler.Invoke(null, new object[] { null, new ThreadExceptionEventArgs(new Win32Exception(5, "external-6")) });
			UiHandler.Invoke(null, new object[] { null, new ThreadExceptionEventArgs(new DivideByZeroException("arith-6")) });
			// ThreadAbortException cannot be constructed, so an uninitialized instance stands in.
			object abort = FormatterServices.GetUninitializedObject(typeof(ThreadAbortException));
			foreach (object e in new object[] { abort, new OverflowException("arith-6b"), new IOException("io-6") })
				DomainHandler.Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(e, false) });
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is ErrorReportForm);
			string logged = Program.ReadFrom(log, start);
			Assert.Contains("INFO: Ignoring System.Runtime.InteropServices.ExternalException", logged);
			// DivideByZeroException and OverflowException are both arithmetic, so the line appears
			// twice.
			Assert.Equal(2, logged.Split(new string[] { "INFO: Arithmetic exception: spyware installed?" }, StringSplitOptions.None).Length - 1);
			Assert.Contains("INFO: A thread is aborting: System.Threading.ThreadAbortException", logged);
			Assert.Contains("INFO: Unhandled exception: System.IO.IOException: io-6", logged);
		}

		[Fact]
		public void ViewHelp_OpensTheShippedHelpPageInTheBrowser()
		{
			BMUMonitorShell shell = Program.StartShell("/silent");
			try
			{
				using (Browser browser = new Browser())
				{
					Program.Ui(() => shell.DoHelp());
					string page = browser.Opened();
					// Help opens the shipped page by its file path, which must exist.
					Assert.Equal(Path.Combine(Program.InstallDir, "docs/help.html"), page);
					Assert.True(File.Exists(page));
				}
			}
			finally
			{
				Program.StopShell(shell);
			}
		}

		[Fact]
		public void OutOfSpaceHelpLink_OpensTheFullDestinationTopic()
		{
			using (Browser browser = new Browser())
			{
				Program.Ui(delegate()
				{
					using (OutOfSpaceForm form = new OutOfSpaceForm())
						typeof(OutOfSpaceForm).GetMethod("mHelpLinkLabel_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
				});
				string help = Path.Combine(Program.InstallDir, "docs/help.html");
				// The link opens the page's file URI with the anchor of the full-destination
				// topic, and that anchor must exist in the page.
				Assert.Equal(new Uri(help).AbsoluteUri + "#If_the_backup_destination_is_full", browser.Opened());
				Assert.Contains("id=\"If_the_backup_destination_is_full\"", File.ReadAllText(help));
			}
		}
	}
}
