/*
 * Drives the backup monitor's plan commands end to end: each test writes a rules file, starts the
 * service and shell through a Session, works the modal wizard or dialog, and checks the plan
 * files, the saved rules and the panels. A click that opens a modal dialog runs as a Job queued on
 * the UI thread, so the test thread can find the dialog with Modal, fill it in through Program.Ui
 * and then wait for the click to return with End. Session.Dispose cancels any dialogs still open,
 * stops both processes and deletes what the test made. The order is always: start Job, find
 * dialog, act, End.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.UI;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using DevComponents.DotNetBar;
using Xunit;
using Rule = Galvilix.DataClad.DataAccess.ProcessingRules.ProcessingRuleRow;

namespace GalleVia.Tests
{
	public class BackupPlanTests
	{
		/// <summary>
		/// Every test writes or reads this one rules file, and Session.Dispose deletes it, so each
		/// test starts without it.
		/// </summary>
		static readonly string RulesFile = ConfigManager.Instance.AppDataPath("BackupRules.xml");
		/// <summary>
		/// Reading Handle forces the control's window to be created on the UI thread, which
		/// BeginInvoke in Job needs before it can queue work there.
		/// </summary>
		static readonly Control sInvoker = Program.Ui(() => { Control c = new Control(); IntPtr h = c.Handle; return c; });
		/// <summary>
		/// The rule ID the wizard is expected to write as the DefaultRule of a plan it makes.
		/// </summary>
		const string MyDocumentsRule = "D3426A11-4DA5-43bd-946B-B66F6907C30A";

		static string Text(string key) { return Program.Strings.GetString(key); }

		// A job started on the UI thread without waiting for it: it opens modal dialogs that the test drives.
		sealed class Job
		{
			/// <summary>
			/// Set in the finally block, so End stops waiting whether the action returned or threw.
			/// </summary>
			readonly ManualResetEvent mDone = new ManualResetEvent(false);
			Exception mError;

			public Job(Action action)
			{
				// BeginInvoke only queues the action, so the constructor returns while the
				// action's modal dialog is still open.
				Program.Ui(() => sInvoker.BeginInvoke((MethodInvoker)delegate
				{
					try { action(); }
					catch (Exception e) { mError = e; }
					finally { mDone.Set(); }
				}));
			}

			public void End()
			{
				// Thirty seconds is the limit for the queued action to finish; an exception caught
				// on the UI thread is rethrown here as the inner exception, on the test thread.
				Assert.True(mDone.WaitOne(30000), "the job did not end");
				if (mError != null)
					throw new Exception("The job failed", mError);
			}
		}

		// The service and the shell over some plans; on the way out it closes dialogs a failed test left open and
		// removes the plans the wizard made, the rules file and the test's folders.
		sealed class Session : IDisposable
		{
			readonly Plan[] mPlans;
			readonly List<string> mDirs = new List<string>();
			/// <summary>
			/// Started as a field initializer, so the service is running before the constructor
			/// starts the shell.
			/// </summary>
			readonly Process mService = Program.StartService();
			public readonly BMUMonitorShell Shell;

			public Session(string[] args, params Plan[] plans)
			{
				mPlans = plans;
				Shell = Program.StartShell(args);
				// The session is ready only once the shell is connected and the engine has one
				// sink controller for each plan passed in; with no plans that means zero
				// controllers.
				Program.WaitFor(() => Shell.Status > StatusCode.Disconnected && Shell.EngineController.EnumMessageSinkControllers().Length == plans.Length, "the engine with the plans");
			}

			public Session(params Plan[] plans) : this(new string[0], plans) { }

			public Form Main { get { return (Form)Program.Field(Shell, "mGartelixMain"); } }
			public PanelListBox List { get { return (PanelListBox)Program.Field(Main, "mMessageSinkPanelListBox"); } }

			public BackupDestinationActivityPanel[] Panels()
			{
				// Until the shell has created its main window this field is null, and an empty
				// array is returned instead of failing.
				if (Program.Field(Shell, "mGartelixMain") == null)
					return new BackupDestinationActivityPanel[0];
				// CopyTo into a typed array needs every child of the list to be a panel.
				BackupDestinationActivityPanel[] panels = new BackupDestinationActivityPanel[List.Controls.Count];
				List.Controls.CopyTo(panels, 0);
				return panels;
			}

			public void Show(int panels)
			{
				Program.Ui(() => Shell.ShowBackupMonitor());
				// Showing the monitor is asynchronous, so this polls until exactly the expected
				// number of panels exists.
				Program.WaitFor(() => Panels().Length == panels, panels + " panels");
			}

			public void Select(string name)
			{
				Program.Ui(() => List.SelectPanel(Array.Find(Panels(), p => p.DestinationName == name)));
			}

			public string Dir()
			{
				// A fresh GUID makes each folder unique; it is recorded so Dispose can delete it
				// with its contents.
				string dir = Path.Combine(Path.GetTempPath(), "i4b-" + Guid.NewGuid());
				Directory.CreateDirectory(dir);
				mDirs.Add(dir);
				return dir;
			}

			public string[] NewPlanFiles()
			{
				// Plan files in the install's instances folder that match none of the session's
				// own plans after full-path normalisation, that is, the ones the program created
				// during the test.
				return Array.FindAll(Directory.GetFiles(Path.Combine(Program.InstallDir, "instances"), "*.xml"), f => !Array.Exists(mPlans, p => Path.GetFullPath(p.File) == Path.GetFullPath(f)));
			}

			public void Dispose()
			{
				// Three passes 300 ms apart, because closing one modal form, such as a message box
				// over a wizard, can let the form beneath it become the next modal one.
				for (int i = 0; i < 3; i++, Thread.Sleep(300))
					Program.Ui(() => { foreach (Form f in new ArrayList(Application.OpenForms)) if (f.Modal) f.DialogResult = DialogResult.Cancel; });
				Program.StopShell(Shell);
				Program.Stop(mService);
				// Listed before the plans' own files are disposed, so only files the program
				// created are deleted here.
				foreach (string file in NewPlanFiles()) File.Delete(file);
				foreach (string dir in mDirs) Directory.Delete(dir, true);
				File.Delete(RulesFile);
			}
		}

		static Form Modal(string typeName)
		{
			// If several visible forms have the type name, the last one in OpenForms is returned.
			Form found = null;
			Program.WaitFor(() =>
			{
				foreach (Form f in Application.OpenForms)
					if (f.Visible && f.GetType().Name == typeName)
						found = f;
				return found != null;
			}, "an open " + typeName);
			return found;
		}

		// Answers the open message box; returns its caption and text.
		static string Answer(DialogResult answer)
		{
			// The box is matched by type name only; the caller must have a single message box
			// open.
			Form box = Modal("MessageBoxForm");
			return Program.Ui(() =>
			{
				// The caption comes first, then each private string field of the box, each
				// preceded by '|', so a test can check the text with Contains without knowing the
				// field names.
				StringBuilder text = new StringBuilder(box.Text);
				foreach (FieldInfo field in box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
					if (field.FieldType == typeof(string))
						text.Append('|').Append(field.GetValue(box));
				// Setting DialogResult closes the modal box and gives the waiting code this
				// answer.
				box.DialogResult = answer;
				return text.ToString();
			});
		}

		// Clicks a button that shows a message box; returns the box's text.
		static string Mistake(Button button)
		{
			// The click runs as a Job because the message box it opens blocks the UI thread until
			// it is answered.
			Job job = new Job(() => button.PerformClick());
			string text = Answer(DialogResult.OK);
			// Waits for the click handler to return after the box was closed with OK.
			job.End();
			return text;
		}

		/// <summary>
		/// Searches nested controls too and takes the first match; a missing name throws
		/// IndexOutOfRangeException.
		/// </summary>
		static T Get<T>(Form form, string name) where T : Control { return (T)form.Controls.Find(name, true)[0]; }

		static void Click(object target, string handler)
		{
			// Calls a private event handler by name with a null sender and empty arguments; a
			// misspelled name gives a null method and the call throws.
			target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
		}

		/// <summary>
		/// Returns the index of the first wizard list item whose text starts with the prefix, or -1
		/// when none does.
		/// </summary>
		static int Item(Form wizard, string start)
		{
			CheckedListBox list = Get<CheckedListBox>(wizard, "mList");
			for (int i = 0; i < list.Items.Count; i++)
				if (list.Items[i].ToString().StartsWith(start))
					return i;
			return -1;
		}

		/// <summary>
		/// Both helpers pass Item's result straight on, so an absent prefix (-1) throws instead of
		/// reading or changing some other item.
		/// </summary>
		static bool Checked(Form wizard, string start) { return Get<CheckedListBox>(wizard, "mList").GetItemChecked(Item(wizard, start)); }
		static void Check(Form wizard, string start, bool on) { Get<CheckedListBox>(wizard, "mList").SetItemChecked(Item(wizard, start), on); }

		static void AddRule(ProcessingRules rules, string planId, string description, bool enabled, params string[] paths)
		{
			// Each rule gets a new random ID, which lets two rules share a description, as the
			// duplicate Camera rule in PhotosSelected does.
			ProcessingRulesHelper.AddRuleWithFilters(rules, Guid.NewGuid(), enabled, false, "Backup", description, "Include", new Guid(planId), paths);
		}

		static ProcessingRules Saved()
		{
			// Reads a fresh copy from disk each time, so tests see what the program saved, not
			// what it holds in memory.
			ProcessingRules rules = new ProcessingRules();
			rules.ReadXml(RulesFile);
			return rules;
		}

		static List<Rule> Of(ProcessingRules rules, string planId)
		{
			// The helper's filtered-rule cache is cleared first so each call filters the rules
			// object passed in, not an earlier result.
			ProcessingRulesHelper.ClearFilteredRuleCache();
			return new List<Rule>(ProcessingRulesHelper.FilterByProviderID(rules, planId, true).ProcessingRule);
		}

		static Rule Named(List<Rule> rules, string description) { return rules.Find(r => r.Description == description); }

		/// <summary>
		/// Returns null when the section or key is absent, which the password test relies on.
		/// </summary>
		static string Setting(string file, string section, string key) { return new XMLSettings.Settings("", file).GetSettingStr(section, key, null); }

		// Two plans, Documents (rules Docs, Mail) and Photos (rules Camera, Scans, and Camera again under another ID),
		// in the main window with Photos selected.
		static Session PhotosSelected(Plan docs, Plan photos)
		{
			// The rules file has to exist before the Session starts the service and shell.
			ProcessingRules rules = new ProcessingRules();
			AddRule(rules, docs.Id, "Docs", true, docs.Dest);
			AddRule(rules, docs.Id, "Mail", false, docs.Dest + "/mail/*.eml");
			AddRule(rules, photos.Id, "Camera", true, photos.Dest + "/camera/*.jpg");
			AddRule(rules, photos.Id, "Scans", true, photos.Dest + "/scans");
			// Same description and path as the first Camera rule but disabled and under a new ID;
			// the Change Selected Files test checks that only one Camera rule is left afterwards.
			AddRule(rules, photos.Id, "Camera", false, photos.Dest + "/camera/*.jpg");
			rules.WriteXml(RulesFile);
			Session s = new Session(docs, photos);
			try
			{
				s.Show(2);
				s.Select("Photos");
			}
			catch (Exception)
			{
				// If showing or selecting fails, the session is disposed here because the caller's
				// using block never receives it.
				s.Dispose();
				throw;
			}
			return s;
		}

		[Fact]
		public void CreateBackup_WizardMakesThePlan_ItsRulesJoinTheRulesFile_AndItsPanelIsSelected()
		{
			using (Plan docs = new Plan("Documents", 1))
			{
				ProcessingRules rules = new ProcessingRules();
				AddRule(rules, docs.Id, "Docs", true, docs.Dest);
				rules.WriteXml(RulesFile);
				using (Session s = new Session(docs))
				{
					s.Show(1);
					string dest = s.Dir(), extra = s.Dir();
					Job job = new Job(() => Click(s.Main, "mCreateBackupButtonItem_Click"));
					Form wizard = Modal("ConfigWizardForm");
					Program.Ui(() =>
					{
						// The wizard opens with its create-backup title, Desktop checked, My Music
						// unchecked and no Temporary files entry in its list.
						Assert.Equal(Text("CreateBackup.Text"), wizard.Text);
						Assert.True(Checked(wizard, "Desktop") && !Checked(wizard, "My Music"));
						Assert.Equal(-1, Item(wizard, "Temporary files"));
						Get<TextBox>(wizard, "mName").Text = "Projects";
						Get<TextBox>(wizard, "mDest").Text = dest;
						Check(wizard, "Desktop", false);
						Get<TextBox>(wizard, "mFolder").Text = extra;
						// Adds the extra folder as a user rule before Finish makes the plan.
						Get<Button>(wizard, "mAdd").PerformClick();
						Get<Button>(wizard, "mFinish").PerformClick();
					});
					job.End();
					string file = Assert.Single(s.NewPlanFiles());
					string id = Setting(file, "Instance", "ID");
					// The plan file is named after the plan's own ID.
					Assert.Equal(Path.GetFileNameWithoutExtension(file), id);
					// Compared as one array so a failure shows all five settings at once: provider
					// name, user's plan name, default rule, destination and secure flag.
					Assert.Equal(new[] { "Galvilix.LocalDisk", "Projects", MyDocumentsRule, dest, "False" }, new[] { Setting(file, "Instance", "Name"),
						Setting(file, "Instance", "User Name"), Setting(file, "Instance", "DefaultRule"), Setting(file, "ProviderSettings", "dest"), Setting(file, "ProviderSettings", "secure") });
					List<Rule> planRules = Of(Saved(), id);
					// Seven rules for the new plan, including the added folder and the Temporary
					// files rule, which is saved enabled even though the wizard's list does not
					// show it.
					Assert.Equal(7, planRules.Count);
					Assert.False(Named(planRules, "Desktop").Enabled);
					Assert.True(Named(planRules, "Temporary files").Enabled);
					Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Named(planRules, "My Documents").GetPathRows()[0].Path_text);
					// A rule added from a folder is named after the folder's last path part.
					Rule added = Named(planRules, Path.GetFileName(extra));
					Assert.True(added.Enabled && added.UserDefined);
					Assert.Equal(extra, added.GetPathRows()[0].Path_text);
					// The existing plan still has only its one rule, so creating a plan adds rules
					// without replacing others.
					Assert.Equal("Docs", Assert.Single(Of(Saved(), docs.Id)).Description);
					// The new plan's panel appears and is selected asynchronously, so this waits
					// rather than asserting once.
					Program.WaitFor(() => s.Panels().Length == 2 && ((BackupDestinationActivityPanel)s.List.GetSelectedPanel()).DestinationName == "Projects", "the new plan's panel, selected");
				}
			}
		}

		[Fact]
		public void FirstStart_WithoutPlansOpensTheWizard_WithPlansOnlyWithConfig_MistakesKeepItOpen_CancelCreatesNothing()
		{
			using (Session s = new Session())
			{
				// With no plans, ConfigureIfNecessary opens the wizard; it runs as a Job so the
				// test can drive it.
				Job job = new Job(() => s.Shell.ConfigureIfNecessary());
				Form wizard = Modal("ConfigWizardForm");
				// Finish with every field empty, then Add with an empty folder, each show the
				// empty-path message and leave the wizard open.
				Assert.Contains(Text("EmptyPath.Text"), Mistake(Get<Button>(wizard, "mFinish")));
				Assert.Contains(Text("EmptyPath.Text"), Mistake(Get<Button>(wizard, "mAdd")));
				// A folder that does not exist gives a different message from an empty one.
				Program.Ui(() => Get<TextBox>(wizard, "mFolder").Text = "/no/such/folder");
				Assert.Contains(Text("CouldNotAddPath.Text"), Mistake(Get<Button>(wizard, "mAdd")));
				Program.Ui(() => Get<Button>(wizard, "mCancel").PerformClick());
				job.End();
				// Cancelling writes neither a plan file nor the rules file.
				Assert.Empty(s.NewPlanFiles());
				Assert.False(File.Exists(RulesFile));
			}
			using (Plan docs = new Plan("Documents", 1))
			{
				using (Session s = new Session(docs))
					new Job(() => s.Shell.ConfigureIfNecessary()).End();
				// The /config argument makes the wizard open even though a plan exists.
				using (Session s = new Session(new[] { "/config" }, docs))
				{
					Job job = new Job(() => s.Shell.ConfigureIfNecessary());
					Form wizard = Modal("ConfigWizardForm");
					Program.Ui(() => Get<Button>(wizard, "mCancel").PerformClick());
					job.End();
					Assert.Empty(s.NewPlanFiles());
				}
			}
		}

		[Fact]
		public void SharePhotos_PhotoWizardMakesAPhotoPlanBackingUpThePicturesFolder()
		{
			using (Plan docs = new Plan("Documents", 1))
			using (Session s = new Session(docs))
			{
				s.Show(1);
				string dest = s.Dir();
				// The last row, Share photos, is below the bar's bottom at the window's size: scrolled to the end, it is just above it.
				ExplorerBar bar = (ExplorerBar)Program.Field(s.Main, "mExplorerBarMenu");
				// The scroll position is set to the full content height to reach the end.
				Job job = new Job(() => { bar.AutoScrollPosition = new System.Drawing.Point(0, bar.AutoScrollMinSize.Height);
					// OnMouseUp is protected, so it is called through reflection with a left click
					// 25 pixels above the bar's bottom edge, where the comment above places the
					// Share photos row.
					typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 40, bar.ClientSize.Height - 25, 0) }); });
				Form wizard = Modal("ConfigWizardForm");
				Program.Ui(() =>
				{
					Assert.Equal(Text("SharePhotos.Text"), wizard.Text);
					// The photo wizard fills in a default plan name and checks only My Pictures.
					Assert.Equal(Text("SharedPhotos.Text"), Get<TextBox>(wizard, "mName").Text);
					Assert.True(Checked(wizard, "My Pictures"));
					Assert.False(Checked(wizard, "My Documents") || Checked(wizard, "Desktop"));
					Get<TextBox>(wizard, "mDest").Text = dest;
					Get<Button>(wizard, "mFinish").PerformClick();
				});
				job.End();
				string file = Assert.Single(s.NewPlanFiles());
				// The photo wizard makes a plan of a different provider from the create-backup
				// wizard's.
				Assert.Equal("Galvilix.Shutterfly", Setting(file, "Instance", "Name"));
				List<Rule> planRules = Of(Saved(), Setting(file, "Instance", "ID"));
				// My Pictures is the only enabled rule the photo plan gets.
				Assert.Equal(new[] { "My Pictures" }, planRules.FindAll(r => r.Enabled).ConvertAll(r => r.Description).ToArray());
				Program.WaitFor(() => s.Panels().Length == 2 && ((BackupDestinationActivityPanel)s.List.GetSelectedPanel()).DestinationName == Text("SharedPhotos.Text"), "the photo plan's panel");
			}
		}

		[Fact]
		public void ChangeSelectedFiles_ReplacesTheSelectedPlansRules_WithoutDuplicates()
		{
			using (Plan docs = new Plan("Documents", 1))
			using (Plan photos = new Plan("Photos", 1))
			using (Session s = PhotosSelected(docs, photos))
			{
				string extra = s.Dir();
				Job job = new Job(() => Click(s.Main, "mChangeSelectedFilesButtonItem_Click"));
				Form wizard = Modal("ConfigWizardForm");
				Program.Ui(() =>
				{
					Assert.Equal(Text("ChangeSelectedFiles.Text"), wizard.Text);
					Assert.Equal("Photos", Get<TextBox>(wizard, "mName").Text);
					// The destination cannot be edited when changing an existing plan's files.
					Assert.True(Get<TextBox>(wizard, "mDest").ReadOnly);
					// The list holds three entries, one for each of the selected plan's rules,
					// including both Camera rules.
					Assert.Equal(3, Get<CheckedListBox>(wizard, "mList").Items.Count);
					Assert.True(Checked(wizard, "Camera") && Checked(wizard, "Scans"));
					Check(wizard, "Scans", false);
					Get<TextBox>(wizard, "mFolder").Text = extra;
					Get<Button>(wizard, "mAdd").PerformClick();
					Get<Button>(wizard, "mFinish").PerformClick();
				});
				job.End();
				List<Rule> photoRules = Of(Saved(), photos.Id);
				// After Finish the plan has one Camera rule, Scans is kept but disabled, and the
				// added folder comes last.
				Assert.Equal(new[] { "Camera", "Scans", Path.GetFileName(extra) }, photoRules.ConvertAll(r => r.Description).ToArray());
				Assert.Equal(new[] { true, false, true }, photoRules.ConvertAll(r => r.Enabled).ToArray());
				// The other plan's rules, including its disabled Mail rule, are untouched.
				Assert.Equal(new[] { "Docs", "Mail" }, Of(Saved(), docs.Id).ConvertAll(r => r.Description).ToArray());
				// The in-memory rules held by the manager agree with the file: 2 for Documents
				// plus 3 for Photos.
				Assert.Equal(5, Of(ProcessingRulesManager.Instance.Rules, docs.Id).Count + Of(ProcessingRulesManager.Instance.Rules, photos.Id).Count);
				// Only the five rules left keep paths and filters: none of the replaced ones stay behind.
				string xml = File.ReadAllText(RulesFile);
				// Splitting on a tag gives one more piece than its count: five rules with one path
				// each, and two filters, the Mail and Camera patterns.
				Assert.Equal(new[] { 5, 2 }, new[] { xml.Split(new[] { "<Path>" }, 0).Length - 1, xml.Split(new[] { "<Filter>" }, 0).Length - 1 });
			}
		}

		[Fact]
		public void ChangeSelectedFiles_WithNoPlanSelected_AsksToChooseADestination()
		{
			using (Session s = new Session())
			{
				s.Show(0);
				Job job = new Job(() => Click(s.Main, "mChangeSelectedFilesButtonItem_Click"));
				// With no plan there is no selected panel, and the click only shows a message
				// asking for a destination.
				Assert.Contains(Text("ChangeDestination.Text"), Answer(DialogResult.OK));
				job.End();
				// Nothing is saved, since the rules file never appears.
				Assert.False(File.Exists(RulesFile));
			}
		}

		[Fact]
		public void ChangeSettings_CancelWritesNothing_OkWritesThePlanAndReloadsItsSink()
		{
			using (Plan docs = new Plan("Documents", 1))
			using (Plan photos = new Plan("Photos", 1))
			using (Session s = PhotosSelected(docs, photos))
			{
				// The file's text before editing, compared after Cancel to show not a byte
				// changed.
				string before = File.ReadAllText(photos.File), dest = s.Dir();
				Job job = new Job(() => Click(s.Main, "mChangeSelectedSettingsButtonItem_Click"));
				Form form = Modal("ConfigProviderForm");
				Program.Ui(() =>
				{
					// The settings form opens filled with the selected plan's destination.
					Assert.Equal(photos.Dest, Get<TextBox>(form, "mDest").Text);
					Get<TextBox>(form, "mName").Text = "Cancelled";
					Get<Button>(form, "mCancel").PerformClick();
				});
				job.End();
				Assert.Equal(before, File.ReadAllText(photos.File));
				// The panel's position is kept so the same panel can be checked after the rename.
				int place = Array.FindIndex(s.Panels(), p => p.DestinationName == "Photos");
				job = new Job(() => Click(s.Main, "mChangeSelectedSettingsButtonItem_Click"));
				form = Modal("ConfigProviderForm");
				Program.Ui(() =>
				{
					Get<TextBox>(form, "mName").Text = "Holiday photos";
					Get<TextBox>(form, "mDest").Text = dest;
					Get<CheckBox>(form, "mSecure").Checked = true;
					Get<Button>(form, "mOK").PerformClick();
				});
				job.End();
				// The ID stays the same while name, destination and secure flag take the new
				// values.
				Assert.Equal(new[] { photos.Id, "Holiday photos", dest, "True" }, new[] { Setting(photos.File, "Instance", "ID"),
					Setting(photos.File, "Instance", "User Name"), Setting(photos.File, "ProviderSettings", "dest"), Setting(photos.File, "ProviderSettings", "secure") });
				// The engine's sink for the plan reports the new name, showing the sink was
				// reloaded.
				Assert.Equal("Holiday photos", s.Shell.EngineController.GetMessageSinkControllerById(new Guid(photos.Id)).GetName());
				// Checked on the UI thread: same panel position renamed, still two panels, that
				// panel still selected, the group title, the change-password button and the
				// panel's encrypted image all updated.
				Program.Ui(() => Assert.Equal(new object[] { "Holiday photos", 2, s.Panels()[place], "Holiday photos", true, true }, new object[] { s.Panels()[place].DestinationName, s.Panels().Length, s.List.GetSelectedPanel(),
					((ExplorerBarGroupItem)Program.Field(s.Main, "mProviderInstanceGroup")).Text, ((ButtonItem)Program.Field(s.Main, "mChangePasswordButtonItem")).Visible, ((Control)Program.Field(s.Panels()[place], "mEncryptedImage")).Visible }));
				Assert.Equal("Documents", Setting(docs.File, "Instance", "User Name"));
				// Deletes a file in the temp folder that has the plan file's name, so it does not
				// outlast the test.
				File.Delete(Path.Combine(Path.GetTempPath(), Path.GetFileName(photos.File)));
			}
		}

		[Fact]
		public void ChangePassword_WrongOldPasswordShowsTheBadPasswordBoxAndTheDialogAgain_TheRightOneStoresTheNewPassword()
		{
			using (Plan docs = new Plan("Documents", 1))
			using (Plan secure = new Plan("Secure", 1))
			{
				// Marked secure before the session starts, so the service loads it as a secure
				// plan.
				new XMLSettings.Settings("", secure.File).SaveSettingStr("ProviderSettings", "secure", "True");
				using (Session s = new Session(docs, secure))
				{
					s.Show(2);
					s.Select("Documents");
					ButtonItem item = (ButtonItem)Program.Field(s.Main, "mChangePasswordButtonItem");
					// The change-password item shows only while a secure plan is selected.
					Assert.False(Program.Ui(() => item.Visible));
					s.Select("Secure");
					Assert.True(Program.Ui(() => item.Visible));
					Job job = new Job(() => Click(s.Main, "mChangePasswordButtonItem_Click"));
					ChangePasswordDialog dialog = (ChangePasswordDialog)Modal("ChangePasswordDialog");
					Program.Ui(() =>
					{
						Assert.Equal('*', dialog.OldPassword.PasswordChar);
						dialog.OldPassword.Text = "wrong";
						dialog.NewPassword.Text = "s3cret";
						((Button)dialog.AcceptButton).PerformClick();
					});
					string box = Answer(DialogResult.OK);
					Assert.Contains(Text("BadPassword.Text"), box);
					Assert.Contains(Text("BaddPasswordTitle.Text"), box);
					// A rejected change writes no password to the plan file.
					Assert.Null(Setting(secure.File, "ProviderSettings", "encryption_password"));
					// After the box is closed the same dialog is shown again, with the text typed
					// before.
					Modal("ChangePasswordDialog");
					Program.Ui(() =>
					{
						// An empty old password is accepted, and the new password typed earlier is
						// still in its field.
						dialog.OldPassword.Text = "";
						((Button)dialog.AcceptButton).PerformClick();
					});
					job.End();
					IProvider provider = s.Shell.EngineController.GetMessageSinkControllerById(new Guid(secure.Id)).GetProvider();
					// The provider now rejects the empty password and takes "s3cret", so the new
					// password was stored.
					Assert.Throws<PasswordException>(() => provider.ChangePassword("", "next"));
					provider.ChangePassword("s3cret", "next");
				}
			}
		}

		[Fact]
		public void RemoveBackup_NoKeepsThePlan_YesDeletesItsRulesFileSinkAndPanel()
		{
			using (Plan docs = new Plan("Documents", 1))
			using (Plan photos = new Plan("Photos", 1))
			using (Session s = PhotosSelected(docs, photos))
			{
				Job job = new Job(() => Click(s.Main, "mRemoveBackupButtonItem_Click"));
				// Answering No keeps the plan file and all three of its rules.
				Assert.Contains(Text("MessageBoxRemoveBackup.Text"), Answer(DialogResult.No));
				job.End();
				Assert.True(File.Exists(photos.File));
				Assert.Equal(3, Of(Saved(), photos.Id).Count);
				job = new Job(() => Click(s.Main, "mRemoveBackupButtonItem_Click"));
				// Answering Yes deletes the plan file and its rules, and leaves the other plan's
				// two rules.
				Answer(DialogResult.Yes);
				job.End();
				Assert.False(File.Exists(photos.File));
				Assert.Empty(Of(Saved(), photos.Id));
				Assert.Equal(2, Of(Saved(), docs.Id).Count);
				// The panel and the engine's sink are removed asynchronously, so this waits for
				// both.
				Program.WaitFor(() => s.Panels().Length == 1 && s.Panels()[0].DestinationName == "Documents" && s.Shell.EngineController.GetMessageSinkControllerById(new Guid(photos.Id)) == null, "the plan's sink and panel to go");
			}
		}
	}
}
